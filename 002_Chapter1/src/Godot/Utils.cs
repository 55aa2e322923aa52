/*
 * Static helpers for a Godot project written partly in F#: vector and rectangle conversions, grid
 * and unit-square point lists, Control anchoring, disposal hooks, typed node lookup, printf-style
 * logging, and node subclasses that forward engine callbacks to F# functions. The functions share
 * no state, and none needs another to be called first. F# options are passed as FSharpOption,
 * where None arrives as null. Inner classes named GD, Callable and Exception hide the outer names
 * inside their scope, so code there writes Godot.GD or Godot.Callable to reach the engine types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Godot;
using Microsoft.FSharp.Core;
using System.Reactive.Disposables;

namespace Godot;

public static class Utils {
    public static Vector2I XOnly(Vector2I a) => new Vector2I(a.X, 0);
    public static Vector2I YOnly(Vector2I a) => new Vector2I(0, a.Y);
    public static Vector2I Swapped(Vector2I a) => new Vector2I(a.Y, a.X);
    public static Vector2 ToVector2(Vector2I a) => new Vector2(a.X, a.Y);
    /// <summary>
    /// Yields every lattice point from (0,0) to a inclusive, row by row; for a = (2,1) that is 3 ×
    /// 2 = 6 points, one more per axis than Cells gives.
    /// </summary>
    public static IEnumerable<Vector2I> Vertices(Vector2I a) {
        for (int y = 0; y <= a.Y; y++)
        for (int x = 0; x <= a.X; x++) yield return new Vector2I(x, y);
    }
    /// <summary>
    /// Yields the top-left corner of each cell in an a.X by a.Y grid, row by row; a = (2,1) gives
    /// (0,0) and (1,0), and a zero or negative axis gives nothing.
    /// </summary>
    public static IEnumerable<Vector2I> Cells(Vector2I a) {
        for (int y = 0; y < a.Y; y++)
        for (int x = 0; x < a.X; x++) yield return new Vector2I(x, y);
    }
    /// <summary>
    /// Builds the corners (0,0), (1,0), (1,1), (0,1); Godot's Down is +Y, so this runs clockwise on
    /// screen. When looped is true the start is appended again, giving 5 points that close the
    /// outline.
    /// </summary>
    public static Vector2I[] UnitSquareI(bool looped) {
        var start = Vector2I.Zero;
        var right = Vector2I.Right;
        var down = Vector2I.Down;
        var storage = new Microsoft.FSharp.Core.CompilerServices.ArrayCollector<Vector2I>();
        storage.Add(start);
        storage.Add(start + right);
        storage.Add(start + right + down);
        storage.Add(start + down);
        if (looped) storage.Add(start);
        return storage.Close();
    }
    public static Vector2 XOnly(Vector2 a) => new Vector2(a.X, 0);
    public static Vector2 YOnly(Vector2 a) => new Vector2(0, a.Y);
    public static Vector2 Swapped(Vector2 a) => new Vector2(a.Y, a.X);
    /// <summary>
    /// Ceiling per axis before the cast, so (1.2, -0.5) becomes (2, 0).
    /// </summary>
    public static Vector2I CeilToInt(Vector2 a) => new Vector2I((int)Math.Ceiling(a.X), (int)Math.Ceiling(a.Y));
    /// <summary>
    /// The int cast truncates toward zero, so (1.7, -1.7) becomes (1, -1), unlike CeilToInt.
    /// </summary>
    public static Vector2I ToVector2I(Vector2 a) => new Vector2I((int)a.X, (int)a.Y);
    public static Vector2[] UnitSquare(bool looped) {
        var start = Vector2.Zero;
        var right = Vector2.Right;
        var down = Vector2.Down;
        var storage = new Microsoft.FSharp.Core.CompilerServices.ArrayCollector<Vector2>();
        storage.Add(start);
        storage.Add(start + right);
        storage.Add(start + right + down);
        storage.Add(start + down);
        if (looped) storage.Add(start);
        return storage.Close();
    }
    public static Rect2 ToRect2(Rect2I a) => new Rect2(a.Position, a.Size);
    /// <summary>
    /// Multiplies position and size per axis, so a rect at (1,2) sized (3,4) scaled by (2,2) sits
    /// at (2,4) sized (6,8).
    /// </summary>
    public static Rect2I Scaled(Rect2I @this, Vector2I factor) => new Rect2I(@this.Position * factor, @this.Size * factor);
    public static Rect2I Shifted(Rect2I @this, Vector2I shift) => new Rect2I(@this.Position + shift, @this.Size);
    /// <summary>
    /// Rounds position and size up on their own, not the end point: position 0.5 with size 0.6 ends
    /// at 1.1, but the result is position 1, size 1, ending at 2.
    /// </summary>
    public static Rect2I CeilToRect2I(Rect2 a) => new Rect2I(CeilToInt(a.Position), CeilToInt(a.Size));
    /// <summary>
    /// Pairs each present option with its corner, keeping the order top-left, top-right,
    /// bottom-right, bottom-left and skipping the None arguments.
    /// </summary>
    public static IEnumerable<Tuple<T, Corner>> ChooseCorners<T>(FSharpOption<T> topLeft, FSharpOption<T> topRight, FSharpOption<T> bottomRight, FSharpOption<T> bottomLeft) {
        var candidates = new[] {
            Tuple.Create(topLeft, Corner.TopLeft),
            Tuple.Create(topRight, Corner.TopRight),
            Tuple.Create(bottomRight, Corner.BottomRight),
            Tuple.Create(bottomLeft, Corner.BottomLeft)
        };
        return candidates
            .Where(t => t.Item1 != null)
            .Select(t => Tuple.Create(t.Item1.Value, t.Item2));
    }
    /// <summary>
    /// Anchors the control to the unit cell at slide in parent-relative anchor units; slide (2,1)
    /// gives left 2, right 3, top 1, bottom 2. Growing both ways keeps the control centred if its
    /// minimum size exceeds that box.
    /// </summary>
    public static void AnchorToSlide(this Control @this, Vector2I slide) {
        var point = new Vector2(slide.X, slide.Y);
        var neighbor = point + Vector2.One;
        @this.AnchorTop = point.Y;
        @this.AnchorBottom = neighbor.Y;
        @this.AnchorLeft = point.X;
        @this.AnchorRight = neighbor.X;
        @this.GrowHorizontal = Control.GrowDirection.Both;
        @this.GrowVertical = Control.GrowDirection.Both;
    }
    /// <summary>
    /// Collapses all four anchors onto one point, so the control's size comes only from its
    /// offsets.
    /// </summary>
    public static void AnchorToPoint(this Control @this, Vector2 point) {
        @this.AnchorTop = point.Y;
        @this.AnchorBottom = point.Y;
        @this.AnchorLeft = point.X;
        @this.AnchorRight = point.X;
    }
    /// <summary>
    /// Rect2.End is position plus size, so a rect at (0,0) sized (1,1) spans the whole parent.
    /// </summary>
    public static void AnchorToRect(this Control @this, Rect2 point) {
        @this.AnchorTop = point.Position.Y;
        @this.AnchorBottom = point.End.Y;
        @this.AnchorLeft = point.Position.X;
        @this.AnchorRight = point.End.X;
    }
    /// <summary>
    /// Only sets the Expand flag on a nonzero axis and never clears it, so a zero axis leaves any
    /// earlier flag unchanged.
    /// </summary>
    public static void SetExpand(Control @this, Vector2 axes) {
        if (axes.X != 0) @this.SizeFlagsHorizontal |= Control.SizeFlags.Expand;
        if (axes.Y != 0) @this.SizeFlagsVertical |= Control.SizeFlags.Expand;
    }
    /// <summary>
    /// Registers the resource with the composite; disposing the composite calls Dispose on it. The
    /// F# callback returns null, which stands for unit.
    /// </summary>
    public static void DisposeWith(this Resource @this, CompositeDisposable value) {
        value.Add(global::AutoUtils.IDisposable.create(FSharpFunc<Unit, Unit>.FromConverter(_ => {
            @this.Dispose();
            return null;
        })));
    }
    /// <summary>
    /// Nodes are not disposed directly but queued with QueueFree, which Godot carries out at the
    /// end of the current frame.
    /// </summary>
    public static void DisposeWith(this Node @this, CompositeDisposable value) {
        value.Add(global::AutoUtils.IDisposable.create(FSharpFunc<Unit, Unit>.FromConverter(_ => {
            @this.QueueFree();
            return null;
        })));
    }
    /// <summary>
    /// Any exception from Dispose is caught and written to Godot's error output using F#'s %A
    /// formatting, so a failing disposable does not stop the caller.
    /// </summary>
    public static void DisposeSafely(System.IDisposable a) {
        try {
            a.Dispose();
        } catch (Exception e) {
            Godot.GD.PrintErr(PrintfModule.PrintFormatToStringThen(new PrintfFormat<FSharpFunc<Exception, string>, Unit, string, string, Exception>("%A")).Invoke(e));
        }
    }
    public class ControlExts {
        /// <summary>
        /// A rect at the origin with size one sets the anchors to 0 and 1 on both axes, so the
        /// control follows its parent's full area; it returns the same control for chaining.
        /// </summary>
        public static T FullRected<T>(T @this) where T : Control {
            var rect = new Rect2() { Size = Vector2.One };
            @this.AnchorToRect(rect);
            return @this;
        }
        /// <summary>
        /// Puts all anchors at the parent's centre (0.5, 0.5) and grows both ways, so the control
        /// stays centred around that point.
        /// </summary>
        public static T GrowToCenter<T>(T @this) where T : Control {
            @this.AnchorToPoint(Vector2.One * 0.5f);
            @this.GrowHorizontal = Control.GrowDirection.Both;
            @this.GrowVertical = Control.GrowDirection.Both;
            return @this;
        }
    }
    public static class NodeExt {
        /// <summary>
        /// Adds the children in enumeration order and returns the parent so the call can be nested
        /// in tree-building expressions.
        /// </summary>
        public static T WithChildren<T, TChild>(T @this, IEnumerable<TChild> children) where T : Node where TChild : Node {
            foreach (var child in children) @this.AddChild(child);
            return @this;
        }
    }
    public class ResourceExts {
        /// <summary>
        /// An omitted argument arrives as null and counts as false, so only Some true asks
        /// Duplicate for a deep copy that also duplicates subresources.
        /// </summary>
        public static T duplicate<T>(T @this, [OptionalArgument] FSharpOption<bool> subresources) where T : Resource {
            var deep = subresources != null && subresources.Value;
            return (T)@this.Duplicate(deep);
        }
    }
    public static class GetNode {
        /// <summary>
        /// Distinguishes two failures: GetNodeOrNull finds nothing, or it finds a node that is not
        /// a T, which is carried in the error so the caller can inspect it.
        /// </summary>
        public static FSharpResult<T, Error> verbose<T>(Node node, string path) where T : Node {
            var release = node.GetNodeOrNull(path);
            if (release is null) return FSharpResult<T, Error>.NewError(Error.NotExists);
            if (release is not T final) return FSharpResult<T, Error>.NewError(Error.NewUnexpectedType(release));
            return FSharpResult<T, Error>.NewOk(final);
        }
        /// <summary>
        /// Throws away the error detail, returning None (null) for both failure cases.
        /// </summary>
        public static FSharpOption<T> safe<T>(Node node, string path) where T : Node {
            var e = verbose<T>(node, path);
            if (!e.IsOk) return null;
            return FSharpOption<T>.Some(e.ResultValue);
        }
        public static T @unsafe<T>(Node node, string path) where T : Node {
            var e = verbose<T>(node, path);
            // Inside GetNode the name Exception means the nested class below, so this throws that
            // type with the Error attached, not System.Exception.
            if (!e.IsOk) throw new Exception(e.ErrorValue);
            return e.ResultValue;
        }
        public class Exception : System.Exception {
            internal Error error;
            public Exception(Error data0) => error = data0;
            public Exception() { }
            public Error Data0 => error;
            /// <summary>
            /// The UnexpectedType case is put in parentheses because its text contains a space and
            /// the node after it.
            /// </summary>
            public override string Message => Data0 is Error.UnexpectedType ? $"Exception ({Data0})" : $"Exception {Data0}";
        }
        /// <summary>
        /// A two-case union: NotExists, shared as one instance with Tag 0, and UnexpectedType with
        /// Tag 1, which carries the node that was found.
        /// </summary>
        public abstract class Error : IEquatable<Error>, System.Collections.IStructuralEquatable {
            public static Error NotExists => _unique_NotExists;
            public bool IsNotExists => this is _NotExists;
            public static Error NewUnexpectedType(Node actual) => new UnexpectedType(actual);
            public bool IsUnexpectedType => this is UnexpectedType;
            public int Tag => this is UnexpectedType ? 1 : 0;
            public override string ToString() => this is UnexpectedType unexpected ? $"UnexpectedType {unexpected.Actual}" : "NotExists";
            public int GetHashCode(System.Collections.IEqualityComparer comp) {
                if (this is not null)
                    switch (true) {
                        case bool _ when this is UnexpectedType: {
                            var temp = (UnexpectedType)this;
                            var num = 1;
                            // For UnexpectedType the seed 1 gives (1 << 6) + (1 >> 2) = 64, so the
                            // hash is -1640531527 + (hash of the node + 64); NotExists hashes to
                            // 0.
                            num = -1640531527 + (comp.GetHashCode(temp.actual) + ((num << 6) + (num >> 2)));
                            return num;
                        }
                        default: {
                            Error obj = this;
                            return obj is UnexpectedType ? 1 : 0;
                        }
                    }

                return 0;
            }
            /// <summary>
            /// Uses F#'s generic equality comparer, so the plain hash matches the structural one.
            /// </summary>
            public sealed override int GetHashCode() => GetHashCode(Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
            public bool Equals(Error obj, System.Collections.IEqualityComparer comp) {
                if (this is not null)
                    if (obj is not null)
                        switch (true) {
                            // Errors of different cases are never equal; for the same case
                            // NotExists is always equal, and UnexpectedType compares its carried
                            // nodes with the given comparer.
                            case bool _ when (this is UnexpectedType ? 1 : 0) == (obj is UnexpectedType ? 1 : 0): {
                                return this is not UnexpectedType temp ? true : comp.Equals(temp.actual, ((UnexpectedType)(obj)).actual);
                            }
                            default: {
                                return false;
                            }
                        }
                    else return false;
                // Only reached when this is null, in which case two nulls count as equal.
                return !(obj is not null);
            }
            public bool Equals(object obj, System.Collections.IEqualityComparer comp) => obj is Error e && Equals(e, comp);
            public bool Equals(Error obj) {
                if (this is not null)
                    if (obj is not null)
                        switch (true) {
                            case bool _ when (this is UnexpectedType ? 1 : 0) == (obj is UnexpectedType ? 1 : 0): {
                                // Same rule as the comparer overload, but the carried nodes are
                                // compared with the two-argument object Equals.
                                return this is not UnexpectedType temp || Equals(temp.actual, ((UnexpectedType)obj).actual);
                            }
                            default: {
                                return false;
                            }
                        }
                    else return false;
                return !(obj is not null);
            }
            public sealed override bool Equals(object obj) => obj is Error e && Equals(e);
            /// <summary>
            /// The single NotExists value that NotExists returns, so every NotExists error is the
            /// same object.
            /// </summary>
            internal static readonly Error _unique_NotExists = new _NotExists();
            internal Error() { }
            internal class _NotExists : Error {
                internal _NotExists() { }
            }
            public class UnexpectedType : Error {
                internal readonly Node actual;
                internal UnexpectedType(Node actual) => this.actual = actual;
                public Node Actual => actual;
            }
        }
    }
    public static class Corners {
        /// <summary>
        /// Generic version of UnitSquare: start, start+right, start+right+down, start+down, and
        /// start again if looped. AdditionDynamic finds the + operator for the type arguments at
        /// run time, so unsupported types fail only when called.
        /// </summary>
        public static T[] clockwise<T, TDown, TRight>(bool looped, T start, TRight right, TDown down) {
            var storage = new Microsoft.FSharp.Core.CompilerServices.ArrayCollector<T>();
            storage.Add(start);
            storage.Add(LanguagePrimitives.AdditionDynamic<T, TRight, T>(start, right));
            var farCorner = LanguagePrimitives.AdditionDynamic<T, TRight, T>(start, right);
            storage.Add(LanguagePrimitives.AdditionDynamic<T, TDown, T>(farCorner, down));
            storage.Add(LanguagePrimitives.AdditionDynamic<T, TDown, T>(start, down));
            if (looped) storage.Add(start);
            return storage.Close();
        }
    }
    public static class GD {
        /// <summary>
        /// T is the curried function the format string describes; once all its arguments are
        /// supplied, the formatted text is sent to Godot's Print.
        /// </summary>
        public static T printf<T>(PrintfFormat<T, Unit, string, Unit> format) =>
            PrintfModule.PrintFormatToStringThen<Unit, T>(FSharpFunc<string, Unit>.FromConverter(what => {
                Godot.GD.Print(what);
                return null;
            }), format);
        /// <summary>
        /// Runs the action now if the node has already finished its ready step; otherwise it is
        /// attached to the node's ready signal through a handler built by handleSignalOneTime.
        /// </summary>
        public static void whenReady(Node node, FSharpFunc<Unit, Unit> action) {
            if (node.IsNodeReady()) action.Invoke(null);
            else Signals.OnReady(node, Signals.IDisposable.handleSignalOneTime<Node, Unit>(
                FuncConvert.FromAction<Node, Unit>((_, _) => action.Invoke(null))));
        }
        public class Implements {
            /// <summary>
            /// Each factory returns a new node whose engine callback calls the given F# function
            /// with that node first, so the function can reach the node that owns it.
            /// </summary>
            public static Godot.Implements.Implement_Process _process(FSharpFunc<Godot.Implements.Implement_Process, FSharpFunc<double, Unit>> action) => new ProcessImplementation { action = action };
            public static Godot.Implements.Implement_PhysicsProcess _physicsProcess(FSharpFunc<Godot.Implements.Implement_PhysicsProcess, FSharpFunc<double, Unit>> action) => new PhysicsProcessImplementation { action = action };
            public static Godot.Implements.Implement_Notification _notification(FSharpFunc<Godot.Implements.Implement_Notification, FSharpFunc<int, Unit>> action) => new NotificationImplementation { action = action };
            public static Godot.Implements.Implement_Input _input(FSharpFunc<Godot.Implements.Implement_Input, FSharpFunc<InputEvent, Unit>> action) => new InputImplementation { action = action };
            public static Godot.Implements.Implement_UnhandledInput _unhandledInput(FSharpFunc<Godot.Implements.Implement_UnhandledInput, FSharpFunc<InputEvent, Unit>> action) => new UnhandledInputImplementation { action = action };
            public static Godot.Implements.Implement_UnhandledKeyInput _unhandledKeyInput(FSharpFunc<Godot.Implements.Implement_UnhandledKeyInput, FSharpFunc<InputEvent, Unit>> action) => new UnhandledKeyInputImplementation { action = action };
            public static Godot.Implements.Implement_Ready _ready(FSharpFunc<Godot.Implements.Implement_Ready, Unit> action) => new ReadyImplementation { action = action };
        }
        internal sealed class ProcessImplementation : Godot.Implements.Implement_Process {
            public FSharpFunc<Godot.Implements.Implement_Process, FSharpFunc<double, Unit>> action;
            /// <summary>
            /// The base method runs before the action, so any base processing comes first in each
            /// frame.
            /// </summary>
            public override void _Process(double delta) {
                base._Process(delta);
                // InvokeFast passes both curried arguments in one call, here the node and the
                // frame delta in seconds.
                FSharpFunc<Godot.Implements.Implement_Process, double>.InvokeFast(action, this, delta);
            }
        }
        internal sealed class PhysicsProcessImplementation : Godot.Implements.Implement_PhysicsProcess {
            public FSharpFunc<Godot.Implements.Implement_PhysicsProcess, FSharpFunc<double, Unit>> action;
            public override void _PhysicsProcess(double delta) {
                base._PhysicsProcess(delta);
                FSharpFunc<Godot.Implements.Implement_PhysicsProcess, double>.InvokeFast(action, this, delta);
            }
        }
        internal sealed class NotificationImplementation : Godot.Implements.Implement_Notification {
            public FSharpFunc<Godot.Implements.Implement_Notification, FSharpFunc<int, Unit>> action;
            /// <summary>
            /// The base notification handler is not called here, so the action alone handles every
            /// notification.
            /// </summary>
            public override void _Notification(int what) {
                FSharpFunc<Godot.Implements.Implement_Notification, int>.InvokeFast(action, this, what);
            }
        }
        internal sealed class InputImplementation : Godot.Implements.Implement_Input {
            public FSharpFunc<Godot.Implements.Implement_Input, FSharpFunc<InputEvent, Unit>> action;
            public override void _Input(InputEvent @event) {
                FSharpFunc<Godot.Implements.Implement_Input, InputEvent>.InvokeFast(action, this, @event);
            }
        }
        internal sealed class UnhandledInputImplementation : Godot.Implements.Implement_UnhandledInput {
            public FSharpFunc<Godot.Implements.Implement_UnhandledInput, FSharpFunc<InputEvent, Unit>> action;
            public override void _UnhandledInput(InputEvent @event) {
                FSharpFunc<Godot.Implements.Implement_UnhandledInput, InputEvent>.InvokeFast(action, this, @event);
            }
        }
        internal sealed class UnhandledKeyInputImplementation : Godot.Implements.Implement_UnhandledKeyInput {
            public FSharpFunc<Godot.Implements.Implement_UnhandledKeyInput, FSharpFunc<InputEvent, Unit>> action;
            public override void _UnhandledKeyInput(InputEvent @event) {
                FSharpFunc<Godot.Implements.Implement_UnhandledKeyInput, InputEvent>.InvokeFast(action, this, @event);
            }
        }
        internal sealed class ReadyImplementation : Godot.Implements.Implement_Ready {
            public FSharpFunc<Godot.Implements.Implement_Ready, Unit> action;
            /// <summary>
            /// Runs the action once the engine has the node ready in the tree, passing the node
            /// itself.
            /// </summary>
            public override void _Ready() {
                action.Invoke(this);
            }
        }
    }
    public static class Callable {
        /// <summary>
        /// CallDeferred puts the action off until idle time at the end of the current frame instead
        /// of running it during the caller.
        /// </summary>
        public static void queue(FSharpFunc<Unit, Unit> action) => Godot.Callable
            .From(() => { action.Invoke(null); })
            .CallDeferred();
    }
}
