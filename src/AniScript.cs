using UnityEngine;

/// <summary>
/// Marker component referenced by PlayerScript.m_aniScript; it holds nothing.
/// </summary>
public class AniScript : MonoBehaviour {
}
