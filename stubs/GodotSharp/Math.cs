// Stand-in for the Godot 4 engine's C# API (GodotSharp): math value types
// (Vector2, Vector2I, Rect2, Rect2I, Color, Colors), computed as Godot computes them.
using System;
using System.Globalization;

namespace Godot
{
    /// <summary>
    /// Internal here, so code outside this stub cannot call it. Godot's Mathf is public and has
    /// many more members.
    /// </summary>
    internal static class Mathf
    {
        internal static float Lerp(float from, float to, float weight) => from + (to - from) * weight;
        internal static string Str(float v) => v.ToString(CultureInfo.InvariantCulture);
    }

    public struct Vector2 : IEquatable<Vector2>
    {
        public float X;
        public float Y;
        public Vector2(float x, float y) { X = x; Y = y; }

        public static Vector2 Zero => new Vector2(0, 0);
        public static Vector2 One => new Vector2(1, 1);
        public static Vector2 Down => new Vector2(0, 1);
        public static Vector2 Left => new Vector2(-1, 0);
        public static Vector2 Right => new Vector2(1, 0);

        public readonly float Length() => MathF.Sqrt(X * X + Y * Y);
        public readonly float DistanceTo(Vector2 to) => (to - this).Length();
        public readonly Vector2 MoveToward(Vector2 to, float delta)
        {
            Vector2 vd = to - this;
            float len = vd.Length();
            // Godot also returns the target when the distance is below a small epsilon. Here a
            // zero distance with a negative delta divides by zero and gives NaN.
            if (len <= delta) return to;
            return this + vd / len * delta;
        }

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.X + b.X, a.Y + b.Y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.X - b.X, a.Y - b.Y);
        public static Vector2 operator -(Vector2 v) => new Vector2(-v.X, -v.Y);
        public static Vector2 operator *(Vector2 v, float s) => new Vector2(v.X * s, v.Y * s);
        public static Vector2 operator /(Vector2 v, float s) => new Vector2(v.X / s, v.Y / s);
        public static bool operator ==(Vector2 a, Vector2 b) => a.X == b.X && a.Y == b.Y;
        public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
        public readonly bool Equals(Vector2 other) => this == other;
        public override readonly bool Equals(object obj) => obj is Vector2 v && this == v;
        public override readonly int GetHashCode() => HashCode.Combine(X, Y);
        public override readonly string ToString() => $"({Mathf.Str(X)}, {Mathf.Str(Y)})";
    }

    public struct Vector2I : IEquatable<Vector2I>
    {
        public int X;
        public int Y;
        public Vector2I(int x, int y) { X = x; Y = y; }

        public static Vector2I Zero => new Vector2I(0, 0);
        public static Vector2I Down => new Vector2I(0, 1);
        public static Vector2I Right => new Vector2I(1, 0);

        public static Vector2I operator +(Vector2I a, Vector2I b) => new Vector2I(a.X + b.X, a.Y + b.Y);
        public static Vector2I operator -(Vector2I a, Vector2I b) => new Vector2I(a.X - b.X, a.Y - b.Y);
        public static Vector2I operator *(Vector2I a, Vector2I b) => new Vector2I(a.X * b.X, a.Y * b.Y);
        public static bool operator ==(Vector2I a, Vector2I b) => a.X == b.X && a.Y == b.Y;
        public static bool operator !=(Vector2I a, Vector2I b) => !(a == b);
        public static implicit operator Vector2(Vector2I v) => new Vector2(v.X, v.Y);
        public readonly bool Equals(Vector2I other) => this == other;
        public override readonly bool Equals(object obj) => obj is Vector2I v && this == v;
        public override readonly int GetHashCode() => HashCode.Combine(X, Y);
        public override readonly string ToString() => $"({X}, {Y})";
    }

    public struct Rect2
    {
        public Vector2 Position;
        public Vector2 Size;
        public Rect2(Vector2 position, Vector2 size) { Position = position; Size = size; }

        public readonly Vector2 End => Position + Size;
    }

    public struct Rect2I
    {
        public Vector2I Position;
        public Vector2I Size;
        public Rect2I(Vector2I position, Vector2I size) { Position = position; Size = size; }
    }

    public struct Color : IEquatable<Color>
    {
        public float R;
        public float G;
        public float B;
        public float A;
        public Color(float r, float g, float b, float a = 1f) { R = r; G = g; B = b; A = a; }

        public float H
        {
            readonly get
            {
                float max = Math.Max(R, Math.Max(G, B));
                float min = Math.Min(R, Math.Min(G, B));
                float delta = max - min;
                if (delta == 0) return 0;
                float h;
                if (R == max) h = (G - B) / delta;
                else if (G == max) h = 2 + (B - R) / delta;
                else h = 4 + (R - G) / delta;
                h /= 6f;
                if (h < 0) h += 1f;
                return h;
            }
            set => this = FromHsv(value, S, V, A);
        }
        public readonly float S
        {
            get
            {
                float max = Math.Max(R, Math.Max(G, B));
                float min = Math.Min(R, Math.Min(G, B));
                return max != 0 ? (max - min) / max : 0;
            }
        }
        public readonly float V => Math.Max(R, Math.Max(G, B));

        /// <summary>
        /// Private here, while Godot exposes FromHsv as a public static method.
        /// </summary>
        private static Color FromHsv(float hue, float saturation, float value, float alpha = 1f)
        {
            if (saturation == 0) return new Color(value, value, value, alpha);
            hue *= 6f;
            hue %= 6f;
            int i = (int)hue;
            float f = hue - i;
            float p = value * (1 - saturation);
            float q = value * (1 - saturation * f);
            float t = value * (1 - saturation * (1 - f));
            switch (i)
            {
                case 0: return new Color(value, t, p, alpha);
                case 1: return new Color(q, value, p, alpha);
                case 2: return new Color(p, value, t, alpha);
                case 3: return new Color(p, q, value, alpha);
                case 4: return new Color(t, p, value, alpha);
                default: return new Color(value, p, q, alpha);
            }
        }

        public readonly Color Lerp(Color to, float weight) => new Color(
            Mathf.Lerp(R, to.R, weight), Mathf.Lerp(G, to.G, weight), Mathf.Lerp(B, to.B, weight), Mathf.Lerp(A, to.A, weight));
        /// <summary>
        /// Alpha is always written here; Godot's ToHtml takes an includeAlpha argument, true by
        /// default.
        /// </summary>
        public readonly string ToHtml() => $"{To8(R):x2}{To8(G):x2}{To8(B):x2}{To8(A):x2}";
        private static int To8(float v) => (int)MathF.Round(Math.Clamp(v * 255f, 0f, 255f), MidpointRounding.AwayFromZero);

        public static bool operator ==(Color a, Color b) => a.R == b.R && a.G == b.G && a.B == b.B && a.A == b.A;
        public static bool operator !=(Color a, Color b) => !(a == b);
        public readonly bool Equals(Color other) => this == other;
        public override readonly bool Equals(object obj) => obj is Color c && this == c;
        public override readonly int GetHashCode() => HashCode.Combine(R, G, B, A);
        public override readonly string ToString() => $"({Mathf.Str(R)}, {Mathf.Str(G)}, {Mathf.Str(B)}, {Mathf.Str(A)})";
    }

    public static class Colors
    {
        public static Color White => new Color(1f, 1f, 1f);
        public static Color Black => new Color(0f, 0f, 0f);
        public static Color DarkRed => new Color(0.545098f, 0f, 0f);
        public static Color DarkGreen => new Color(0f, 0.392157f, 0f);
        public static Color DarkBlue => new Color(0f, 0f, 0.545098f);
    }
}
