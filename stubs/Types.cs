// Stand-in for the game engine's scripting API (not the engine itself): values, input, the log,
// the camera, box colliders and sprites, with only the members that the scripts in src/ call.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static implicit operator Vector3(Vector2 v)
        {
            return new Vector3(v.x, v.y, 0);
        }

        public static implicit operator Vector2(Vector3 v)
        {
            return new Vector2(v.x, v.y);
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##})", x, y);
        }
    }

    public struct Quaternion
    {
        public static Quaternion identity
        {
            get { return new Quaternion(); }
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color red
        {
            get { return new Color(1, 0, 0, 1); }
        }

        public static Color white
        {
            get { return new Color(1, 1, 1, 1); }
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "RGBA({0:0.###}, {1:0.###}, {2:0.###}, {3:0.###})", r, g, b, a);
        }
    }

    public enum Space
    {
        World
    }

    public enum KeyCode
    {
        R
    }

    /// <summary>
    /// Keys held and keys pressed in this frame, by name; the pointer in screen units, which are
    /// world units from the camera's position.
    /// </summary>
    public static class Input
    {
        static readonly HashSet<string> held = new HashSet<string>();

        public static Vector3 mousePosition { get; set; }

        public static void Press(string key)
        {
            held.Add(key.ToLowerInvariant());
        }

        internal static void Release()
        {
            held.Clear();
        }

        public static bool GetKey(string name)
        {
            return held.Contains(name);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return held.Contains(key.ToString().ToLowerInvariant());
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Engine.Output.WriteLine("log: " + (message ?? "Null"));
        }
    }

    public static class Mathf
    {
        public static int RoundToInt(float f)
        {
            return (int)Math.Round(f);
        }
    }

    public static class Random
    {
        static System.Random generator = new System.Random();

        public static void InitState(int seed)
        {
            generator = new System.Random(seed);
        }

        public static int Range(int minInclusive, int maxExclusive)
        {
            return maxExclusive <= minInclusive ? minInclusive : generator.Next(minInclusive, maxExclusive);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class Camera : Component
    {
        /// <summary>
        /// The screen's centre is the camera's position; the point takes the camera's z, so what
        /// follows the pointer lies nearest.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return new Vector3(position.x + transform.position.x, position.y + transform.position.y, transform.position.z);
        }
    }

    /// <summary>
    /// A box around the object's position. Boxes that only touch at their edges do not overlap.
    /// </summary>
    public class Collider2D : Component
    {
        public Vector2 size = new Vector2(1, 1);

        float HalfWidth
        {
            get { return size.x * Math.Abs(transform.localScale.x) / 2; }
        }

        float HalfHeight
        {
            get { return size.y * Math.Abs(transform.localScale.y) / 2; }
        }

        internal bool Overlaps(Collider2D other)
        {
            return Math.Abs(transform.position.x - other.transform.position.x) < HalfWidth + other.HalfWidth
                && Math.Abs(transform.position.y - other.transform.position.y) < HalfHeight + other.HalfHeight;
        }

        internal bool Contains(Vector3 point)
        {
            return Math.Abs(transform.position.x - point.x) < HalfWidth && Math.Abs(transform.position.y - point.y) < HalfHeight;
        }
    }

    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Sprite sprite;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Component
    {
        public string text;
    }
}

namespace UnityEngine.TextCore
{
}

namespace UnityEngine.UIElements
{
}
