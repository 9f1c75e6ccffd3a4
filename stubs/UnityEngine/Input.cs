// Stand-in for Unity's UnityEngine.Input: the mouse/touch state of the host's tap, held for exactly the next frame.
namespace UnityEngine
{
    public static class Input
    {
        private static int tapFrame = -1;

        public static Vector3 mousePosition { get; private set; }

        // A tap (press and release) at a screen point, seen by the frame that runs next.
        internal static void Tap(Vector3 screenPoint)
        {
            mousePosition = screenPoint;
            tapFrame = Time.frameCount;
        }

        // For Engine.Reset: frame numbers restart, so a pending tap must go.
        internal static void Reset()
        {
            tapFrame = -1;
        }

        private static bool Tapped(int button) => button == 0 && tapFrame == Time.frameCount;

        public static bool GetMouseButtonDown(int button) => Tapped(button);
        public static bool GetMouseButtonUp(int button) => Tapped(button);
        public static bool GetMouseButton(int button) => Tapped(button);
    }
}
