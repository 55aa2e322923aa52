// Stand-in for the Godot player: puts the game's main scene (a new SummonFSharp) into a SceneTree of the
// Godot stand-in and drives it with commands read from standard input, one a line, until the end of
// input or until the game quits (then, as the engine ends, the tree is freed):
//   frames N      N frames of 1/60 s
//   key NAME      press and release a Godot Key (Key3 or 3, F5, H, Escape)
//   press TEXT    click the visible button whose text starts with TEXT
//   toggle TEXT   click the visible toggle button (e.g. CheckButton) whose text starts with TEXT
//   select N      click item N of the first visible ItemList
//   tree          print the scene tree and what a screen would show of each node
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Godot;

internal static class Program
{
    private static int Main(string[] args)
    {
        Console.OutputEncoding = Encoding.UTF8;
        try { Console.InputEncoding = Encoding.UTF8; } catch (Exception) { }
        OS.CmdlineUserArgs = args;
        var tree = new SceneTree();
        // The main scene's root node, named as the scene names it.
        tree.Root.AddChild(new SummonFSharp { Name = nameof(SummonFSharp) });
        string line;
        while (!tree.QuitRequested && (line = Console.ReadLine()) != null)
            Run(tree, line.Trim());
        tree.Free();
        return 0;
    }

    private static void Run(SceneTree tree, string line)
    {
        if (line.Length == 0 || line.StartsWith("#")) return;
        int space = line.IndexOf(' ');
        string command = space < 0 ? line : line.Substring(0, space);
        string arg = space < 0 ? "" : line.Substring(space + 1).Trim();
        switch (command)
        {
            case "frames" when int.TryParse(arg, out int n):
                // Physics and idle both get the same 1/60 s here. Godot's player measures idle
                // delta in real time and may run zero or several physics steps a frame.
                for (int i = 0; i < n && !tree.QuitRequested; i++) tree.Step(1.0 / 60);
                break;
            case "key":
                string name = arg.Length == 1 && char.IsDigit(arg[0]) ? "Key" + arg : arg;
                if (!Enum.TryParse(name, true, out Key key) || !Enum.IsDefined(key) || char.IsDigit(name[0]))
                {
                    Console.Error.WriteLine($"unknown key: {arg}");
                    break;
                }
                // Only keycode and pressed are set; there is no physical keycode, modifier or
                // echo, as a real key event has.
                tree.Root.PushInput(new InputEventKey { Keycode = key, Pressed = true });
                if (!tree.QuitRequested) tree.Root.PushInput(new InputEventKey { Keycode = key });
                break;
            case "press":
            case "toggle":
                Click(tree, arg, command == "toggle");
                break;
            case "select" when int.TryParse(arg, out int index):
                Select(tree, index);
                break;
            case "tree":
                var text = new StringBuilder();
                Print(tree.Root, 0, text);
                Console.Out.Write(text.ToString());
                break;
            default:
                Console.Error.WriteLine($"unknown command: {line}");
                break;
        }
    }

    private static IEnumerable<Node> InTreeOrder(Node node) =>
        new[] { node }.Concat(node.GetChildren(true).SelectMany(InTreeOrder));

    private static bool Shown(Node node) => node is not CanvasItem c || c.IsVisibleInTree();

    // A click as Godot's BaseButton handles it: button_down, the toggle (toggled), pressed, button_up.
    private static void Click(SceneTree tree, string text, bool toggle)
    {
        Button button = InTreeOrder(tree.Root).OfType<Button>().FirstOrDefault(b => b.Text.StartsWith(text) && Shown(b));
        if (button == null) { Console.Error.WriteLine($"no visible button whose text starts with \"{text}\""); return; }
        if (toggle && !button.ToggleMode) { Console.Error.WriteLine($"\"{button.Text}\" is not a toggle button"); return; }
        if (button.Disabled) { Console.Error.WriteLine($"\"{button.Text}\" is disabled"); return; }
        button.EmitSignal("button_down");
        if (button.ToggleMode) button.ButtonPressed = !button.ButtonPressed;
        button.EmitSignal("pressed");
        button.EmitSignal("button_up");
    }

