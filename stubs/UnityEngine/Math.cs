/*
 * Stand-in for the Unity engine (UnityEngine): vectors, colours, Mathf and Random, with Unity's
 * member names; only the members that the project calls.
 */
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

        public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z); }
    }

    public struct Vector4
    {
        /// <summary>
        /// Only x and y exist in this stub, so the implicit conversion from Vector2 carries nothing
        /// else; Unity's Vector4 also has z and w.
        /// </summary>
        public float x, y;

        public static implicit operator Vector4(Vector2 v) { return new Vector4 { x = v.x, y = v.y }; }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public static class Mathf
    {
        public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
        public static float Abs(float f) { return Math.Abs(f); }
        public static int Clamp(int value, int min, int max) { return Math.Max(min, Math.Min(max, value)); }
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        /// <summary>An int from min (inclusive) to max (exclusive).</summary>
        public static int Range(int min, int max) { return max <= min ? min : random.Next(min, max); }

        /// <summary>A float from min to max, both inclusive.</summary>
        public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }
    }
}
