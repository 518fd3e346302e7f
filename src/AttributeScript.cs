using UnityEngine;

/// <summary>
/// Marker component that RewardCommonScript looks up on its object; it holds nothing.
/// </summary>
public class AttributeScript : MonoBehaviour {
}
