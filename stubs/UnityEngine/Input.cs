// Stand-in for Unity's Input (UnityEngine is not here): no keys; touches only as the host's touch command gives them.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Mouse buttons, keys and axes always read as not pressed or zero here, unlike Unity, which
    /// reports the device's real input.
    /// </summary>
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode { Escape = 27, Space = 32 }

    public static class Input
    {
        public static Vector3 mousePosition { get; set; }
        internal static Touch[] current = Array.Empty<Touch>();
        public static int touchCount => current.Length;
        public static Touch[] touches => current;
        public static Touch GetTouch(int index) => index < current.Length ? current[index] : throw new ArgumentException("Index out of bounds.");
        public static bool GetMouseButton(int button) => false;
        public static bool GetMouseButtonDown(int button) => false;
        public static bool GetMouseButtonUp(int button) => false;
        public static bool GetKeyUp(KeyCode key) => false;
        public static float GetAxis(string axisName) => 0f;
    }
}
