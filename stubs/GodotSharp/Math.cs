// Stand-in for the Godot 4 engine's C# API (GodotSharp): math value types
// (Vector2, Vector2I, Rect2, Rect2I, Color, Colors), computed as Godot computes them.
using System;
using System.Globalization;

namespace Godot
{
    public static class Mathf
    {
        public const float Epsilon = 1e-06f;
        public static float Lerp(float from, float to, float weight) => from + (to - from) * weight;
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static bool IsEqualApprox(float a, float b)
        {
            if (a == b) return true;
            float tolerance = Epsilon * Math.Abs(a);
            if (tolerance < Epsilon) tolerance = Epsilon;
            return Math.Abs(a - b) < tolerance;
        }
        internal static string Str(float v) => v.ToString(CultureInfo.InvariantCulture);
    }

    public struct Vector2 : IEquatable<Vector2>
    {
        public float X;
        public float Y;
        public Vector2(float x, float y) { X = x; Y = y; }

        public static Vector2 Zero => new Vector2(0, 0);
        public static Vector2 One => new Vector2(1, 1);
        public static Vector2 Up => new Vector2(0, -1);
        public static Vector2 Down => new Vector2(0, 1);
        public static Vector2 Left => new Vector2(-1, 0);
        public static Vector2 Right => new Vector2(1, 0);

        public readonly float Length() => MathF.Sqrt(X * X + Y * Y);
        public readonly float LengthSquared() => X * X + Y * Y;
        public readonly float DistanceTo(Vector2 to) => (to - this).Length();
        public readonly Vector2 Abs() => new Vector2(Math.Abs(X), Math.Abs(Y));
        public readonly Vector2 Normalized()
        {
            float lengthSquared = LengthSquared();
            if (lengthSquared == 0) return Zero;
            float length = MathF.Sqrt(lengthSquared);
            return new Vector2(X / length, Y / length);
        }
        public readonly Vector2 Lerp(Vector2 to, float weight) => new Vector2(Mathf.Lerp(X, to.X, weight), Mathf.Lerp(Y, to.Y, weight));
        public readonly Vector2 MoveToward(Vector2 to, float delta)
        {
            Vector2 vd = to - this;
            float len = vd.Length();
            if (len <= delta || len < Mathf.Epsilon) return to;
            return this + vd / len * delta;
        }
        public readonly bool IsEqualApprox(Vector2 other) => Mathf.IsEqualApprox(X, other.X) && Mathf.IsEqualApprox(Y, other.Y);

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.X + b.X, a.Y + b.Y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.X - b.X, a.Y - b.Y);
        public static Vector2 operator -(Vector2 v) => new Vector2(-v.X, -v.Y);
        public static Vector2 operator *(Vector2 a, Vector2 b) => new Vector2(a.X * b.X, a.Y * b.Y);
        public static Vector2 operator *(Vector2 v, float s) => new Vector2(v.X * s, v.Y * s);
        public static Vector2 operator *(float s, Vector2 v) => new Vector2(v.X * s, v.Y * s);
        public static Vector2 operator /(Vector2 a, Vector2 b) => new Vector2(a.X / b.X, a.Y / b.Y);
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
        public static Vector2I One => new Vector2I(1, 1);
        public static Vector2I Up => new Vector2I(0, -1);
        public static Vector2I Down => new Vector2I(0, 1);
        public static Vector2I Left => new Vector2I(-1, 0);
        public static Vector2I Right => new Vector2I(1, 0);

        public readonly Vector2I Abs() => new Vector2I(Math.Abs(X), Math.Abs(Y));

