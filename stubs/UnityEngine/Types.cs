// Stand-in for the Unity engine, which can't be had here: the values, components and services
// that the scripts in src/ use. There is no sound device: an AudioSource only counts its plays.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine {
    public struct Vector3 {
        public float x, y, z;

        public Vector3(float x, float y, float z = 0) {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 up => new Vector3(0, 1, 0);

        public Vector3 normalized {
            get {
                float length = (float)Math.Sqrt(x * x + y * y + z * z);
                return length > 0 ? this / length : this;
            }
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) {
            return a + (b - a) * Math.Clamp(t, 0, 1);
        }
    }

    public struct Quaternion {
        public float x, y, z, w;

        // The shortest rotation from one direction to the other: half the angle about their cross
        // product; opposite directions turn half a circle about an axis across the first.
        public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection) {
            Vector3 a = fromDirection.normalized, b = toDirection.normalized;
            float w = 1 + a.x * b.x + a.y * b.y + a.z * b.z;
            if (w < 1e-6f) {
                w = 0;
                b = Math.Abs(a.x) < 0.9f ? new Vector3(1, 0, 0) : new Vector3(0, 1, 0);
            }
            Vector3 axis = new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
            float length = (float)Math.Sqrt(axis.x * axis.x + axis.y * axis.y + axis.z * axis.z + w * w);
            return new Quaternion { x = axis.x / length, y = axis.y / length, z = axis.z / length, w = w / length };
        }
    }

    public struct Color {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1) {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public static class Mathf {
        public static float PingPong(float t, float length) {
            float inCycle = t - (float)Math.Floor(t / (length * 2)) * length * 2;
            return length - Math.Abs(inCycle - length);
        }
    }

    public static class Random {
        static readonly System.Random source = new System.Random();

        public static float Range(float minInclusive, float maxInclusive) {
            return minInclusive + (float)source.NextDouble() * (maxInclusive - minInclusive);
        }
    }

    public static class Time {
        public static float deltaTime => 0.02f;
        internal static int frameCount;
        public static float time => frameCount * deltaTime;
    }

    public enum KeyCode { Space, Escape }

    public static class Input {
        static HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        static HashSet<KeyCode> down = new HashSet<KeyCode>();

        /// <summary>A key pressed by the player, seen as down during the next frame.</summary>
        public static void Press(KeyCode key) {
            pressed.Add(key);
        }

        internal static void NextFrame() {
            down = pressed;
            pressed = new HashSet<KeyCode>();
        }

        public static bool GetKeyDown(KeyCode key) {
            return down.Contains(key);
        }
    }

    public static class Application {
        /// <summary>Raised by Quit; the program that runs the frames ends on it.</summary>
        public static event Action quitting;
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        public static void Quit() {
            quitting?.Invoke();
        }
    }

    public static class JsonUtility {
        static readonly JsonSerializerOptions fields = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj) {
            return JsonSerializer.Serialize(obj, obj.GetType(), fields);
        }

        public static T FromJson<T>(string json) {
            return JsonSerializer.Deserialize<T>(json, fields);
        }
    }

    public class AudioSource : Component {
        public float volume = 1;
        public int timesPlayed { get; private set; }

        public void Play() {
            timesPlayed++;
        }
    }

    public class Material {
        public Color color;
    }

    /// <summary>Plays one clip of eventTime seconds, whose event calls eventFunction by name.</summary>
    public class Animator : Component {
        public string eventFunction;
        public float eventTime;
        internal float played;
    }

    /// <summary>A box of the object's localScale about its position.</summary>
    public class Collider2D : Component {
        internal bool Overlaps(Collider2D other) {
            Vector3 apart = transform.position - other.transform.position;
            Vector3 reach = (transform.localScale + other.transform.localScale) / 2;
            return Math.Abs(apart.x) < reach.x && Math.Abs(apart.y) < reach.y;
        }
    }
}

namespace UnityEngine.UI {
    public class Text : Component {
        public string text = "";
        public Color color;
        public bool enabled = true;
    }
}
