// Stand-in of the Unity engine's player services: Application, Debug, Time, Input, Screen, GUI,
// Handheld, SystemInfo, Profiler and AsyncOperation, with the enums they use. Input, the clock and
// the platform are set by the host example and the tests; the device itself is not rebuilt.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public enum AndroidActivityIndicatorStyle { DontShow = -1, Large = 0, InversedLarge = 1, Small = 2, InversedSmall = 3 }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode { None = 0, Escape = 27, Menu = 319 }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        internal static LogCallback logCallback;

        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;

        public static string loadedLevelName { get; internal set; }

        public static void RegisterLogCallback(LogCallback handler) { logCallback = handler; }

        /// <summary>Loads a registered scene in the background; it is built in the first frame that allows activation.</summary>
        public static AsyncOperation LoadLevelAsync(string name)
        {
            AsyncOperation operation = new AsyncOperation { sceneName = name };
            Engine.QueueLoad(operation);
            return operation;
        }

        public static void Quit()
        {
            Engine.Record("Application.Quit()");
            Engine.QuitRequested = true;
        }

        public static void OpenURL(string url) { Engine.Record("Application.OpenURL(" + url + ")"); }
    }

    public class AsyncOperation
    {
        internal string sceneName;

        public bool allowSceneActivation { get; set; } = true;
        public bool isDone { get; internal set; }
    }

    public static class Debug
    {
        public static bool isDebugBuild = true;

        public static void Log(object message) { Write(message == null ? "Null" : message.ToString(), string.Empty, LogType.Log); }

        public static void LogError(object message) { Write(message == null ? "Null" : message.ToString(), string.Empty, LogType.Error); }

        internal static void Write(string condition, string stackTrace, LogType type)
        {
            Engine.Record(type == LogType.Log ? condition : type + ": " + condition);
            if (Application.logCallback != null)
            {
                Application.logCallback(condition, stackTrace, type);
            }
        }
    }

    public static class Time
    {
        /// <summary>The host plays fixed frames of 1/60 s.</summary>
        public const float FrameTime = 1f / 60f;

        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static int frameCount { get; private set; }

        /// <summary>The player's clock: the frames played so far.</summary>
        public static float realtimeSinceStartup { get { return time; } }

        internal static void Advance()
        {
            deltaTime = FrameTime;
            time += FrameTime;
            frameCount++;
        }

        internal static void Reset()
        {
            deltaTime = 0f;
            time = 0f;
            frameCount = 0;
        }
    }

    public struct Touch
    {
        public Touch(Vector2 position, TouchPhase phase) : this()
        {
            this.position = position;
            this.phase = phase;
        }

        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        private static Touch[] current = new Touch[0];
        private static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

        public static Touch[] touches { get { return (Touch[])current.Clone(); } }
        public static int touchCount { get { return current.Length; } }
        public static Touch GetTouch(int index) { return current[index]; }
        public static bool GetKey(KeyCode key) { return keys.Contains(key); }

        /// <summary>As on a phone, the first touch plays the left mouse button.</summary>
        public static bool GetMouseButton(int button) { return button == 0 && current.Length > 0 && current[0].phase != TouchPhase.Ended && current[0].phase != TouchPhase.Canceled; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && current.Length > 0 && current[0].phase == TouchPhase.Began; }
        public static Vector3 mousePosition { get { return current.Length > 0 ? (Vector3)current[0].position : Vector3.zero; } }

        /// <summary>The touches of the frames to come, set by the host and the tests.</summary>
        public static void SetTouches(params Touch[] touches) { current = touches; }

        /// <summary>The keys held in the frames to come.</summary>
        public static void SetKeys(params KeyCode[] held)
        {
            keys.Clear();
            keys.UnionWith(held);
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 480;
        public static int height { get; set; } = 800;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    /// <summary>IMGUI: buttons the host presses and labels it reads.</summary>
    public static class GUI
    {
        internal static readonly List<string> labels = new List<string>();
        private static readonly List<string> pressed = new List<string>();

        /// <summary>The labels drawn in the last OnGUI pass.</summary>
        public static IList<string> Labels { get { return labels.AsReadOnly(); } }

        /// <summary>
        /// The host's press, which lasts one frame: a Button with this caption in its OnGUI pass returns
        /// true once. False when no button took it.
        /// </summary>
        public static bool Press(string text)
        {
            pressed.Add(text);
            Engine.Frame();
            bool taken = !pressed.Contains(text);
            pressed.Clear();
            return taken;
        }

        public static bool Button(Rect position, string text) { return pressed.Remove(text); }

        public static void Label(Rect position, string text) { labels.Add(text); }
    }

    /// <summary>The device's activity indicator: only its state is kept.</summary>
    public static class Handheld
    {
        public static AndroidActivityIndicatorStyle activityIndicatorStyle { get; private set; }
        public static bool activityIndicatorShown { get; private set; }

        public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style) { activityIndicatorStyle = style; }
        public static void StartActivityIndicator() { activityIndicatorShown = true; }
        public static void StopActivityIndicator() { activityIndicatorShown = false; }
    }

    public static class SystemInfo
    {
        /// <summary>This machine's memory in MB.</summary>
        public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
    }

    public static class Profiler
    {
        /// <summary>The managed heap in use, in bytes.</summary>
        public static uint usedHeapSize { get { return (uint)Math.Min(GC.GetTotalMemory(false), uint.MaxValue); } }
    }
}
