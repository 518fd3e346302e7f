// Stand-in for the Unity engine: GUI (immediate-mode labels) and Gizmos (editor drawing): both draw nothing
namespace UnityEngine
{
    public static class GUI
    {
        public static void Label(Rect position, string text) { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
    }
}
