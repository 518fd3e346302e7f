// Stand-in for the SwappedTextures snippet: shows the object's sprite from another texture with the same layout.
using UnityEngine;

public class SwappedTextures : MonoBehaviour
{
    Texture2D m_tex;

    public void SwapTexture(Texture2D tex)
    {
        m_tex = tex;
        LateUpdate();
    }

    // Whenever the sprite shown comes from another texture (e.g. a new animation frame), the same rectangle of the swapped texture replaces it.
    void LateUpdate()
    {
        SpriteRenderer sr = GetComponent<SpriteRenderer>();
        if (m_tex == null || sr == null || sr.sprite == null || sr.sprite.texture == m_tex) return;
        Sprite s = sr.sprite;
        sr.sprite = Sprite.Create(m_tex, s.rect, new Vector2(s.pivot.x / s.rect.width, s.pivot.y / s.rect.height), s.pixelsPerUnit);
    }
}
