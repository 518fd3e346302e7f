// The scenes' objects, as the scenes held them: built on every sceneLoaded.
static class Scenes
{
    public static void Build(string scene)
    {
    }
}
