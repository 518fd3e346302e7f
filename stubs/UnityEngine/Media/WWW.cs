// Stand-in for the Unity engine: WWW (file:// URLs and local paths are read from disk at once; there is no network)
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        public string url { get; private set; }
        public byte[] bytes { get; private set; }
        /// <summary>Null on success.</summary>
        public string error { get; private set; }
        public bool isDone { get { return true; } }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }

        public WWW(string url)
        {
            this.url = url;
            bytes = new byte[0];
            string path = null;
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) path = Uri.UnescapeDataString(url.Substring(7));
            else if (!url.Contains("://")) path = url;
            if (path == null) { error = "no network"; return; }
            try { bytes = File.ReadAllBytes(path); }
            catch (Exception e) { error = e.Message; }
        }

        public void Dispose() { }
    }
}
