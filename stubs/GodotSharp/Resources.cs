// Stand-in for the Godot 4 engine's C# API (GodotSharp): resources (textures, images, styleboxes,
// loading), input events and keys, and the GD / OS globals.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Godot
{
    public partial class Resource : GodotObject
    {
        public string ResourcePath { get; set; } = "";

        public Resource Duplicate(bool subresources = false)
        {
            var copy = (Resource)MemberwiseClone();
            copy.ResourcePath = "";
            return copy;
        }
    }

    public partial class Texture2D : Resource { }

    public partial class ImageTexture : Texture2D
    {
        private readonly Image _image;

        private ImageTexture(Image image) { _image = image; }
        public static ImageTexture CreateFromImage(Image image) => new ImageTexture(image);
    }

    // Nothing reads a pixel back: an image keeps its size and the one colour it was filled with.
    public partial class Image : Resource
    {
        public enum Format { Rgbaf }

        private readonly Vector2I _size;
        private Color _fill;

        private Image(Vector2I size) { _size = size; }
        public static Image CreateEmpty(int width, int height, bool useMipmaps, Format format) => new Image(new Vector2I(width, height));

        public void Fill(Color color) => _fill = color;
    }

    public partial class StyleBox : Resource { }

    public partial class StyleBoxFlat : StyleBox
    {
        private int _cornerRadius;

        public Color BgColor { get; set; } = new Color(0.6f, 0.6f, 0.6f);

        public void SetBgColor(Color color) => BgColor = color;
        public void SetCornerRadiusAll(int radius) => _cornerRadius = radius;
    }

    public static class ResourceLoader
    {
        private static readonly Dictionary<string, Resource> Cache = new Dictionary<string, Resource>();

        // There is no art here: a path or "uid://" gives a blank texture of that path, one for each path.
        public static T Load<T>(string path) where T : class
        {
            if (!Cache.TryGetValue(path, out Resource texture)) Cache[path] = texture = new Texture2D { ResourcePath = path };
            return (T)(object)texture;
        }
    }

    public enum Key : long
    {
        Escape = 4194305, F5 = 4194336, H = 72,
        Key0 = 48, Key1 = 49, Key2 = 50, Key3 = 51, Key4 = 52, Key5 = 53, Key6 = 54, Key7 = 55, Key8 = 56, Key9 = 57,
    }

    public partial class InputEvent : Resource { }

    public partial class InputEventKey : InputEvent
    {
        public bool Pressed { get; set; }
        public bool Echo { get; set; }
        public Key Keycode { get; set; }
    }

    public static class GD
    {
        private static string Join(object[] what) => string.Concat(what.Select(o => o?.ToString() ?? "null"));

        public static void Print(params object[] what) => Console.Out.WriteLine(Join(what));
        public static void PrintErr(params object[] what) => Console.Error.WriteLine(Join(what));
        public static void PushError(params object[] what) => Console.Error.WriteLine("ERROR: " + Join(what));
    }

    public static class OS
    {
        // Stand-in-only hook: the user args (after "--") the player was started with; the player sets it.
        public static string[] CmdlineUserArgs { get; set; } = System.Array.Empty<string>();

        public static string[] GetCmdlineUserArgs() => CmdlineUserArgs;
    }
}
