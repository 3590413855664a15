// Plain stand-in for the Unity engine written for this project: no keyboard, mouse or screen; keys can be pressed
// through EngineLoop.PressKey, fingers put on the screen for a frame through EngineLoop.Pinch and EngineLoop.Drag,
// and one held there through EngineLoop.Touch.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Return = 13,
        Escape = 27,
        W = 119,
        BackQuote = 96
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> s_pressed = new HashSet<KeyCode>();
        static int s_pressedFrame = -1;
        static Touch[] s_touches = new Touch[0];
        static int s_touchFrame = -1;
        static Touch[] s_held = new Touch[0];

        internal static void Press(KeyCode key)
        {
            if (s_pressedFrame != Time.frameCount + 1)
                s_pressed.Clear();
            s_pressedFrame = Time.frameCount + 1;
            s_pressed.Add(key);
        }

        internal static void Touch(params Touch[] touches)
        {
            s_touches = touches;
            s_touchFrame = Time.frameCount + 1;
        }

        internal static void Hold(params Touch[] touches)
        {
            s_held = touches;
        }

        // The touches of EngineLoop.Pinch or Drag during the one frame after it, else the held finger.
        static Touch[] Current
        {
            get { return s_touchFrame == Time.frameCount ? s_touches : s_held; }
        }

        // True during the one frame after EngineLoop.PressKey.
        public static bool GetKeyDown(KeyCode key)
        {
            return s_pressedFrame == Time.frameCount && s_pressed.Contains(key);
        }

        public static Vector3 mousePosition
        {
            get { return Vector3.zero; }
        }

        public static int touchCount
        {
            get { return Current.Length; }
        }

        public static Touch[] touches
        {
            get { return (Touch[])Current.Clone(); }
        }

        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= touchCount)
                throw new UnityException("Index out of bounds.");
            return Current[index];
        }
    }
}
