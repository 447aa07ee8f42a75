// Stand-in for the Unity engine (not Unity): the value types, assets, audio, animation, time,
// randomness, logging, saved preferences and attributes that the game's scripts call.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public override string ToString() { return "(" + x + ", " + y + ")"; }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 down { get { return new Vector3(0, -1, 0); } }
        public static Vector3 left { get { return new Vector3(-1, 0, 0); } }
        public static Vector3 back { get { return new Vector3(0, 0, -1); } }

        public static Vector3 operator *(Vector3 v, float d) { return new Vector3(v.x * d, v.y * d, v.z * d); }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }

        public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color white { get { return new Color(1, 1, 1, 1); } }
    }

    public struct Color32
    {
        public byte r;
        public byte g;
        public byte b;
        public byte a;

        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static implicit operator Color(Color32 c) { return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;

        public bool isPlaying { get; private set; }

        /// <summary>
        /// Play only marks the source as playing when it has a clip. No sound plays, and isPlaying
        /// stays true until Stop, unlike Unity, where it turns false when a non-looping clip ends.
        /// </summary>
        public void Play() { isPlaying = clip != null; }

        public void Stop() { isPlaying = false; }
    }

    public enum PlayMode
    {
        StopSameLayer,
        StopAll
    }

    /// <summary>
    /// Keeps the name of the clip last played; Play() with no name plays the default clip, "".
    /// </summary>
    public class Animation : Component
    {
        string m_playing;

        public bool Play() { return Play(string.Empty); }

        /// <summary>
        /// This stub ignores the mode and records the default clip, just as Play() does.
        /// </summary>
        public bool Play(PlayMode mode) { return Play(string.Empty); }

        public bool Play(string animation, PlayMode mode = PlayMode.StopSameLayer)
        {
            m_playing = animation;
            return true;
        }

        /// <summary>
        /// A clip counts as playing until another Play call replaces its name; in Unity, a
        /// non-looping clip stops counting as playing once it reaches its end.
        /// </summary>
        public bool IsPlaying(string animation) { return m_playing == animation; }
    }

    public class Animator : Component
    {
        Dictionary<string, bool> m_bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) { m_bools[name] = value; }

        public bool GetBool(string name) { return m_bools.TryGetValue(name, out bool value) && value; }
    }

    public class WaitForSeconds
    {
        internal float m_seconds;

        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }

    public class Coroutine
    {
        internal bool m_done;
    }

    public static class Time
    {
        public static float time { get; internal set; }

        public static float deltaTime { get; internal set; }
    }

    public static class Random
    {
        static System.Random s_random = new System.Random();

        public static void InitState(int seed) { s_random = new System.Random(seed); }

        /// <summary>
        /// max excluded.
        /// </summary>
        public static int Range(int min, int max) { return max <= min ? min : s_random.Next(min, max); }

        /// <summary>
        /// Both bounds included.
        /// </summary>
        public static float Range(float min, float max) { return min + (float)(s_random.NextDouble() * (max - min)); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    /// <summary>
    /// Saved values in memory: "" and 0 for keys never set.
    /// </summary>
    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in this dictionary for the life of the process, whereas Unity writes
        /// them to storage that is kept between runs.
        /// </summary>
        static Dictionary<string, object> s_values = new Dictionary<string, object>();

        public static string GetString(string key) { return s_values.TryGetValue(key, out object value) && value is string s ? s : string.Empty; }

        public static void SetString(string key, string value) { s_values[key] = value; }

        public static int GetInt(string key) { return s_values.TryGetValue(key, out object value) && value is int i ? i : 0; }

        public static void SetInt(string key, int value) { s_values[key] = value; }

        public static void DeleteAll() { s_values.Clear(); }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TextAreaAttribute : Attribute
    {
        public TextAreaAttribute(int minLines, int maxLines) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }
}
