// Stand-in for the Godot 4 engine's C# API (GodotSharp): objects, names and paths, the node tree,
// the SceneTree with its frame step, deferred calls and queued frees, viewports and input delivery.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace Godot
{
    public enum Error { Ok = 0, Failed = 1, Unavailable = 2 }

    public class GodotObject : IDisposable
    {
        public const long NotificationPredelete = 1;
        private bool _freed;

        public static bool IsInstanceValid(GodotObject instance) => instance != null && !instance._freed;

        public virtual void _Notification(int what) { }

        public void Free()
        {
            if (_freed) return;
            if (this is RefCounted) { GD.PushError("Can't free a RefCounted object."); return; }
            Engine.Guard(() => _Notification((int)NotificationPredelete));
            OnFree();
            _freed = true;
        }

        private protected virtual void OnFree() { }

        public void Dispose() { GC.SuppressFinalize(this); }

        public Error EmitSignal(StringName signal, params object[] args)
        {
            if (_freed || !RaiseSignal(signal.ToString(), args ?? System.Array.Empty<object>()))
            {
                GD.PushError($"Can't emit non-existing signal \"{signal}\".");
                return Error.Unavailable;
            }
            return Error.Ok;
        }

        // Raises the C# event behind a Godot signal (snake_case name); false when the class has no such signal.
        private protected virtual bool RaiseSignal(string name, object[] args) => false;

        internal static void Raise(Action handler) { if (handler != null) Engine.Guard(handler); }
        internal static void Raise<T>(Action<T> handler, T arg) { if (handler != null) Engine.Guard(() => handler(arg)); }
    }

    public class RefCounted : GodotObject { }

    public sealed class StringName : IEquatable<StringName>
    {
        private readonly string _value;
        public StringName() : this("") { }
        public StringName(string name) { _value = name ?? ""; }
        public bool IsEmpty => _value.Length == 0;
        public static implicit operator StringName(string from) => from == null ? null : new StringName(from);
        public static implicit operator string(StringName from) => from?._value;
        public static bool operator ==(StringName a, StringName b) => a?._value == b?._value;
        public static bool operator !=(StringName a, StringName b) => !(a == b);
        public static bool operator ==(StringName a, string b) => a?._value == b;
        public static bool operator !=(StringName a, string b) => !(a == b);
        public static bool operator ==(string a, StringName b) => a == b?._value;
        public static bool operator !=(string a, StringName b) => !(a == b);
        public bool Equals(StringName other) => other is not null && other._value == _value;
        public override bool Equals(object obj) => obj is StringName s ? Equals(s) : obj is string str && str == _value;
        public override int GetHashCode() => _value.GetHashCode();
        public override string ToString() => _value;
    }

    public sealed class NodePath : IEquatable<NodePath>
    {
        private readonly string _path;
        public NodePath() : this("") { }
        public NodePath(string path) { _path = path ?? ""; }
        public bool IsEmpty => _path.Length == 0;
        public bool IsAbsolute() => _path.StartsWith("/");
        public static implicit operator NodePath(string from) => from == null ? null : new NodePath(from);
        public static implicit operator string(NodePath from) => from?._path;
        public bool Equals(NodePath other) => other is not null && other._path == _path;
        public override bool Equals(object obj) => obj is NodePath p && Equals(p);
        public override int GetHashCode() => _path.GetHashCode();
        public override string ToString() => _path;
    }

    public readonly struct Callable
    {
        private readonly Action _action;
        private Callable(Action action) { _action = action; }
        public static Callable From(Action action) => new Callable(action);
        public Delegate Delegate => _action;
        public void Call() => _action?.Invoke();
        public void CallDeferred()
        {
            if (_action != null) MessageQueue.Push(_action);
        }
    }

    // Godot's global message queue of deferred calls, flushed by the SceneTree during each frame.
    internal static class MessageQueue
    {
        private static readonly Queue<Action> Calls = new Queue<Action>();
        internal static void Push(Action call) { lock (Calls) Calls.Enqueue(call); }
        internal static void Flush()
        {
            while (true)
            {
                Action call;
                lock (Calls) { if (Calls.Count == 0) return; call = Calls.Dequeue(); }
                Engine.Guard(call);
            }
        }
        internal static void Clear() { lock (Calls) Calls.Clear(); }
    }

    public static class Engine
    {
        public static MainLoop GetMainLoop() => SceneTree.Current;

        // Stand-in-only hook: Godot prints an exception thrown by script code (a virtual, a signal
        // handler, a deferred call) and goes on; set this to rethrow it instead (e.g. in tests).
        public static bool RethrowScriptExceptions { get; set; }

        internal static void Guard(Action call)
        {
            if (RethrowScriptExceptions) { call(); return; }
            try { call(); }
            catch (Exception e) { GD.PushError(e.ToString()); }
        }
    }

    public partial class Node : GodotObject
    {
        public enum InternalMode { Disabled, Front, Back }

        public const long NotificationEnterTree = 10;
        public const long NotificationExitTree = 11;
        public const long NotificationReady = 13;
        public const long NotificationPhysicsProcess = 16;
        public const long NotificationProcess = 17;

        private static int _nameCounter = 1;
        private StringName _name = "";
        private Node _parent;
        private readonly List<Node> _children = new List<Node>();
        private int _frontCount, _backCount;
        private InternalMode _internalMode;
        private SceneTree _tree;
        private bool _readyFirst = true, _readyNotified, _queuedForDeletion;
        private bool _processing, _physicsProcessing;

        public event Action Ready;
        public event Action TreeEntered;
        public event Action TreeExiting;
        public event Action TreeExited;

        public virtual void _EnterTree() { }
        public virtual void _ExitTree() { }
        public virtual void _Ready() { }
        public virtual void _Process(double delta) { }
        public virtual void _PhysicsProcess(double delta) { }
        public virtual void _Input(InputEvent @event) { }
        public virtual void _UnhandledInput(InputEvent @event) { }
        public virtual void _UnhandledKeyInput(InputEvent @event) { }

        public StringName Name
        {
            get => _name;
            set
            {
                string name = value ?? "";
                foreach (char c in ".:@/\"%") name = name.Replace(c, '_');
                if (name.Length == 0) { GD.PushError("Can't set node name to an empty string."); return; }
                _name = name;
                if (_parent != null) _name = _parent.ValidChildName(this, name, true);
            }
        }

        private string ValidChildName(Node child, string name, bool readable)
        {
            bool Taken(string n) => _children.Exists(c => c != child && c._name == n);
            if (!readable)
            {
                if (name.Length > 0 && !Taken(name)) return name;
                return "@" + (name.Length > 0 ? name : NativeClassName(child)) + "@" + ++_nameCounter;
            }
            if (name.Length == 0) name = NativeClassName(child);
            if (!Taken(name)) return name;
            int digits = name.Length;
            while (digits > 0 && char.IsDigit(name[digits - 1])) digits--;
            string stem = name.Substring(0, digits);
            long n = digits < name.Length ? long.Parse(name.Substring(digits)) : 1;
            do n++; while (Taken(stem + n));
            return stem + n;
        }

        internal static string NativeClassName(object o)
        {
            Type t = o.GetType();
            while (t.Assembly != typeof(Node).Assembly) t = t.BaseType;
            return t.Name;
        }

        public void AddChild(Node node, bool forceReadableName = false, InternalMode @internal = InternalMode.Disabled)
        {
            if (node == null) { GD.PushError("Parameter \"node\" is null."); return; }
            if (!IsInstanceValid(node) || !IsInstanceValid(this)) { GD.PushError("Can't add a freed node."); return; }
            if (node == this) { GD.PushError($"Can't add child '{node.Name}' to itself."); return; }
            if (node._parent != null)
            {
                GD.PushError($"Can't add child '{node.Name}' to '{Name}', already has a parent '{node._parent.Name}'.");
                return;
            }
            for (Node p = _parent; p != null; p = p._parent)
                if (p == node)
                {
                    GD.PushError($"Can't add child '{node.Name}' to '{Name}' as it would result in a cyclic dependency since '{node.Name}' is already a parent of '{Name}'.");
                    return;
                }
            node._name = ValidChildName(node, node._name, forceReadableName);
            node._internalMode = @internal;
            switch (@internal)
            {
                case InternalMode.Front: _children.Insert(_frontCount++, node); break;
                case InternalMode.Back: _children.Add(node); _backCount++; break;
                default: _children.Insert(_children.Count - _backCount, node); break;
            }
            node._parent = this;
            if (_tree != null)
            {
                node.PropagateEnterTree(_tree);
                if (_readyNotified) node.PropagateReady();
            }
        }

        public void RemoveChild(Node node)
        {
            if (node == null || node._parent != this)
            {
                GD.PushError($"Cannot remove child node '{node?.Name}' as it is not a child of this node.");
                return;
            }
            bool wasInside = node._tree != null;
            if (wasInside) node.PropagateExitTree();
            _children.Remove(node);
            if (node._internalMode == InternalMode.Front) _frontCount--;
            else if (node._internalMode == InternalMode.Back) _backCount--;
            node._parent = null;
            node._internalMode = InternalMode.Disabled;
            if (wasInside) node.PropagateAfterExitTree();
        }

        private List<Node> Visible(bool includeInternal) =>
            includeInternal ? _children : _children.GetRange(_frontCount, _children.Count - _frontCount - _backCount);

        public Collections.Array<Node> GetChildren(bool includeInternal = false) => new Collections.Array<Node>(Visible(includeInternal));
        public int GetChildCount(bool includeInternal = false) => includeInternal ? _children.Count : _children.Count - _frontCount - _backCount;
        public T GetChild<T>(int idx, bool includeInternal = false) where T : class => (T)(object)GetChild(idx, includeInternal);
        public Node GetChild(int idx, bool includeInternal = false)
        {
            var list = Visible(includeInternal);
            if (idx < 0) idx += list.Count;
            if (idx < 0 || idx >= list.Count) { GD.PushError($"Index p_index = {idx} is out of bounds (child count = {list.Count})."); return null; }
            return list[idx];
        }
        public Node GetParent() => _parent;
        public SceneTree GetTree()
        {
            if (_tree == null) GD.PushError("Parameter \"data.tree\" is null.");
            return _tree;
        }
        public bool IsInsideTree() => _tree != null;
        public bool IsNodeReady() => !_readyFirst;
        public bool IsQueuedForDeletion() => _queuedForDeletion;
        public Viewport GetViewport()
        {
            if (_tree == null) return null;
            for (Node n = this; n != null; n = n._parent) if (n is Viewport v) return v;
            return null;
        }

        public NodePath GetPath()
        {
            if (_tree == null) { GD.PushError("Cannot get path of node as it is not in a scene tree."); return new NodePath(""); }
            string path = "";
            for (Node n = this; n != null; n = n._parent) path = "/" + n._name + path;
            return path;
        }

        public Node GetNodeOrNull(NodePath path)
        {
            string p = path?.ToString() ?? "";
            if (p.Length == 0) return null;
            Node current = this;
            if (p.StartsWith("/"))
            {
                if (_tree == null) { GD.PushError("Can't use get_node() with absolute paths from outside the active scene tree."); return null; }
                current = null;
            }
            foreach (string part in p.Split('/'))
            {
                if (part.Length == 0) continue;
                if (current == null) { current = _tree.Root._name == part ? _tree.Root : null; if (current == null) return null; continue; }
                if (part == ".") continue;
                current = part == ".." ? current._parent : current._children.Find(c => c._name == part);
                if (current == null) return null;
            }
            return current;
        }
        public T GetNodeOrNull<T>(NodePath path) where T : class => GetNodeOrNull(path) as T;

        public void SetProcess(bool enable) => _processing = enable;
        public bool IsProcessing() => _processing;
        public void SetPhysicsProcess(bool enable) => _physicsProcessing = enable;
        public bool IsPhysicsProcessing() => _physicsProcessing;

        public void QueueFree()
        {
            if (!IsInstanceValid(this) || _queuedForDeletion) return;
            SceneTree tree = _tree ?? SceneTree.Current;
            if (tree == null) { GD.PushError("Can't queue free a node when no SceneTree is available."); return; }
            _queuedForDeletion = true;
            tree.QueueDelete(this);
        }

        private protected override void OnFree()
        {
            _parent?.RemoveChild(this);
            while (_children.Count > 0)
            {
                Node last = _children[_children.Count - 1];
                if (IsInstanceValid(last)) last.Free(); else RemoveChild(last);
            }
        }

        internal void PropagateEnterTree(SceneTree tree)
        {
            _tree = tree;
            OnEnterTree();
            Engine.Guard(() => _Notification((int)NotificationEnterTree));
            Engine.Guard(_EnterTree);
            Raise(TreeEntered);
            foreach (Node child in _children.ToArray())
                if (child._parent == this && child._tree == null && IsInstanceValid(child)) child.PropagateEnterTree(tree);
        }

        private protected virtual void OnEnterTree() { }

        internal void PropagateReady()
        {
            _readyNotified = true;
            foreach (Node child in _children.ToArray())
                if (child._parent == this && child._tree != null) child.PropagateReady();
            if (!_readyFirst || _tree == null || !IsInstanceValid(this)) return;
            _readyFirst = false;
            if (Overrides(nameof(_Process), typeof(double))) _processing = true;
            if (Overrides(nameof(_PhysicsProcess), typeof(double))) _physicsProcessing = true;
            Engine.Guard(_Ready);
            Engine.Guard(() => _Notification((int)NotificationReady));
            Raise(Ready);
        }

        private bool Overrides(string method, Type arg) =>
            GetType().GetMethod(method, BindingFlags.Public | BindingFlags.Instance, new[] { arg })?.DeclaringType != typeof(Node);

        internal void PropagateExitTree()
        {
            for (int i = _children.Count - 1; i >= 0; i--)
                if (i < _children.Count && _children[i]._tree != null) _children[i].PropagateExitTree();
            Engine.Guard(_ExitTree);
            Raise(TreeExiting);
            Engine.Guard(() => _Notification((int)NotificationExitTree));
            _readyNotified = false;
            _tree = null;
        }

        internal void PropagateAfterExitTree()
        {
            for (int i = _children.Count - 1; i >= 0; i--)
                if (i < _children.Count) _children[i].PropagateAfterExitTree();
            Raise(TreeExited);
        }

        // Nodes of this subtree in tree order (pre-order), internal children included.
        internal void Collect(List<Node> into)
        {
            into.Add(this);
            foreach (Node child in _children) child.Collect(into);
        }

        internal bool InTree(SceneTree tree) => IsInstanceValid(this) && _tree == tree;

        private protected override bool RaiseSignal(string name, object[] args)
        {
            switch (name)
            {
                case "ready": Raise(Ready); return true;
                case "tree_entered": Raise(TreeEntered); return true;
                case "tree_exiting": Raise(TreeExiting); return true;
                case "tree_exited": Raise(TreeExited); return true;
                default: return base.RaiseSignal(name, args);
            }
        }

        public override string ToString() => $"{_name}:<{NativeClassName(this)}#{GetHashCode()}>";
    }

    public partial class MainLoop : GodotObject { }

    public partial class SceneTree : MainLoop
    {
        internal static SceneTree Current { get; private set; }
        private readonly List<Node> _deleteQueue = new List<Node>();

        public Window Root { get; }

        public SceneTree()
        {
            Current = this;
            Root = new Window { Name = "root" };
            Root.PropagateEnterTree(this);
            Root.PropagateReady();
        }

        internal void QueueDelete(Node node) => _deleteQueue.Add(node);

        private void FlushDeleteQueue()
        {
            for (int i = 0; i < _deleteQueue.Count; i++)
                if (IsInstanceValid(_deleteQueue[i])) _deleteQueue[i].Free();
            _deleteQueue.Clear();
        }

        // Stand-in-only frame hook (the engine's main loop does this): one frame of `delta` seconds.
        // Physics: _PhysicsProcess in tree order, then deferred calls and queued frees;
        // idle: _Process in tree order, then deferred calls and queued frees (as Godot orders them).
        public void Step(double delta)
        {
            if (!IsInstanceValid(this)) return;
            ProcessNodes(true, delta);
            if (!EndOfStep(false)) return;
            ProcessNodes(false, delta);
            EndOfStep(true);
        }

        private bool EndOfStep(bool last)
        {
            MessageQueue.Flush();
            if (!IsInstanceValid(this)) return false;
            FlushDeleteQueue();
            if (!last) MessageQueue.Flush();
            return IsInstanceValid(this);
        }

        private void ProcessNodes(bool physics, double delta)
        {
            var nodes = new List<Node>();
            Root.Collect(nodes);
            foreach (Node n in nodes)
            {
                if (!IsInstanceValid(this)) return;
                if (!n.InTree(this) || !(physics ? n.IsPhysicsProcessing() : n.IsProcessing())) continue;
                if (physics)
                {
                    Engine.Guard(() => n._PhysicsProcess(delta));
                    Engine.Guard(() => n._Notification((int)Node.NotificationPhysicsProcess));
                }
                else
                {
                    Engine.Guard(() => n._Process(delta));
                    Engine.Guard(() => n._Notification((int)Node.NotificationProcess));
                }
            }
        }

        // Nodes inside `under` (a viewport) in tree order, as snapshot for input delivery.
        internal List<Node> Snapshot(Node under)
        {
            var nodes = new List<Node>();
            under.Collect(nodes);
            return nodes;
        }

        private protected override void OnFree()
        {
            FlushDeleteQueue();
            Root.PropagateExitTree();
            Root.PropagateAfterExitTree();
            Root.Free();
            if (Current != this) return;
            Current = null;
            MessageQueue.Clear(); // the engine ends with its tree: pending deferred calls go with it

        }
    }

    public partial class Viewport : Node
    {
        private bool _inputHandled;

        public void SetInputAsHandled() => _inputHandled = true;
        public bool IsInputHandled() => _inputHandled;

        public void PushInput(InputEvent @event, bool inLocalCoords = false)
        {
            if (@event == null) { GD.PushError("Parameter \"event\" is null."); return; }
            SceneTree tree = GetTree();
            if (tree == null) return;
            _inputHandled = false;
            Deliver(tree, @event, (n, e) => n._Input(e));
            if (@event is InputEventKey) Deliver(tree, @event, (n, e) => n._UnhandledKeyInput(e));
            Deliver(tree, @event, (n, e) => n._UnhandledInput(e));
        }

        private void Deliver(SceneTree tree, InputEvent @event, Action<Node, InputEvent> call)
        {
            List<Node> nodes = tree.Snapshot(this);
            for (int i = nodes.Count - 1; i >= 0; i--)
            {
                if (_inputHandled || !IsInstanceValid(tree) || !InTree(tree)) return;
                Node n = nodes[i];
                if (n.InTree(tree) && n.IsNodeReady()) Engine.Guard(() => call(n, @event));
            }
        }
    }

    public partial class Window : Viewport
    {
        private bool _visible = true;

        public event Action VisibilityChanged;

        public bool Visible
        {
            get => _visible;
            set { if (_visible == value) return; _visible = value; Raise(VisibilityChanged); }
        }
        public void Show() => Visible = true;
        public void Hide() => Visible = false;
        public void PopupCentered(Vector2I minsize = default) => Visible = true;

        private protected override bool RaiseSignal(string name, object[] args)
        {
            switch (name)
            {
                case "visibility_changed": Raise(VisibilityChanged); return true;
                default: return base.RaiseSignal(name, args);
            }
        }
    }

    public partial class AcceptDialog : Window
    {
        public AcceptDialog() { Visible = false; }

        public event Action Confirmed;
        public event Action Canceled;

        public string DialogText { get; set; } = "";

        private protected override bool RaiseSignal(string name, object[] args)
        {
            switch (name)
            {
                case "confirmed": Raise(Confirmed); return true;
                case "canceled": Raise(Canceled); return true;
                default: return base.RaiseSignal(name, args);
            }
        }
    }

    public partial class ConfirmationDialog : AcceptDialog { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class GlobalClassAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class IconAttribute : Attribute
    {
        public string Path { get; }
        public IconAttribute(string path) { Path = path; }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class ExportAttribute : Attribute { }
}

namespace Godot.Collections
{
    public sealed class Array<T> : IList<T>, IReadOnlyList<T>
    {
        private readonly List<T> _items;
        public Array() { _items = new List<T>(); }
        public Array(IEnumerable<T> items) { _items = new List<T>(items); }
        public T this[int index] { get => _items[index]; set => _items[index] = value; }
        public int Count => _items.Count;
        public bool IsReadOnly => false;
        public void Add(T item) => _items.Add(item);
        public void Clear() => _items.Clear();
        public bool Contains(T item) => _items.Contains(item);
        public void CopyTo(T[] array, int arrayIndex) => _items.CopyTo(array, arrayIndex);
        public int IndexOf(T item) => _items.IndexOf(item);
        public void Insert(int index, T item) => _items.Insert(index, item);
        public bool Remove(T item) => _items.Remove(item);
        public void RemoveAt(int index) => _items.RemoveAt(index);
        public IEnumerator<T> GetEnumerator() => _items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => _items.GetEnumerator();
    }
}

namespace GodotPlugins.Game
{
    // Godot generates this entry class for the game's assembly; the project only names its namespace.
    public static class Main { }
}