    // A click on an item as Godot's ItemList handles it: select, then item_selected (not when already selected).
    private static void Select(SceneTree tree, int index)
    {
        ItemList list = InTreeOrder(tree.Root).OfType<ItemList>().FirstOrDefault(Shown);
        if (list == null) { Console.Error.WriteLine("no visible item list"); return; }
        if (index < 0 || index >= list.ItemCount) { Console.Error.WriteLine($"no item {index} (item count {list.ItemCount})"); return; }
        if (!list.IsItemSelectable(index) || (list.IsSelected(index) && !list.AllowReselect)) return;
        list.Select(index);
        list.EmitSignal("item_selected", (long)index);
    }

    private static string Num(double v) => Math.Round(v, 2).ToString("0.##", CultureInfo.InvariantCulture);
    private static string Vec(Vector2 v) => $"({Num(Math.Round(v.X, 1))}, {Num(Math.Round(v.Y, 1))})";
    private static string Html(Color c) => "#" + c.ToHtml();
    private static string Quote(string s) => "\"" + s.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n") + "\"";

    // One line a node: type, name, then the state a screen would show of it.
    private static void Print(Node node, int depth, StringBuilder text)
    {
        string type = node.GetType().Name;
        if (type.Contains('`')) type = type.Substring(0, type.IndexOf('`'));
        var line = new StringBuilder().Append(' ', depth * 2).Append(type).Append(' ').Append(Quote(node.Name));
        if (node is CanvasItem { Visible: false } || node is Window { Visible: false }) line.Append(" visible=false");
        switch (node)
        {
            case Label label: line.Append(" text=").Append(Quote(label.Text)); break;
            case Button button:
                line.Append(" text=").Append(Quote(button.Text));
                if (button.ToggleMode) line.Append(" pressed=").Append(button.ButtonPressed ? "true" : "false");
                if (button.Disabled) line.Append(" disabled=true");
                break;
            case Sprite2D sprite:
                string texture = sprite.Texture == null ? "null" : sprite.Texture.ResourcePath.Length > 0 ? Quote(sprite.Texture.ResourcePath) : sprite.Texture.GetType().Name;
                line.Append($" position={Vec(sprite.Position)} frame={sprite.Frame} flip_h={(sprite.FlipH ? "true" : "false")}")
                    .Append($" texture={texture} frames={sprite.Hframes}x{sprite.Vframes}");
                break;
            case Node2D node2D: line.Append(" position=").Append(Vec(node2D.Position)); break;
            case ColorRect rect: line.Append(" color=").Append(Html(rect.Color)); break;
            case Godot.Range range: line.Append($" value={Num(range.Value)} max_value={Num(range.MaxValue)}"); break;
            case ItemList list:
                var items = Enumerable.Range(0, list.ItemCount).Select(i => $"{i}:{Quote(list.GetItemText(i))}{(list.IsSelected(i) ? "*" : "")}");
                line.Append(" items=[").Append(string.Join(", ", items)).Append(']');
                break;
            case PanelContainer panel when panel.HasThemeStyleboxOverride("panel") && panel.GetThemeStylebox("panel") is StyleBoxFlat flat:
                line.Append(" panel=").Append(Html(flat.BgColor));
                break;
            case MarginContainer margin:
                string[] sides = { "left", "top", "right", "bottom" };
                if (sides.Any(s => margin.HasThemeConstantOverride("margin_" + s)))
                    line.Append(" margins=(").Append(string.Join(", ", sides.Select(s => margin.GetThemeConstant("margin_" + s)))).Append(')');
                break;
            case AcceptDialog dialog: line.Append(" text=").Append(Quote(dialog.DialogText)); break;
        }
        if (node is Control control && control.CustomMinimumSize != Vector2.Zero) line.Append(" min_size=").Append(Vec(control.CustomMinimumSize));
        text.Append(line).Append('\n');
        foreach (Node child in node.GetChildren(true)) Print(child, depth + 1, text);
    }
}
