// Plain stand-in for the Unity engine written for this project: a fixed screen size, nothing is drawn.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width
        {
            get { return 1280; }
        }

        public static int height
        {
            get { return 720; }
        }
    }
}
