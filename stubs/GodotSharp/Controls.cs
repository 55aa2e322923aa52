// Stand-in for the Godot 4 engine's C# API (GodotSharp): canvas items, 2D nodes and controls.
// Properties are kept as Godot keeps them; there is no layout engine and no renderer, so the signals
// that those would send (draw, item_rect_changed, gui_input, mouse_entered, ...) come from EmitSignal.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Godot
{
    public enum HorizontalAlignment { Center }
    public enum Corner { TopLeft, TopRight, BottomRight, BottomLeft }

    public partial class CanvasItem : Node
    {
        public enum TextureFilterEnum { Nearest }

        public event Action Draw;
        public event Action ItemRectChanged;

        public TextureFilterEnum TextureFilter { get; set; }
        public bool Visible { get; set; } = true;

        public void SetVisible(bool visible) => Visible = visible;

        public bool IsVisibleInTree()
        {
            if (!IsInsideTree() || !Visible) return false;
            Node parent = GetParent();
            return parent is CanvasItem c ? c.IsVisibleInTree() : parent is not Window w || w.Visible;
        }

        private protected override bool RaiseSignal(string name, object[] args)
        {
            switch (name)
            {
                case "draw": Raise(Draw); return true;
                case "item_rect_changed": Raise(ItemRectChanged); return true;
                default: return base.RaiseSignal(name, args);
            }
        }
    }

    public partial class Node2D : CanvasItem
    {
        public Vector2 Position { get; set; }
        public Vector2 Scale { get; set; } = Vector2.One;
        public void SetPosition(Vector2 position) => Position = position;
    }

    public partial class Marker2D : Node2D
    {
    }

    public partial class Sprite2D : Node2D
    {
        private int _frame;

        public Texture2D Texture { get; set; }
        public bool FlipH { get; set; }
        public int Hframes { get; set; } = 1;
        public int Vframes { get; set; } = 1;

        // The sheet holds Hframes × Vframes frames: any other frame is refused, as Godot refuses it.
        public int Frame
        {
            get => _frame;
            set
            {
                if (value < 0 || value >= Hframes * Vframes)
                {
                    GD.PushError($"Sprite2D: no frame {value} in a sheet of {Hframes}x{Vframes} frames.");
                    return;
                }
                _frame = value;
            }
        }
        public void SetFrame(int frame) => Frame = frame;
        public void SetFlipH(bool flip) => FlipH = flip;
    }

    public partial class Control : CanvasItem
    {
        public enum GrowDirection { End, Both }
        public enum FocusModeEnum { None }
        [Flags] public enum SizeFlags { Expand = 2 }

        public delegate void GuiInputEventHandler(InputEvent @event);
        public event GuiInputEventHandler GuiInput;
        public event Action MouseEntered;
        public event Action MouseExited;

        private readonly Dictionary<string, int> _constants = new Dictionary<string, int>();
        private readonly Dictionary<string, StyleBox> _styleboxes = new Dictionary<string, StyleBox>();

        public float AnchorLeft { get; set; }
        public float AnchorTop { get; set; }
        public float AnchorRight { get; set; }
        public float AnchorBottom { get; set; }
        public GrowDirection GrowHorizontal { get; set; }
        public GrowDirection GrowVertical { get; set; }
        public SizeFlags SizeFlagsHorizontal { get; set; }
        public SizeFlags SizeFlagsVertical { get; set; }
        public FocusModeEnum FocusMode { get; set; }
        public Vector2 CustomMinimumSize { get; set; }
        public Vector2 Position { get; set; }

        public void AddThemeConstantOverride(StringName name, int constant) => _constants[name] = constant;
        public bool HasThemeConstantOverride(StringName name) => _constants.ContainsKey(name);
        /// <summary>
        /// A name with no override gives 0 in this stub, which reads only the overrides; Godot
        /// falls back to the control's theme, then the default theme.
        /// </summary>
        public int GetThemeConstant(StringName name) => _constants.GetValueOrDefault(name);

        public void AddThemeStyleboxOverride(StringName name, StyleBox stylebox) => _styleboxes[name] = stylebox;
        public bool HasThemeStyleboxOverride(StringName name) => _styleboxes.ContainsKey(name);
        /// <summary>
        /// A name with no override gives null here; Godot would look the stylebox up in the theme
        /// instead.
        /// </summary>
        public StyleBox GetThemeStylebox(StringName name) => _styleboxes.GetValueOrDefault(name);

        private protected override bool RaiseSignal(string name, object[] args)
        {
            switch (name)
            {
                case "gui_input": Raise(e => GuiInput?.Invoke(e), (InputEvent)args[0]); return true;
                case "mouse_entered": Raise(MouseEntered); return true;
                case "mouse_exited": Raise(MouseExited); return true;
                default: return base.RaiseSignal(name, args);
            }
        }
    }

    public partial class VBoxContainer : Control { }
    public partial class HBoxContainer : Control { }
    public partial class MarginContainer : Control { }
    public partial class PanelContainer : Control { }

    public partial class ColorRect : Control
    {
        public Color Color { get; set; } = Colors.White;
    }

    public partial class Label : Control
    {
        public string Text { get; set; } = "";
        public HorizontalAlignment HorizontalAlignment { get; set; }
        public void SetText(string text) => Text = text;
    }

    public partial class BaseButton : Control
    {
        private bool _pressed;

        public delegate void ToggledEventHandler(bool toggledOn);
        public event Action Pressed;
        public event Action ButtonDown;
        public event Action ButtonUp;
        public event ToggledEventHandler Toggled;

        public bool ToggleMode { get; set; }
        public bool Disabled { get; set; }

        // Only a toggle button holds a pressed state; a change sends toggled.
        public bool ButtonPressed
        {
            get => _pressed;
            set
            {
                if (!ToggleMode || _pressed == value) return;
                _pressed = value;
                Raise(on => Toggled?.Invoke(on), value);
            }
        }

        private protected override bool RaiseSignal(string name, object[] args)
        {
            switch (name)
            {
                case "pressed": Raise(Pressed); return true;
                case "button_down": Raise(ButtonDown); return true;
                case "button_up": Raise(ButtonUp); return true;
                case "toggled": Raise(on => Toggled?.Invoke(on), Convert.ToBoolean(args[0])); return true;
                default: return base.RaiseSignal(name, args);
            }
        }
    }

    public partial class Button : BaseButton
    {
        public string Text { get; set; } = "";
    }

    public partial class CheckButton : Button
    {
        public CheckButton() { ToggleMode = true; }
    }

    public partial class Range : Control
    {
        public double MaxValue { get; set; } = 100;
        /// <summary>
        /// Any value is stored as given here; Godot clamps it to the range's minimum and maximum,
        /// rounds it to the step and sends value_changed.
        /// </summary>
        public double Value { get; set; }
        public void SetValue(double value) => Value = value;
    }

    public partial class ProgressBar : Range { }

    public partial class ItemList : Control
    {
        private sealed class Item
        {
            public string Text;
            public Texture2D Icon;
            public bool Selectable, Selected;
        }

        private readonly List<Item> _items = new List<Item>();

        public delegate void ItemSelectedEventHandler(long index);
        public event ItemSelectedEventHandler ItemSelected;

        public bool AllowReselect { get; set; }
        public int ItemCount => _items.Count;

        public int AddItem(string text, Texture2D icon = null, bool selectable = true)
        {
            _items.Add(new Item { Text = text, Icon = icon, Selectable = selectable });
            return _items.Count - 1;
        }
        /// <summary>
        /// An index out of range throws here, from the list indexer; Godot prints an error and
        /// returns an empty or default value instead.
        /// </summary>
        public string GetItemText(int idx) => _items[idx].Text;
        public Texture2D GetItemIcon(int idx) => _items[idx].Icon;
        public bool IsItemSelectable(int idx) => _items[idx].Selectable;

        /// <summary>
        /// Every item is marked selected here, even one added as not selectable. With single false,
        /// the others stay selected. Godot ignores an unselectable item. In its default single
        /// select mode, Godot clears the others anyway.
        /// </summary>
        public void Select(int idx, bool single = true)
        {
            if (single) foreach (Item other in _items) other.Selected = false;
            _items[idx].Selected = true;
        }
        public bool IsSelected(int idx) => _items[idx].Selected;
        public int[] GetSelectedItems() => Enumerable.Range(0, _items.Count).Where(i => _items[i].Selected).ToArray();

        private protected override bool RaiseSignal(string name, object[] args)
        {
            switch (name)
            {
                case "item_selected": Raise(i => ItemSelected?.Invoke(i), Convert.ToInt64(args[0])); return true;
                default: return base.RaiseSignal(name, args);
            }
        }
    }
}
