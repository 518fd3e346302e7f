// Stand-in for the Unity engine: Texture, Texture2D (pixels kept in memory; PNG through BigGustave), TextureFormat, FilterMode
using System;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }

    public class Texture : Object
    {
        public FilterMode filterMode = FilterMode.Bilinear;
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    /// <summary>Pixels are kept row by row from the bottom row up, as Unity numbers them.</summary>
    public class Texture2D : Texture
    {
        Color32[] m_pixels;
        public TextureFormat format { get; private set; }
        /// <summary>
        /// Always one level: the mipmap argument is ignored, while Unity builds a full mip chain
        /// when it is true.
        /// </summary>
        public int mipmapCount { get { return 1; } }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width; this.height = height; this.format = format;
            m_pixels = new Color32[width * height];
        }

        public Color GetPixel(int x, int y)
        {
            x = Mathf.Clamp(x, 0, width - 1); y = Mathf.Clamp(y, 0, height - 1);
            return m_pixels[y * width + x];
        }
        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height) m_pixels[y * width + x] = color;
        }
        public void Apply() { }

        /// <summary>RGBA bytes, 4 a pixel, rows from the bottom.</summary>
        public byte[] GetRawTextureData()
        {
            // Always four RGBA bytes a pixel, whatever the format. In Unity the layout follows the
            // format, such as three bytes for RGB24 or alpha first for ARGB32.
            byte[] data = new byte[m_pixels.Length * 4];
            for (int i = 0; i < m_pixels.Length; i++)
            {
                data[i * 4] = m_pixels[i].r; data[i * 4 + 1] = m_pixels[i].g; data[i * 4 + 2] = m_pixels[i].b; data[i * 4 + 3] = m_pixels[i].a;
            }
            return data;
        }
        public void LoadRawTextureData(byte[] data)
        {
            if (data.Length < m_pixels.Length * 4) throw new ArgumentException("LoadRawTextureData: not enough data provided (will result in overread).");
            for (int i = 0; i < m_pixels.Length; i++)
                m_pixels[i] = new Color32(data[i * 4], data[i * 4 + 1], data[i * 4 + 2], data[i * 4 + 3]);
        }

        /// <summary>Reads a PNG; false (texture unchanged) when the bytes are not one.</summary>
        public bool LoadImage(byte[] data)
        {
            BigGustave.Png png;
            try { png = BigGustave.Png.Open(data); }
            catch (Exception) { return false; }
            width = png.Width; height = png.Height;
            m_pixels = new Color32[width * height];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    BigGustave.Pixel p = png.GetPixel(x, y);
                    m_pixels[(height - 1 - y) * width + x] = new Color32(p.R, p.G, p.B, p.A);
                }
            return true;
        }

        public byte[] EncodeToPNG()
        {
            BigGustave.PngBuilder b = BigGustave.PngBuilder.Create(width, height, true);
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    Color32 c = m_pixels[(height - 1 - y) * width + x];
                    b.SetPixel(new BigGustave.Pixel(c.r, c.g, c.b, c.a, false), x, y);
                }
            return b.Save();
        }
    }
}