        public static Vector2I operator +(Vector2I a, Vector2I b) => new Vector2I(a.X + b.X, a.Y + b.Y);
        public static Vector2I operator -(Vector2I a, Vector2I b) => new Vector2I(a.X - b.X, a.Y - b.Y);
        public static Vector2I operator -(Vector2I v) => new Vector2I(-v.X, -v.Y);
        public static Vector2I operator *(Vector2I a, Vector2I b) => new Vector2I(a.X * b.X, a.Y * b.Y);
        public static Vector2I operator *(Vector2I v, int s) => new Vector2I(v.X * s, v.Y * s);
        public static Vector2I operator *(int s, Vector2I v) => new Vector2I(v.X * s, v.Y * s);
        public static Vector2I operator /(Vector2I a, Vector2I b) => new Vector2I(a.X / b.X, a.Y / b.Y);
        public static Vector2I operator /(Vector2I v, int s) => new Vector2I(v.X / s, v.Y / s);
        public static Vector2I operator %(Vector2I v, int s) => new Vector2I(v.X % s, v.Y % s);
        public static bool operator ==(Vector2I a, Vector2I b) => a.X == b.X && a.Y == b.Y;
        public static bool operator !=(Vector2I a, Vector2I b) => !(a == b);
        public static implicit operator Vector2(Vector2I v) => new Vector2(v.X, v.Y);
        public static explicit operator Vector2I(Vector2 v) => new Vector2I((int)v.X, (int)v.Y);
        public readonly bool Equals(Vector2I other) => this == other;
        public override readonly bool Equals(object obj) => obj is Vector2I v && this == v;
        public override readonly int GetHashCode() => HashCode.Combine(X, Y);
        public override readonly string ToString() => $"({X}, {Y})";
    }

    public struct Rect2 : IEquatable<Rect2>
    {
        public Vector2 Position;
        public Vector2 Size;
        public Rect2(Vector2 position, Vector2 size) { Position = position; Size = size; }
        public Rect2(float x, float y, float width, float height) : this(new Vector2(x, y), new Vector2(width, height)) { }

        public Vector2 End { readonly get => Position + Size; set => Size = value - Position; }

        public static bool operator ==(Rect2 a, Rect2 b) => a.Position == b.Position && a.Size == b.Size;
        public static bool operator !=(Rect2 a, Rect2 b) => !(a == b);
        public readonly bool Equals(Rect2 other) => this == other;
        public override readonly bool Equals(object obj) => obj is Rect2 r && this == r;
        public override readonly int GetHashCode() => HashCode.Combine(Position, Size);
        public override readonly string ToString() => $"[P: {Position}, S: {Size}]";
    }

    public struct Rect2I : IEquatable<Rect2I>
    {
        public Vector2I Position;
        public Vector2I Size;
        public Rect2I(Vector2I position, Vector2I size) { Position = position; Size = size; }
        public Rect2I(int x, int y, int width, int height) : this(new Vector2I(x, y), new Vector2I(width, height)) { }

        public Vector2I End { readonly get => Position + Size; set => Size = value - Position; }

        public static implicit operator Rect2(Rect2I r) => new Rect2(r.Position, r.Size);
        public static bool operator ==(Rect2I a, Rect2I b) => a.Position == b.Position && a.Size == b.Size;
        public static bool operator !=(Rect2I a, Rect2I b) => !(a == b);
        public readonly bool Equals(Rect2I other) => this == other;
        public override readonly bool Equals(object obj) => obj is Rect2I r && this == r;
        public override readonly int GetHashCode() => HashCode.Combine(Position, Size);
        public override readonly string ToString() => $"[P: {Position}, S: {Size}]";
    }

    public struct Color : IEquatable<Color>
    {
        public float R;
        public float G;
        public float B;
        public float A;
        public Color(float r, float g, float b, float a = 1f) { R = r; G = g; B = b; A = a; }

        public readonly int R8 => To8(R);
        public readonly int G8 => To8(G);
        public readonly int B8 => To8(B);
        public readonly int A8 => To8(A);
        private static int To8(float v) => (int)MathF.Round(Mathf.Clamp(v * 255f, 0f, 255f), MidpointRounding.AwayFromZero);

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
        public float S
        {
            readonly get
            {
                float max = Math.Max(R, Math.Max(G, B));
                float min = Math.Min(R, Math.Min(G, B));
                return max != 0 ? (max - min) / max : 0;
            }
            set => this = FromHsv(H, value, V, A);
        }
        public float V
        {
            readonly get => Math.Max(R, Math.Max(G, B));
            set => this = FromHsv(H, S, value, A);
        }

        public static Color FromHsv(float hue, float saturation, float value, float alpha = 1f)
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
        public readonly string ToHtml(bool includeAlpha = true) =>
            $"{R8:x2}{G8:x2}{B8:x2}" + (includeAlpha ? $"{A8:x2}" : "");

        public static Color operator *(Color c, float s) => new Color(c.R * s, c.G * s, c.B * s, c.A * s);
        public static bool operator ==(Color a, Color b) => a.R == b.R && a.G == b.G && a.B == b.B && a.A == b.A;
        public static bool operator !=(Color a, Color b) => !(a == b);
        public readonly bool Equals(Color other) => this == other;
        public override readonly bool Equals(object obj) => obj is Color c && this == c;
        public override readonly int GetHashCode() => HashCode.Combine(R, G, B, A);
        public override readonly string ToString() => $"({Mathf.Str(R)}, {Mathf.Str(G)}, {Mathf.Str(B)}, {Mathf.Str(A)})";
    }

    public static class Colors
    {
        public static Color Transparent => new Color(1f, 1f, 1f, 0f);
        public static Color White => new Color(1f, 1f, 1f);
        public static Color Black => new Color(0f, 0f, 0f);
        public static Color Gray => new Color(0.745098f, 0.745098f, 0.745098f);
        public static Color Red => new Color(1f, 0f, 0f);
        public static Color Green => new Color(0f, 1f, 0f);
        public static Color Blue => new Color(0f, 0f, 1f);
        public static Color Yellow => new Color(1f, 1f, 0f);
        public static Color Orange => new Color(1f, 0.647059f, 0f);
        public static Color DarkRed => new Color(0.545098f, 0f, 0f);
        public static Color DarkGreen => new Color(0f, 0.392157f, 0f);
        public static Color DarkBlue => new Color(0f, 0f, 0.545098f);
    }
}
