// Unity stand-in (plain stand-in): Time on the simulated clock, Application, Screen (a fixed
// portrait size), Debug (written to the console), PlayerPrefs (in memory; the host loads and saves a
// file), the orthographic Camera, GUI.TextArea (kept for a reader), and the attributes and interfaces
// the scripts name.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Screen.width =&gt; 720 is shown here as well, but the comment goes on the width line.
    /// </summary>
    public static class Time
    {
        private static float _timeScale = 1f;

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }

        public static float timeScale
        {
            get { return _timeScale; }
            set { _timeScale = Math.Max(0, value); }
        }

        internal static void Advance(float step)
        {
            deltaTime = step * _timeScale;
            time += deltaTime;
        }

        internal static void ResetClock()
        {
            time = deltaTime = 0;
            _timeScale = 1f;
        }
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        /// <summary>False plays the Unity editor's edit mode, where only [ExecuteInEditMode] scripts get messages.</summary>
        public static bool isPlaying = true;

        /// <summary>Reachable unless a test sets otherwise.</summary>
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>Set by Quit; the host stops its loop when it sees it.</summary>
        public static bool quitRequested;

        /// <summary>The URLs the game asked to open, newest last.</summary>
        public static readonly List<string> OpenedUrls = new List<string>();

        public static void Quit()
        {
            quitRequested = true;
        }

        public static void OpenURL(string url)
        {
            OpenedUrls.Add(url);
        }
    }

    public enum ScreenOrientation
    {
        Unknown,
        Portrait,
        PortraitUpsideDown,
        LandscapeLeft,
        LandscapeRight,
        AutoRotation
    }

    public static class Screen
    {
        /// <summary>
        /// Always 720 by 1280 here, whatever the window; Unity reports the real screen size.
        /// </summary>
        public static int width => 720;
        public static int height => 1280;
    }

    public static class Debug
    {
        /// <summary>Every line logged, for the host and the tests to read.</summary>
        public static readonly List<string> Lines = new List<string>();

        /// <summary>Where lines are written as they come; the host points it at the console.</summary>
        public static TextWriter Output;

        private static void Write(string prefix, object message)
        {
            string line = prefix + (message == null ? "Null" : message.ToString());
            Lines.Add(line);
            Output?.WriteLine(line);
        }

        public static void Log(object message) => Write("", message);
        /// <summary>
        /// The context is ignored; Unity uses it to point at that object in the editor.
        /// </summary>
        public static void Log(object message, Object context) => Write("", message);
        public static void LogError(object message) => Write("Error: ", message);
        public static void LogError(object message, Object context) => Write("Error: ", message);
        public static void LogException(Exception e) => Write("Exception: ", e);
    }

    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> Values = new Dictionary<string, object>();

        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static void SetInt(string key, int value) => Values[key] = value;
        public static float GetFloat(string key, float defaultValue) => Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static void SetFloat(string key, float value) => Values[key] = value;
        public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static void SetString(string key, string value) => Values[key] = value;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) => Values.Remove(key);
        public static void DeleteAll() => Values.Clear();

        /// <summary>
        /// Does nothing here, unlike Unity, which writes the prefs to disk; the host calls SaveFile
        /// instead.
        /// </summary>
        public static void Save()
        {
        }

        /// <summary>Reads the values the host saved (one "type key value" line each).</summary>
        public static void LoadFile(string path)
        {
            Values.Clear();
            if (!File.Exists(path)) return;
            foreach (string line in File.ReadAllLines(path))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3) continue;
                string value = Uri.UnescapeDataString(parts[2]);
                if (parts[0] == "i") Values[parts[1]] = int.Parse(value, CultureInfo.InvariantCulture);
                else if (parts[0] == "f") Values[parts[1]] = float.Parse(value, CultureInfo.InvariantCulture);
                else Values[parts[1]] = value;
            }
        }

        public static void SaveFile(string path)
        {
            File.WriteAllLines(path, Values.Select(p => (p.Value is int ? "i" : p.Value is float ? "f" : "s") + "\t" + p.Key + "\t"
                + Uri.EscapeDataString(Convert.ToString(p.Value, CultureInfo.InvariantCulture))));
        }
    }

    /// <summary>An orthographic camera looking along +z.</summary>
    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;

        public static Camera main
        {
            get
            {
                foreach (Object o in EngineLoop.FindLive(typeof(Camera)))
                {
                    var c = (Camera)o;
                    if (c.enabled && c.gameObject.tag == "MainCamera") return c;
                }
                return null;
            }
        }

        public float aspect => (float)Screen.width / Screen.height;

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Vector3 p = transform.position;
            return new Vector3(p.x + (v.x - 0.5f) * 2f * orthographicSize * aspect, p.y + (v.y - 0.5f) * 2f * orthographicSize, p.z + v.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 w)
        {
            Vector3 p = transform.position;
            return new Vector3((w.x - p.x) / (2f * orthographicSize * aspect) + 0.5f, (w.y - p.y) / (2f * orthographicSize) + 0.5f, w.z - p.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            return ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z));
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 v = WorldToViewportPoint(w);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }
    }

    public static class GUI
    {
        /// <summary>The text areas drawn in the last OnGUI pass, for a reader.</summary>
        public static readonly List<string> TextAreas = new List<string>();

        public static string TextArea(Rect position, string text)
        {
            // Draws nothing and hands the text back unchanged, where Unity returns what the user
            // typed; only the newest 64 areas are kept.
            TextAreas.Add(text);
            if (TextAreas.Count > 64) TextAreas.RemoveAt(0);
            return text;
        }
    }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class SelectionBase : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;

        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }
    }

    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public abstract class PropertyAttribute : Attribute
    {
    }

}
