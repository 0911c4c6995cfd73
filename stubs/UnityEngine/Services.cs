// Stand-in for the Unity engine's static services that the project calls: Debug, Mathf, Random,
// Application, PlayerPrefs, Resources, Input and the inspector attributes. Not Unity: only the
// members the scripts use, with Unity's behaviour.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        /// <summary>
        /// This stub drops both bounds, unlike Unity's RangeAttribute, which keeps them in its
        /// public min and max fields.
        /// </summary>
        public RangeAttribute(float min, float max)
        {
        }
    }

    /// <summary>
    /// Writes to standard error.
    /// </summary>
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.Error.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            // This stub also adds the exception to Host.Errors, which Unity's Debug.LogException
            // does not do, so that the host can see exceptions that were logged.
            Host.Errors.Add(exception);
            Console.Error.WriteLine(exception);
        }
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max)
        {
            return value < min ? min : value > max ? max : value;
        }

        public static int FloorToInt(float f)
        {
            return (int)Math.Floor(f);
        }

        /// <summary>
        /// 1 for zero and positive values, -1 for negative ones.
        /// </summary>
        public static float Sign(float f)
        {
            return f >= 0f ? 1f : -1f;
        }

        public static float Abs(float f)
        {
            return Math.Abs(f);
        }
    }

    public static class Random
    {
        private static System.Random generator = new System.Random();

        public static void InitState(int seed)
        {
            generator = new System.Random(seed);
        }

        public static float value
        {
            // In this stub the value is never 1, because NextDouble excludes 1; Unity's
            // Random.value can return 1.
            get { return (float)generator.NextDouble(); }
        }

        /// <summary>
        /// The maximum is excluded.
        /// </summary>
        public static int Range(int minInclusive, int maxExclusive)
        {
            return maxExclusive > minInclusive ? generator.Next(minInclusive, maxExclusive) : minInclusive;
        }

        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (float)generator.NextDouble() * (maxInclusive - minInclusive);
        }
    }

    public static class Application
    {
        public static string dataPath { get; internal set; }
    }

    /// <summary>
    /// Int and string keys, kept in a JSON file so that a later run sees them.
    /// </summary>
    public static class PlayerPrefs
    {
        private static string file;
        private static Dictionary<string, object> values = new Dictionary<string, object>();

        internal static void Open(string path)
        {
            file = path;
            values = new Dictionary<string, object>();
            if (File.Exists(path))
            {
                foreach (KeyValuePair<string, JsonElement> pair in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path)))
                {
                    values[pair.Key] = pair.Value.ValueKind == JsonValueKind.Number ? pair.Value.GetInt32() : pair.Value.GetString();
                }
            }
        }

        public static bool HasKey(string key)
        {
            return values.ContainsKey(key);
        }

        public static int GetInt(string key)
        {
            return values.TryGetValue(key, out object value) && value is int number ? number : 0;
        }

        public static string GetString(string key)
        {
            return values.TryGetValue(key, out object value) && value is string text ? text : string.Empty;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value);
        }

        public static void SetString(string key, string value)
        {
            Set(key, value);
        }

        private static void Set(string key, object value)
        {
            values[key] = value;
            if (file != null)
            {
                // Each Set writes the whole file at once in this stub, while Unity keeps changes
                // in memory until PlayerPrefs.Save is called or the application quits.
                File.WriteAllText(file, JsonSerializer.Serialize(values));
            }
        }
    }

    /// <summary>
    /// Serves what the host registered under each path.
    /// </summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            return Host.resources.TryGetValue(path, out Object asset) ? asset as T : null;
        }
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public enum KeyCode
    {
        None = 0,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>
    /// Shows what the host set for this frame.
    /// </summary>
    public static class Input
    {
        private static Touch[] current = new Touch[0];
        private static KeyCode[] keys = new KeyCode[0];
        internal static bool pointerOverUI;

        internal static void Set(Touch[] touches, KeyCode[] keysDown, bool overUI)
        {
            current = touches;
            keys = keysDown;
            pointerOverUI = overUI;
        }

        public static Touch[] touches
        {
            get { return (Touch[])current.Clone(); }
        }

        public static int touchCount
        {
            get { return current.Length; }
        }

        public static Touch GetTouch(int index)
        {
            return current[index];
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return Array.IndexOf(keys, key) >= 0;
        }
    }
}
