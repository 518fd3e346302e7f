// Stand-in for the Unity engine: uGUI graphics (UIBehaviour, Graphic, MaskableGraphic, Text, Image, Canvas, CanvasRenderer, GraphicRaycaster); they keep their state, nothing is drawn
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }
}

namespace UnityEngine
{
    public class Canvas : Behaviour { }
    public class CanvasRenderer : Component { }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public Material material;
    }

    public class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        public string text = "";
        public int fontSize = 14;
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;

        /// <summary>Sizes the RectTransform to the sprite's pixels.</summary>
        public void SetNativeSize()
        {
            RectTransform rt = transform as RectTransform;
            if (rt != null && sprite != null) rt.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        }
    }

    /// <summary>Finds nothing: the player's taps go to the scene, its clicks name the UI object.</summary>
    public class GraphicRaycaster : UIBehaviour
    {
        public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList) { }
    }
}
