// Stand-in for the Unity engine, not Unity: time, input, screen, cursor, application and
// PlayerPrefs. The host sets input and the screen size between frames.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
    }

    public enum KeyCode
    {
        F,
        P,
        S,
        W,
        LeftShift,
        RightShift
    }

    public enum ForceMode
    {
        Force,
        Impulse
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> before = new HashSet<KeyCode>();
        static readonly bool[] buttons = new bool[3];
        static readonly bool[] buttonsBefore = new bool[3];
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        // Set by the host, in pixels.
        public static Vector3 mousePosition { get; set; }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !before.Contains(key);
        public static bool GetMouseButton(int button) => buttons[button];
        public static bool GetMouseButtonDown(int button) => buttons[button] && !buttonsBefore[button];
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0f;
        public static float GetAxisRaw(string axisName) => Math.Sign(GetAxis(axisName));

        public static void SetKey(KeyCode key, bool down)
        {
            if (down)
            {
                held.Add(key);
            }
            else
            {
                held.Remove(key);
            }
        }

        public static void SetMouseButton(int button, bool down) => buttons[button] = down;

        public static void SetAxis(string axisName, float value) => axes[axisName] = value;

        internal static void EndFrame()
        {
            before.Clear();
            before.UnionWith(held);
            Array.Copy(buttons, buttonsBefore, buttons.Length);
        }

        internal static void Clear()
        {
            held.Clear();
            EndFrame();
            Array.Clear(buttons);
            Array.Clear(buttonsBefore);
            axes.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The host assigns both sizes directly here; in Unity, Screen.width and Screen.height are
        /// read-only and change only through Screen.SetResolution or the window.
        /// </summary>
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;
    }

    // Whole numbers under string keys, kept in one small file so that a later run reads what an
    // earlier one saved.
    public static class PlayerPrefs
    {
        static string path = "playerprefs.txt";
        static Dictionary<string, int> values;

        // For the host: another file.
        public static void SetPath(string file)
        {
            path = file;
            values = null;
        }

        static Dictionary<string, int> Values()
        {
            if (values == null)
            {
                values = new Dictionary<string, int>();
                if (File.Exists(path))
                {
                    foreach (string line in File.ReadAllLines(path))
                    {
                        string[] kv = line.Split('=', 2);
                        if (kv.Length == 2 && int.TryParse(kv[1], out int v))
                        {
                            values[kv[0]] = v;
                        }
                    }
                }
            }
            return values;
        }

        public static int GetInt(string key) => Values().TryGetValue(key, out int v) ? v : 0;

        public static void SetInt(string key, int value) => Values()[key] = value;

        /// <summary>
        /// Values reach the file only when Save is called here; Unity also writes its preferences
        /// out when the application quits.
        /// </summary>
        public static void Save()
        {
            var lines = new List<string>();
            foreach (KeyValuePair<string, int> kv in Values())
            {
                lines.Add(kv.Key + "=" + kv.Value);
            }
            File.WriteAllLines(path, lines);
        }
    }
}
