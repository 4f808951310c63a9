// Stand-in for the Unity engine: Time, Input (as the player injects it), Touch, KeyCode, Screen, Application.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    // Runtime.RunFrame sets the per-frame values.
    public static class Time
    {
        static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        /// <summary>
        /// deltaTime, unscaledDeltaTime, time, unscaledTime and frameCount have public setters in
        /// this stub so the runtime can set them each frame; in Unity they are read-only.
        /// </summary>
        public static float deltaTime { get; set; }
        public static float unscaledDeltaTime { get; set; }
        public static float time { get; set; }
        public static float unscaledTime { get; set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int captureFramerate { get; set; }
        public static int frameCount { get; set; }
        public static float realtimeSinceStartup => (float)clock.Elapsed.TotalSeconds;
        public static void Reset() { deltaTime = unscaledDeltaTime = time = unscaledTime = 0; timeScale = 1; fixedDeltaTime = 0.02f; captureFramerate = frameCount = 0; }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    // What the player injected for the current frame; EndFrame (end of Runtime.RunFrame) clears it.
    public static class Input
    {
        static Touch[] frameTouches = new Touch[0];
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), released = new HashSet<KeyCode>();
        static bool mDown, mHeld, mUp;

        // As on Unity's mobile players, the first touch also drives mouse button 0 and mousePosition.
        public static bool simulateMouseWithTouches { get; set; } = true;
        public static void InjectTouches(params Touch[] t)
        {
            frameTouches = t ?? new Touch[0];
            if (!simulateMouseWithTouches || frameTouches.Length == 0) return;
            var p = frameTouches[0].phase;
            InjectMouse(frameTouches[0].position, p == TouchPhase.Began, p == TouchPhase.Moved || p == TouchPhase.Stationary, p == TouchPhase.Ended || p == TouchPhase.Canceled);
        }
        // The key goes down in the coming frame and comes up in the one after.
        public static void InjectKey(KeyCode k) { down.Add(k); }
        public static void InjectMouse(Vector3 pos, bool isDown, bool held, bool up) { mousePosition = pos; mDown = isDown; mHeld = held; mUp = up; }
        public static void EndFrame()
        {
            released.Clear(); released.UnionWith(down); down.Clear();
            frameTouches = new Touch[0]; mDown = mHeld = mUp = false;
        }
        public static void Reset() { EndFrame(); EndFrame(); mousePosition = Vector3.zero; }

        public static Touch[] touches => (Touch[])frameTouches.Clone();
        public static int touchCount => frameTouches.Length;
        public static Touch GetTouch(int index) => frameTouches[index];
        public static bool GetKeyDown(KeyCode k) => down.Contains(k);
        /// <summary>
        /// GetKey is true only in the frame the key went down, the same as GetKeyDown; in Unity it
        /// stays true for every frame the key is held.
        /// </summary>
        public static bool GetKey(KeyCode k) => down.Contains(k);
        public static bool GetKeyUp(KeyCode k) => released.Contains(k);
        public static Vector3 mousePosition { get; private set; }
        /// <summary>
        /// Only button 0 is tracked: buttons 1 and 2 always give false in this stub, while Unity
        /// reports them.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && mDown;
        public static bool GetMouseButton(int button) => button == 0 && (mDown || mHeld);
        public static bool GetMouseButtonUp(int button) => button == 0 && mUp;
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, KeypadEnter = 271, UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt, Menu = 319,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;
        public static bool fullScreen { get; set; } = true;
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
        public static void SetResolution(int w, int h, bool full, int preferredRefreshRate) { SetResolution(w, h, full); }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }

    public static class Application
    {
        static string dataDir;
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static string version { get; set; } = "1.0";
        public static string identifier { get; set; } = "com.Company.ProductName"; // Unity's default when the build sets none
        // The player's data folder; it sets this at start.
        public static string persistentDataPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "PlayerData");
        public static string dataPath { get { return dataDir ?? persistentDataPath; } set { dataDir = value; } }
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static string lastOpenedURL { get; private set; }
        /// <summary>
        /// Only records and logs the URL; Unity hands it to the browser or the app that handles it.
        /// </summary>
        public static void OpenURL(string url) { lastOpenedURL = url; Debug.Log("open url: " + url); }
        public static void Quit() { Runtime.QuitRequested = true; }
    }
}
