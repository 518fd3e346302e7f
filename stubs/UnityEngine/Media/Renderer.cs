// Stand-in for the Unity engine: Renderer, SpriteRenderer, MeshRenderer, Material (state only, nothing is drawn)
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = Color.white;
        public Vector2 mainTextureScale = Vector2.one;
        Dictionary<string, float> m_floats = new Dictionary<string, float>();

        public Material() { }
        public Material(Material source)
        {
            if (source == null) return;
            color = source.color; mainTextureScale = source.mainTextureScale; name = source.name;
            m_floats = new Dictionary<string, float>(source.m_floats);
        }
        public void SetFloat(string name, float value) { m_floats[name] = value; }
        public float GetFloat(string name) { float v; return m_floats.TryGetValue(name, out v) ? v : 0f; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material m_material;
        [System.NonSerialized] bool m_ownMaterial;   // a copy (Instantiate) makes its own again
        /// <summary>The renderer's own material: a copy of the shared one, made on first use as in Unity.</summary>
        public Material material
        {
            get { if (!m_ownMaterial) { m_material = new Material(m_material); m_ownMaterial = true; } return m_material; }
            set { m_material = value; m_ownMaterial = true; }
        }
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;

        /// <summary>The sprite's box in world units: placed by the transform's position and scaled by its lossy scale (no rotation).</summary>
        public override Bounds bounds
        {
            get
            {
                if (sprite == null) return base.bounds;
                Bounds b = sprite.bounds;
                Vector3 s = transform.lossyScale;
                Vector3 c = transform.position + new Vector3(b.center.x * s.x, b.center.y * s.y, 0);
                return new Bounds(c, new Vector3(b.size.x * Mathf.Abs(s.x), b.size.y * Mathf.Abs(s.y), 0));
            }
        }
    }

    public class MeshRenderer : Renderer { }
}
