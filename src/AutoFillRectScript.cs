using UnityEngine;

/// <summary>
/// Fills a screen rectangle with m_tex as a nine-slice: the m_border wide frame keeps its corners
/// and repeats its edges, and the middle is tiled. Drawn into a texture of its own that this
/// object's SpriteRenderer shows in front of the main camera.
/// </summary>
public class AutoFillRectScript : MonoBehaviour
{
	public Texture2D m_tex;
	public float m_pixcelScale = 1;//screen pixels per texture pixel
	public int m_border = 0;//frame width in texture pixels
	private SpriteRenderer m_sr;

	// Source pixel for pixel c_v of a c_size long side, from a c_srcSize long side with c_b wide
	// ends.
	static int slice (int c_v, int c_size, int c_srcSize, int c_b)
	{
		if (c_v < c_b) {
			return c_v;
		}
		if (c_v >= c_size - c_b) {
			return c_srcSize - (c_size - c_v);
		}
		int mid = c_srcSize - c_b * 2;
		if (mid <= 0) {
			return Mathf.Clamp(c_v, 0, c_srcSize - 1);
		}
		return c_b + (c_v - c_b) % mid;
	}

	/// <summary>
	/// c_x, c_y is the bottom-left corner in screen pixels, c_w, c_h the size.
	/// </summary>
	public void drawTo (float c_x, float c_y, float c_w, float c_h)
	{
		if (m_tex == null) {
			return;
		}
		int w = Mathf.Max(1, (int)(c_w / m_pixcelScale));
		int h = Mathf.Max(1, (int)(c_h / m_pixcelScale));
		int b = Mathf.Max(0, Mathf.Min(m_border, Mathf.Min(Mathf.Min(m_tex.width, m_tex.height), Mathf.Min(w, h)) / 2));
		Texture2D tex = new Texture2D(w, h);
		tex.filterMode = FilterMode.Point;
		for (int y = 0; y < h; y++) {
			int sy = slice(y, h, m_tex.height, b);
			for (int x = 0; x < w; x++) {
				tex.SetPixel(x, y, m_tex.GetPixel(slice(x, w, m_tex.width, b), sy));
			}
		}
		tex.Apply();
		if (m_sr == null) {
			m_sr = GetComponent<SpriteRenderer>();
		}
		if (m_sr == null) {
			m_sr = gameObject.AddComponent<SpriteRenderer>();
		}
		m_sr.sprite = Sprite.Create(tex, new Rect(0, 0, w, h), new Vector2(0, 0));

		// World units per screen pixel of the orthographic main camera; a sprite has 100 pixels
		// to the unit.
		Camera cam = Camera.main;
		float unit = cam.orthographicSize * 2 / Screen.height;
		float scale = unit * m_pixcelScale * 100;
		transform.localScale = new Vector3(scale, scale, 1);
		Vector3 camPos = cam.transform.position;
		transform.position = new Vector3(
			camPos.x - Screen.width / 2.0f * unit + c_x * unit,
			camPos.y - cam.orthographicSize + c_y * unit,
			transform.position.z);
	}
}
