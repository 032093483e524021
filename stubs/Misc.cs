// Plain stand-in for UnityEngine (Unity cannot be had here): Input, KeyCode, PlayerPrefs, Debug, Screen, QualitySettings, Application and audio state.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Fakes Unity input, settings and audio in memory: tests set key, button, axis and mouse state
    /// directly and call EndFrame between frames so the Down queries work.
    /// </summary>
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
        Mouse0 = 323, Mouse1, Mouse2,
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> keys = new(), prevKeys = new();
        static readonly HashSet<string> buttons = new(), prevButtons = new();
        static readonly HashSet<int> mouse = new(), prevMouse = new();
        static readonly Dictionary<string, float> axes = new();
        public static Vector3 mousePosition { get; set; }

        public static void SetKey(KeyCode k, bool down) { if (down) keys.Add(k); else keys.Remove(k); }
        public static void SetButton(string name, bool down) { if (down) buttons.Add(name); else buttons.Remove(name); }
        public static void SetAxis(string name, float v) { axes[name] = v; }
        public static void SetMouseButton(int b, bool down) { if (down) mouse.Add(b); else mouse.Remove(b); }

        internal static void EndFrame()
        {
            prevKeys.Clear(); prevKeys.UnionWith(keys);
            prevButtons.Clear(); prevButtons.UnionWith(buttons);
            prevMouse.Clear(); prevMouse.UnionWith(mouse);
        }

        public static void Reset()
        {
            keys.Clear(); prevKeys.Clear(); buttons.Clear(); prevButtons.Clear();
            mouse.Clear(); prevMouse.Clear(); axes.Clear(); mousePosition = Vector3.zero;
        }

        public static bool GetKey(KeyCode k) => keys.Contains(k);
        public static bool GetKeyDown(KeyCode k) => keys.Contains(k) && !prevKeys.Contains(k);
        public static bool GetKey(string name) => GetKey(name switch
        {
            "space" => KeyCode.Space, "up" => KeyCode.UpArrow, "down" => KeyCode.DownArrow,
            "left" => KeyCode.LeftArrow, "right" => KeyCode.RightArrow, "escape" => KeyCode.Escape,
            _ when name.Length == 1 && char.IsLetterOrDigit(name[0]) => (KeyCode)char.ToLowerInvariant(name[0]),
            _ => throw new ArgumentException("Input Key named: " + name + " is unknown"),
        });
        public static bool GetButton(string name) => buttons.Contains(name);
        public static bool GetButtonDown(string name) => buttons.Contains(name) && !prevButtons.Contains(name);
        /// <summary>
        /// An axis that was never set gives 0 here, while Unity throws for an axis name that is not
        /// configured.
        /// </summary>
        public static float GetAxisRaw(string name) => axes.TryGetValue(name, out float v) ? v : 0f;
        public static bool GetMouseButton(int b) => mouse.Contains(b);
        public static bool GetMouseButtonDown(int b) => mouse.Contains(b) && !prevMouse.Contains(b);
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in this dictionary and are not saved to disk as in Unity.
        /// </summary>
        static readonly Dictionary<string, object> data = new();
        public static bool HasKey(string key) => data.ContainsKey(key);
        public static int GetInt(string key, int def = 0) => data.TryGetValue(key, out var v) && v is int i ? i : def;
        public static float GetFloat(string key, float def = 0f) => data.TryGetValue(key, out var v) && v is float f ? f : def;
        public static void SetInt(string key, int v) => data[key] = v;
        public static void SetFloat(string key, float v) => data[key] = v;
        public static void DeleteAll() => data.Clear();
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Out.WriteLine(message == null ? "Null" : message.ToString());
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1440;
        public static int height { get; set; } = 900;
        public static Resolution currentResolution { get; set; } = new Resolution { width = 1440, height = 900 };
        /// <summary>
        /// The fullscreen flag is ignored here.
        /// </summary>
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; }
    }

    public static class QualitySettings
    {
        public static int antiAliasing { get; set; }
    }

    public static class Application
    {
        public static bool isWebPlayer => false;
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1f;
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public float pitch = 1f, volume = 1f;
        /// <summary>
        /// Play, Stop, Pause and PlayOneShot do nothing here, unlike Unity, where they play sound.
        /// </summary>
        public void Play() { }
        public void Stop() { }
        public void Pause() { }
        public void PlayOneShot(AudioClip c, float volumeScale = 1f) { }
    }
}
