// Stand-in for the Godot 4 engine's C# API (GodotSharp): canvas items, 2D nodes and controls.
// Properties are kept as Godot keeps them; there is no layout engine and no renderer.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Godot
{
    public enum HorizontalAlignment { Left, Center, Right, Fill }
    public enum VerticalAlignment { Top, Center, Bottom, Fill }
    public enum Corner { TopLeft, TopRight, BottomRight, BottomLeft }
    public enum Side { Left, Top, Right, Bottom }

    public partial class CanvasItem : Node
    {
        public enum TextureFilterEnum { ParentNode, Nearest, Linear, NearestWithMipmaps, LinearWithMipmaps, NearestWithMipmapsAnisotropic, LinearWithMipmapsAnisotropic }

        public const long NotificationDraw = 30;
        public const long NotificationVisibilityChanged = 43;

        private bool _visible = true, _redrawPending;

        public event Action Draw;
        public event Action VisibilityChanged;
        public event Action ItemRectChanged;

        public virtual void _Draw() { }

        public Color Modulate { get; set; } = Colors.White;
        public TextureFilterEnum TextureFilter { get; set; } = TextureFilterEnum.ParentNode;
        public bool Visible { get => _visible; set => SetVisible(value); }

        public bool IsVisible() => _visible;
        public void Show() => SetVisible(true);
        public void Hide() => SetVisible(false);
        public void SetVisible(bool visible)
        {
            if (_visible == visible) return;
            _visible = visible;
            if (IsInsideTree()) VisibilityChange(visible);
        }

        public bool IsVisibleInTree()
        {
            if (!IsInsideTree() || !_visible) return false;
            Node parent = GetParent();
            return parent is CanvasItem c ? c.IsVisibleInTree() : parent is not Window w || w.Visible;
        }

        private void VisibilityChange(bool visible)
        {
            Engine.Guard(() => _Notification((int)NotificationVisibilityChanged));
            if (visible) QueueRedraw();
            Raise(VisibilityChanged);
            foreach (Node child in GetChildren(true))
                if (child is CanvasItem c && c._visible && IsInstanceValid(c)) c.VisibilityChange(visible);
        }

        public void QueueRedraw()
        {
            if (!IsInsideTree() || _redrawPending) return;
            _redrawPending = true;
            MessageQueue.Push(() =>
            {
                _redrawPending = false;
                if (!IsInstanceValid(this) || !IsVisibleInTree()) return;
                Engine.Guard(() => _Notification((int)NotificationDraw));
                Raise(Draw);
                Engine.Guard(_Draw);
            });
        }

        private protected override void OnEnterTree() => QueueRedraw();

        private protected void RectChanged() => Raise(ItemRectChanged);

        private protected override bool RaiseSignal(string name, object[] args)
        {
            switch (name)
            {
                case "draw": Raise(Draw); return true;
                case "visibility_changed": Raise(VisibilityChanged); return true;
                case "item_rect_changed": Raise(ItemRectChanged); return true;
                default: return base.RaiseSignal(name, args);
            }
        }
    }

    public partial class Node2D : CanvasItem
    {
        public Vector2 Position { get; set; }
        public float Rotation { get; set; }
        public Vector2 Scale { get; set; } = Vector2.One;
        public void SetPosition(Vector2 position) => Position = position;
        public Vector2 GetPosition() => Position;
    }

    public partial class Marker2D : Node2D
    {
    }

    public partial class Sprite2D : Node2D
    {
        private Texture2D _texture;
        private int _hframes = 1, _vframes = 1, _frame;
        private Vector2 _offset;
        private bool _centered = true;

        public Texture2D Texture
        {
            get => _texture;
            set
            {
                if (_texture == value) return;
                _texture = value;
                QueueRedraw();
                RectChanged();
            }
        }
        public bool Centered { get => _centered; set { _centered = value; RectChanged(); } }
        public Vector2 Offset { get => _offset; set { _offset = value; RectChanged(); } }
        public bool FlipH { get; set; }

        public int Hframes
        {
            get => _hframes;
            set
            {
                if (value < 1) { GD.PushError("Amount of horizontal frames cannot be smaller than 1."); return; }
                if (_vframes > 1)
                {
                    int column = _frame % _hframes;
                    _frame = column >= value ? 0 : _frame / _hframes * value + column;
                }
                _hframes = value;
                if (_frame >= _vframes * _hframes) _frame = 0;
                RectChanged();
            }
        }
        public int Vframes
        {
            get => _vframes;
            set
            {
                if (value < 1) { GD.PushError("Amount of vertical frames cannot be smaller than 1."); return; }
                _vframes = value;
                if (_frame >= _vframes * _hframes) _frame = 0;
                RectChanged();
            }
        }
        public int Frame
        {
            get => _frame;
            set
            {
                if (value < 0 || value >= _vframes * _hframes)
                {
                    GD.PushError($"Index p_frame = {value} is out of bounds (vframes * hframes = {_vframes * _hframes}).");
                    return;
                }
                if (_frame != value) RectChanged();
                _frame = value;
            }
        }
        public void SetFrame(int frame) => Frame = frame;
        public void SetFlipH(bool flip) => FlipH = flip;
    }

    public partial class Control : CanvasItem
    {
        public enum GrowDirection { Begin, End, Both }
        public enum FocusModeEnum { None, Click, All }
        [Flags] public enum SizeFlags { ShrinkBegin = 0, Fill = 1, Expand = 2, ExpandFill = 3, ShrinkCenter = 4, ShrinkEnd = 8 }

        public delegate void GuiInputEventHandler(InputEvent @event);
        public event GuiInputEventHandler GuiInput;
        public event Action MouseEntered;
        public event Action MouseExited;

        private readonly float[] _anchors = new float[4];
        private Vector2 _position, _size, _customMinimumSize;
        private readonly Dictionary<string, int> _constants = new Dictionary<string, int>();
        private readonly Dictionary<string, StyleBox> _styleboxes = new Dictionary<string, StyleBox>();
        private static readonly StyleBox FallbackStylebox = new StyleBoxEmpty();

        public float AnchorLeft { get => _anchors[0]; set => SetAnchor(Side.Left, value); }
        public float AnchorTop { get => _anchors[1]; set => SetAnchor(Side.Top, value); }
        public float AnchorRight { get => _anchors[2]; set => SetAnchor(Side.Right, value); }
        public float AnchorBottom { get => _anchors[3]; set => SetAnchor(Side.Bottom, value); }
        public GrowDirection GrowHorizontal { get; set; } = GrowDirection.End;
        public GrowDirection GrowVertical { get; set; } = GrowDirection.End;
        public SizeFlags SizeFlagsHorizontal { get; set; } = SizeFlags.Fill;
        public SizeFlags SizeFlagsVertical { get; set; } = SizeFlags.Fill;
        public FocusModeEnum FocusMode { get; set; } = FocusModeEnum.None;

        public Vector2 CustomMinimumSize
        {
            get => _customMinimumSize;
            set { _customMinimumSize = value; if (_size.X < value.X || _size.Y < value.Y) Size = _size; }
        }
        public Vector2 Position { get => _position; set => SetPosition(value); }
        public Vector2 Size { get => _size; set => SetSize(value); }

        public void SetAnchor(Side side, float anchor, bool keepOffset = false, bool pushOppositeAnchor = true)
        {
            int i = (int)side, opposite = (i + 2) % 4;
            _anchors[i] = anchor;
            if ((i < 2 && _anchors[i] > _anchors[opposite]) || (i >= 2 && _anchors[i] < _anchors[opposite]))
            {
                if (pushOppositeAnchor) _anchors[opposite] = _anchors[i];
                else _anchors[i] = _anchors[opposite];
            }
        }
        public float GetAnchor(Side side) => _anchors[(int)side];

        public void SetPosition(Vector2 position, bool keepOffsets = false)
        {
            if (_position == position) return;
            _position = position;
            if (IsInsideTree()) RectChanged();
        }
        public void SetSize(Vector2 size, bool keepOffsets = false)
        {
            size = new Vector2(Math.Max(size.X, _customMinimumSize.X), Math.Max(size.Y, _customMinimumSize.Y));
            if (_size == size) return;
            _size = size;
            if (!IsInsideTree()) return;
            RectChanged();
        }

        public void AddThemeConstantOverride(StringName name, int constant) => _constants[name] = constant;
        public bool HasThemeConstantOverride(StringName name) => _constants.ContainsKey(name);
        public int GetThemeConstant(StringName name, StringName themeType = null) =>
            _constants.TryGetValue(name, out int v) ? v : this is BoxContainer && name == "separation" ? 4 : 0;

        public void AddThemeStyleboxOverride(StringName name, StyleBox stylebox)
        {
            if (stylebox == null) { GD.PushError("Condition \"stylebox.is_null()\" is true."); return; }
            _styleboxes[name] = stylebox;
        }
        public bool HasThemeStyleboxOverride(StringName name) => _styleboxes.ContainsKey(name);
        public StyleBox GetThemeStylebox(StringName name, StringName themeType = null) =>
            _styleboxes.TryGetValue(name, out StyleBox s) ? s : FallbackStylebox;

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

    public partial class Container : Control { }

    public partial class BoxContainer : Container { }
    public partial class VBoxContainer : BoxContainer { }
    public partial class HBoxContainer : BoxContainer { }
    public partial class MarginContainer : Container { }
    public partial class PanelContainer : Container { }

    public partial class CenterContainer : Container { }

    public partial class ColorRect : Control
    {
        public Color Color { get; set; } = Colors.White;
    }

    public partial class Label : Control
    {
        public string Text { get; set; } = "";
        public HorizontalAlignment HorizontalAlignment { get; set; }
        public VerticalAlignment VerticalAlignment { get; set; }
        public void SetText(string text) => Text = text;
        public string GetText() => Text;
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
        public bool ButtonPressed { get => _pressed; set => SetPressed(value); }

        public bool IsPressed() => _pressed;
        public void SetPressed(bool pressed)
        {
            bool previous = _pressed;
            SetPressedNoSignal(pressed);
            if (_pressed == previous) return;
            Raise(on => Toggled?.Invoke(on), _pressed);
        }
        public void SetPressedNoSignal(bool pressed)
        {
            if (!ToggleMode || _pressed == pressed) return;
            _pressed = pressed;
            QueueRedraw();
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
        public void SetText(string text) => Text = text;
        public string GetText() => Text;
    }

    public partial class CheckBox : Button
    {
        public CheckBox() { ToggleMode = true; }
    }

    public partial class CheckButton : Button
    {
        public CheckButton() { ToggleMode = true; }
    }

    public partial class Range : Control
    {
        private double _min, _max = 100, _step = 1, _value;

        public delegate void ValueChangedEventHandler(double value);
        public event ValueChangedEventHandler ValueChanged;
        public bool Rounded { get; set; }
        public double MinValue
        {
            get => _min;
            set { if (_min == value) return; _min = value; SetValue(_value); }
        }
        public double MaxValue
        {
            get => _max;
            set { if (_max == value) return; _max = value; SetValue(_value); }
        }
        public double Step { get => _step; set => _step = value; }
        public double Value { get => _value; set => SetValue(value); }

        public double GetValue() => _value;
        public void SetValue(double value)
        {
            double previous = _value;
            SetValueNoSignal(value);
            if (_value == previous) return;
            Raise(v => ValueChanged?.Invoke(v), _value);
            QueueRedraw();
        }
        public void SetValueNoSignal(double value)
        {
            if (!double.IsFinite(value)) return;
            if (_step > 0) value = Math.Round((value - _min) / _step, MidpointRounding.AwayFromZero) * _step + _min;
            if (Rounded) value = Math.Round(value, MidpointRounding.AwayFromZero);
            if (value > _max) value = _max;
            if (value < _min) value = _min;
            _value = value;
        }

        private protected override bool RaiseSignal(string name, object[] args)
        {
            switch (name)
            {
                case "value_changed": Raise(v => ValueChanged?.Invoke(v), Convert.ToDouble(args[0])); return true;
                default: return base.RaiseSignal(name, args);
            }
        }
    }

    public partial class ProgressBar : Range
    {
        public ProgressBar() { Step = 0.01; }
        public bool ShowPercentage { get; set; } = true;
    }

    public partial class ItemList : Control
    {
        private sealed class Item
        {
            public string Text = "";
            public Texture2D Icon;
            public bool Selectable = true, Selected;
        }

        private readonly List<Item> _items = new List<Item>();

        public delegate void ItemSelectedEventHandler(long index);
        public event ItemSelectedEventHandler ItemSelected;

        public bool AllowReselect { get; set; }
        public int ItemCount => _items.Count;

        private bool Check(int idx)
        {
            if (idx >= 0 && idx < _items.Count) return true;
            GD.PushError($"Index p_idx = {idx} is out of bounds (items.size() = {_items.Count}).");
            return false;
        }

        public int AddItem(string text, Texture2D icon = null, bool selectable = true)
        {
            _items.Add(new Item { Text = text ?? "", Icon = icon, Selectable = selectable });
            QueueRedraw();
            return _items.Count - 1;
        }
        public void Clear() => _items.Clear();
        public string GetItemText(int idx) => Check(idx) ? _items[idx].Text : "";
        public Texture2D GetItemIcon(int idx) => Check(idx) ? _items[idx].Icon : null;
        public bool IsItemSelectable(int idx) => Check(idx) && _items[idx].Selectable;

        public void Select(int idx, bool single = true)
        {
            if (!Check(idx)) return;
            Item item = _items[idx];
            if (!item.Selectable) return;
            if (single) foreach (Item other in _items) other.Selected = other == item;
            else item.Selected = true;
            QueueRedraw();
        }
        public bool IsSelected(int idx) => Check(idx) && _items[idx].Selected;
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
