// Stand-in for the Godot 4 engine's C# API (GodotSharp): resources (textures, images, styleboxes,
// loading), input events and keys, and the GD / OS globals.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Godot
{
    public partial class Resource : RefCounted
    {
        public string ResourcePath { get; set; } = "";

        public Resource Duplicate(bool subresources = false)
        {
            var copy = (Resource)MemberwiseClone();
            copy.ResourcePath = "";
            copy.AfterDuplicate();
            return copy;
        }

        private protected virtual void AfterDuplicate() { }
    }

    public partial class Texture : Resource { }

    public partial class Texture2D : Texture
    {
        public virtual int GetWidth() => 0;
        public virtual int GetHeight() => 0;
        public Vector2 GetSize() => new Vector2(GetWidth(), GetHeight());
    }

    public partial class PlaceholderTexture2D : Texture2D
    {
        public Vector2 Size { get; set; } = Vector2.One;
        public override int GetWidth() => (int)Size.X;
        public override int GetHeight() => (int)Size.Y;
    }

    public partial class ImageTexture : Texture2D
    {
        private Image _image;

        public static ImageTexture CreateFromImage(Image image)
        {
            if (image == null || image.IsEmpty()) { GD.PushError("Invalid image"); return null; }
            var texture = new ImageTexture();
            texture.SetImage(image);
            return texture;
        }
        public void SetImage(Image image) => _image = (Image)image.Duplicate();
        public Image GetImage() => (Image)_image?.Duplicate();
        public override int GetWidth() => _image?.GetWidth() ?? 0;
        public override int GetHeight() => _image?.GetHeight() ?? 0;
    }

    public partial class Image : Resource
    {
        public enum Format { L8, La8, R8, Rg8, Rgb8, Rgba8, Rgba4444, Rgb565, Rf, Rgf, Rgbf, Rgbaf }

        private int _width, _height;
        private Format _format;
        private Color[] _pixels = System.Array.Empty<Color>();

        public static Image CreateEmpty(int width, int height, bool useMipmaps, Format format)
        {
            if (width <= 0 || height <= 0 || width > 16384 || height > 16384)
            {
                GD.PushError($"Image dimensions {width}x{height} are out of range.");
                return null;
            }
            return new Image { _width = width, _height = height, _format = format, _pixels = new Color[width * height] };
        }

        public int GetWidth() => _width;
        public int GetHeight() => _height;
        public Vector2I GetSize() => new Vector2I(_width, _height);
        public bool IsEmpty() => _width == 0 || _height == 0;

        // Rgb8/Rgba8 keep 1/255 steps, as Godot stores them.
        private Color Stored(Color c)
        {
            static float Q(float v) => MathF.Round(Math.Clamp(v, 0f, 1f) * 255f, MidpointRounding.AwayFromZero) / 255f;
            if (_format == Format.Rgba8) return new Color(Q(c.R), Q(c.G), Q(c.B), Q(c.A));
            return _format == Format.Rgb8 ? new Color(Q(c.R), Q(c.G), Q(c.B)) : c;
        }

        public void Fill(Color color)
        {
            Color stored = Stored(color);
            for (int i = 0; i < _pixels.Length; i++) _pixels[i] = stored;
        }

        private bool InBounds(int x, int y)
        {
            if (x < 0 || x >= _width) { GD.PushError($"Index p_x = {x} is out of bounds (width = {_width})."); return false; }
            if (y < 0 || y >= _height) { GD.PushError($"Index p_y = {y} is out of bounds (height = {_height})."); return false; }
            return true;
        }
        public Color GetPixel(int x, int y) => InBounds(x, y) ? _pixels[y * _width + x] : default;
        public void SetPixel(int x, int y, Color color) { if (InBounds(x, y)) _pixels[y * _width + x] = Stored(color); }

        private protected override void AfterDuplicate() => _pixels = (Color[])_pixels.Clone();
    }

    public partial class StyleBox : Resource { }

    public partial class StyleBoxEmpty : StyleBox { }

    public partial class StyleBoxFlat : StyleBox
    {
        private int[] _cornerRadius = new int[4];

        public Color BgColor { get; set; } = new Color(0.6f, 0.6f, 0.6f);

        public void SetBgColor(Color color) => BgColor = color;
        public Color GetBgColor() => BgColor;
        public void SetCornerRadiusAll(int radius) { for (int i = 0; i < 4; i++) _cornerRadius[i] = radius; }
        public void SetCornerRadius(Corner corner, int radius) => _cornerRadius[(int)corner] = radius;
        public int GetCornerRadius(Corner corner) => _cornerRadius[(int)corner];

        private protected override void AfterDuplicate() => _cornerRadius = (int[])_cornerRadius.Clone();
    }

    public static class ResourceLoader
    {
        public enum CacheMode { Ignore, Reuse, Replace, IgnoreDeep, ReplaceDeep }

        private static readonly Dictionary<string, Resource> Cache = new Dictionary<string, Resource>();
        private static readonly string[] TextureExtensions = { ".png", ".jpg", ".jpeg", ".svg", ".webp", ".bmp", ".tga" };

        // There is no art here: any texture path or "uid://" gives a blank placeholder texture of that path.
        public static Resource Load(string path, string typeHint = null, CacheMode cacheMode = CacheMode.Reuse)
        {
            string p = path ?? "";
            if (cacheMode != CacheMode.Ignore && Cache.TryGetValue(p, out Resource cached)) return cached;
            if (!p.StartsWith("uid://") && !TextureExtensions.Any(e => p.EndsWith(e, StringComparison.OrdinalIgnoreCase)))
            {
                GD.PushError($"Resource file not found: {p} (expected type: {typeHint ?? "unknown"})");
                return null;
            }
            var texture = new PlaceholderTexture2D { ResourcePath = p };
            if (cacheMode != CacheMode.Ignore) Cache[p] = texture;
            return texture;
        }

        public static T Load<T>(string path, string typeHint = null, CacheMode cacheMode = CacheMode.Reuse) where T : class =>
            (T)(object)Load(path, typeHint, cacheMode);

    }

    public enum Key : long
    {
        None = 0,
        Escape = 4194305, Tab = 4194306, Backspace = 4194308, Enter = 4194309, Delete = 4194312,
        Home = 4194317, End = 4194318, Left = 4194319, Up = 4194320, Right = 4194321, Down = 4194322,
        F1 = 4194332, F2 = 4194333, F3 = 4194334, F4 = 4194335, F5 = 4194336, F6 = 4194337,
        F7 = 4194338, F8 = 4194339, F9 = 4194340, F10 = 4194341, F11 = 4194342, F12 = 4194343,
        Space = 32,
        Key0 = 48, Key1 = 49, Key2 = 50, Key3 = 51, Key4 = 52, Key5 = 53, Key6 = 54, Key7 = 55, Key8 = 56, Key9 = 57,
        A = 65, B = 66, C = 67, D = 68, E = 69, F = 70, G = 71, H = 72, I = 73, J = 74, K = 75, L = 76, M = 77,
        N = 78, O = 79, P = 80, Q = 81, R = 82, S = 83, T = 84, U = 85, V = 86, W = 87, X = 88, Y = 89, Z = 90,
    }

    public partial class InputEvent : Resource
    {
        public virtual bool IsPressed() => false;
        public virtual bool IsEcho() => false;
    }

    public partial class InputEventWithModifiers : InputEvent
    {
        public bool ShiftPressed { get; set; }
        public bool CtrlPressed { get; set; }
    }

    public partial class InputEventKey : InputEventWithModifiers
    {
        public bool Pressed { get; set; }
        public bool Echo { get; set; }
        public Key Keycode { get; set; }
        public override bool IsPressed() => Pressed;
        public override bool IsEcho() => Echo;
    }

    public static class GD
    {
        private static string Join(object[] what) => string.Concat((what ?? new object[] { null }).Select(o => o?.ToString() ?? "null"));

        public static void Print(params object[] what) => Console.Out.WriteLine(Join(what));
        public static void PrintErr(params object[] what) => Console.Error.WriteLine(Join(what));
        public static void PushError(params object[] what) => Console.Error.WriteLine("ERROR: " + Join(what));
        public static void PushWarning(params object[] what) => Console.Error.WriteLine("WARNING: " + Join(what));
        public static Resource Load(string path) => ResourceLoader.Load(path);
        public static T Load<T>(string path) where T : class => ResourceLoader.Load<T>(path);
    }

    public static class OS
    {
        // Stand-in-only hook: the user args (after "--") the player was started with; the player sets it.
        public static string[] CmdlineUserArgs { get; set; } = System.Array.Empty<string>();

        public static string[] GetCmdlineUserArgs() => (string[])(CmdlineUserArgs ?? System.Array.Empty<string>()).Clone();
    }
}
