// Stand-in for the Godot 4 engine's C# API (GodotSharp): objects, names and paths, the node tree,
// the SceneTree with its frame step, deferred calls and queued frees, and key input delivery.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace Godot
{
    public enum Error { Ok, Unavailable }

    public class GodotObject : IDisposable
    {
        public const long NotificationPredelete = 1;
        private bool _freed;

        public static bool IsInstanceValid(GodotObject instance) => instance != null && !instance._freed;

        public virtual void _Notification(int what) { }

        public void Free()
        {
            if (_freed) return;
            // A Resource is a RefCounted in Godot: it goes with its last reference, never by Free.
            if (this is Resource) { GD.PushError("Can't free a RefCounted object."); return; }
            Engine.Guard(() => _Notification((int)NotificationPredelete));
            OnFree();
            _freed = true;
        }

        private protected virtual void OnFree() { }

        // Lets go of this C# wrapper's reference: the object is no longer valid through it (the engine
        // releases a RefCounted, such as a Resource, with its last reference).
        public void Dispose() => _freed = true;

        public Error EmitSignal(StringName signal, params object[] args) =>
            RaiseSignal(signal, args) ? Error.Ok : Error.Unavailable;

        // Raises the C# event behind a Godot signal (snake_case name); false when the class has no such signal.
        private protected virtual bool RaiseSignal(string name, object[] args) => false;

        internal static void Raise(Action handler) { if (handler != null) Engine.Guard(handler); }
        internal static void Raise<T>(Action<T> handler, T arg) { if (handler != null) Engine.Guard(() => handler(arg)); }
    }

    public sealed class StringName
    {
        private readonly string _value;
        public StringName(string name) { _value = name; }
        public static implicit operator StringName(string from) => new StringName(from);
        public static implicit operator string(StringName from) => from?._value;
        public override string ToString() => _value;
    }

    public sealed class NodePath
    {
        private readonly string _path;
        public NodePath(string path) { _path = path; }
        public static implicit operator NodePath(string from) => new NodePath(from);
        public override string ToString() => _path;
    }

    public readonly struct Callable
    {
        private readonly Action _action;
        private Callable(Action action) { _action = action; }
        public static Callable From(Action action) => new Callable(action);
        public void CallDeferred() => MessageQueue.Push(_action);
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

    internal static class Engine
    {
        // As Godot does, an exception thrown by script code (a virtual, a signal handler, a deferred
        // call) is printed and the engine goes on.
        internal static void Guard(Action call)
        {
            try { call(); }
            catch (Exception e) { GD.PushError(e.ToString()); }
        }
    }

    public partial class Node : GodotObject
    {
        public enum InternalMode { Disabled }

        public const long NotificationEnterTree = 10;
        public const long NotificationExitTree = 11;
        public const long NotificationReady = 13;
        public const long NotificationPhysicsProcess = 16;
        public const long NotificationProcess = 17;

        private static int _nameCounter = 1;
        private string _name = "";
        private Node _parent;
        private readonly List<Node> _children = new List<Node>();
        private SceneTree _tree;
        private bool _readyFirst = true, _readyNotified;
        private bool _processing, _physicsProcessing;

        public event Action Ready;

        public virtual void _ExitTree() { }
        public virtual void _Ready() { }
        public virtual void _Process(double delta) { }
        public virtual void _PhysicsProcess(double delta) { }
        public virtual void _Input(InputEvent @event) { }
        public virtual void _UnhandledInput(InputEvent @event) { }
        public virtual void _UnhandledKeyInput(InputEvent @event) { }

        public StringName Name { get => _name; set => _name = value; }

        // The name of the stand-in class that a node's class derives from, as "@Label@7" shows it.
        internal static string NativeClassName(object o)
        {
            Type t = o.GetType();
            while (t.Assembly != typeof(Node).Assembly) t = t.BaseType;
            return t.Name;
        }

        // The game adds no internal children and no readable names: a name the code sets stays, an unnamed
        // node gets a unique "@Type@N", and GetChildren's `includeInternal` changes nothing.
        public void AddChild(Node node, bool forceReadableName = false, InternalMode @internal = InternalMode.Disabled)
        {
            if (node._name.Length == 0) node._name = "@" + NativeClassName(node) + "@" + ++_nameCounter;
            _children.Add(node);
            node._parent = this;
            if (_tree != null)
            {
                node.PropagateEnterTree(_tree);
                if (_readyNotified) node.PropagateReady();
            }
        }

        public void RemoveChild(Node node)
        {
            if (node._tree != null) node.PropagateExitTree();
            _children.Remove(node);
            node._parent = null;
        }

        public Collections.Array<Node> GetChildren(bool includeInternal = false) => new Collections.Array<Node>(_children);
        public int GetChildCount() => _children.Count;
        public T GetChild<T>(int idx) where T : class => (T)(object)GetChild(idx);
        public Node GetChild(int idx) => _children[idx < 0 ? idx + _children.Count : idx];
        public Node GetParent() => _parent;
        public SceneTree GetTree() => _tree;
        public bool IsInsideTree() => _tree != null;
        public bool IsNodeReady() => !_readyFirst;

        // A path of child names from this node ("Center/A"); null when a name is missing.
        public Node GetNodeOrNull(NodePath path)
        {
            // '..', absolute paths and %unique names give null in this stub, where Godot resolves
            // them.
            Node current = this;
            foreach (string part in path.ToString().Split('/'))
                current = current?._children.Find(c => c._name == part);
            return current;
        }

        public bool IsProcessing() => _processing;
        public bool IsPhysicsProcessing() => _physicsProcessing;

        public void QueueFree() => (_tree ?? SceneTree.Current)?.QueueDelete(this);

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
            Engine.Guard(() => _Notification((int)NotificationEnterTree));
            foreach (Node child in _children.ToArray())
                if (child._parent == this && child._tree == null && IsInstanceValid(child)) child.PropagateEnterTree(tree);
        }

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
            Engine.Guard(() => _Notification((int)NotificationExitTree));
            _readyNotified = false;
            _tree = null;
        }

        // Nodes of this subtree in tree order (pre-order).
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
                default: return base.RaiseSignal(name, args);
            }
        }

        /// <summary>
        /// Godot shows the instance ID after '#'; this stub shows a hash code.
        /// </summary>
        public override string ToString() => $"{_name}:<{NativeClassName(this)}#{GetHashCode()}>";
    }

    public partial class SceneTree : GodotObject
    {
        internal static SceneTree Current { get; private set; }
        private readonly List<Node> _deleteQueue = new List<Node>();

        public Window Root { get; }

        // Stand-in-only hook: the player's main loop ends after the frame in which the game called Quit.
        public bool QuitRequested { get; private set; }

        /// <summary>
        /// exitCode is ignored, unlike Godot, which ends the process with it.
        /// </summary>
        public void Quit(int exitCode = 0) => QuitRequested = true;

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
            // Each call runs exactly one physics step with the same delta as idle. Godot may run
            // none or several a frame, each with its fixed physics delta.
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

        private protected override void OnFree()
        {
            FlushDeleteQueue();
            Root.PropagateExitTree();
            Root.Free();
            if (Current != this) return;
            Current = null;
            MessageQueue.Clear(); // the engine ends with its tree: pending deferred calls go with it

        }
    }

    public partial class Viewport : Node
    {
        public void PushInput(InputEvent @event)
        {
            // Only _Input, _UnhandledKeyInput and _UnhandledInput run, and every node gets each
            // pass. Godot also sends GUI and shortcut input and stops once the event is marked
            // handled.
            SceneTree tree = GetTree();
            Deliver(tree, @event, (n, e) => n._Input(e));
            if (@event is InputEventKey) Deliver(tree, @event, (n, e) => n._UnhandledKeyInput(e));
            Deliver(tree, @event, (n, e) => n._UnhandledInput(e));
        }

        // From the last node in tree order to the first, until the game frees the tree.
        private void Deliver(SceneTree tree, InputEvent @event, Action<Node, InputEvent> call)
        {
            var nodes = new List<Node>();
            Collect(nodes);
            for (int i = nodes.Count - 1; i >= 0; i--)
            {
                if (!IsInstanceValid(tree) || !InTree(tree)) return;
                Node n = nodes[i];
                if (n.InTree(tree) && n.IsNodeReady()) Engine.Guard(() => call(n, @event));
            }
        }
    }

    public partial class Window : Viewport
    {
        public bool Visible { get; set; } = true;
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

    // The editor's icon of a class; nothing here shows it.
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class IconAttribute : Attribute
    {
        public IconAttribute(string path) { }
    }
}

namespace Godot.Collections
{
    public sealed class Array<T> : IEnumerable<T>
    {
        private readonly List<T> _items;
        public Array(IEnumerable<T> items) { _items = new List<T>(items); }
        public IEnumerator<T> GetEnumerator() => _items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => _items.GetEnumerator();
    }
}

namespace GodotPlugins.Game
{
    // Godot generates this entry class for the game's assembly; the project only names its namespace.
    public static class Main { }
}
