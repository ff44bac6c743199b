// Stand-in for the engine (UnityEngine): keys, screen, cursor and time. Not Unity's code; see
// README. Members marked Host are not Unity's: they let the host do the game's part.
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27,
        F3 = 284
    }

    public enum CursorLockMode
    {
        None,
        Locked,
        Confined
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        /// <summary>
        /// True for a key that the host pressed this frame.
        /// </summary>
        public static bool GetKeyDown(KeyCode key)
        {
            return keysDown.Contains(key);
        }

        /// <summary>
        /// Host: the keys pressed this frame; a call with none releases them.
        /// </summary>
        public static void SetKeysDown(params KeyCode[] keys)
        {
            keysDown.Clear();
            keysDown.UnionWith(keys);
        }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;

        public static int height { get; private set; } = 1080;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    /// <summary>
    /// The setters keep the value and are never inlined, so a Harmony prefix on them sees every
    /// assignment.
    /// </summary>
    public static class Cursor
    {
        private static CursorLockMode lockMode;
        private static bool isVisible = true;

        public static CursorLockMode lockState
        {
            get
            {
                return lockMode;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                lockMode = value;
            }
        }

        public static bool visible
        {
            get
            {
                return isVisible;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                isVisible = value;
            }
        }
    }

    public static class Time
    {
        private static readonly Stopwatch clock = Stopwatch.StartNew();

        /// <summary>
        /// Seconds since the engine started.
        /// </summary>
        public static float time
        {
            get { return (float)clock.Elapsed.TotalSeconds; }
        }
    }
}
