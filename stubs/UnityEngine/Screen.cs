// Stand-in for the Unity engine (UnityEngine.Screen, SleepTimeout, Input, KeyCode): the window's size,
// which the host sets, and the keys the host reports released.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27
    }

    public static class Input
    {
        private static readonly Dictionary<KeyCode, int> _released = new Dictionary<KeyCode, int>();

        /// <summary>The host reports a key let go; GetKeyUp is true for it during the next frame.</summary>
        public static void ReleaseKey(KeyCode key)
        {
            _released[key] = Time.frameCount + 1;
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return _released.TryGetValue(key, out int frame) && frame == Time.frameCount;
        }
    }
}
