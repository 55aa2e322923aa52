/*
 * Shared helpers for the chapter's scenes: a binding that pushes colors into a flat style box's
 * background, a two-valued heading type used by the patrol samples, and a factory for a rounded
 * bottom info panel. The heading type keeps one shared instance per case and bases equality,
 * hashing and ordering solely on an integer tag. The panel factory stacks the given nodes
 * vertically inside a margin and a styled panel, then offsets the whole thing below its parent's
 * origin.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Godot;
using Microsoft.FSharp.Core;

namespace Chapter1;

[CompilationMapping(SourceConstructFlags.Module), AutoOpen]
public static class Utils3
{
    /// <summary>
    /// Hands the binding a setter; the binding decides when to call it, and each call writes the
    /// color through SetBgColor.
    /// </summary>
    public static void BindBgColor(
        StyleBoxFlat @this,
        Utils2.Binding.Main<Color> binding
    )
        => binding.ConsumeSetter.Invoke(FSharpFunc<Color, Unit>.FromConverter(color =>
        {
            @this.SetBgColor(color);
            return null;
        }));

    [Serializable]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed class Direction :
        IEquatable<Direction>,
        IStructuralEquatable,
        IComparable<Direction>, IComparable,
        IStructuralComparable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int _tag;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly Direction _unique_A2B = new Direction(0);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly Direction _unique_B2A = new Direction(1);

        internal Direction(int _tag)
        {
            this._tag = _tag;
        }

        [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static Direction A2B =>
            _unique_A2B;

        [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsA2B =>
            Tag == 0;

        [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static Direction B2A =>
            _unique_B2A;

        [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsB2A =>
            Tag == 1;

        [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int Tag => _tag;

        [DebuggerNonUserCode]
        internal object __DebugDisplay() {
          // F# structured formatting prints the case name, such as A2B.
          return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<Direction, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
        }

        public override string ToString() {
          return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<Direction, string>, Unit, string, string, Direction>("%+A")).Invoke(this);
        }

        /// <summary>
        /// Orders by tag, so A2B sorts before B2A; a null argument sorts below any instance, giving
        /// 1.
        /// </summary>
        public int CompareTo(Direction obj) {
          if (!object.ReferenceEquals(this, null)) {
            return !object.ReferenceEquals(obj, null) ? Operators.Compare(_tag, obj._tag) : 1;
          }
          if (!object.ReferenceEquals(obj, null)) {
            return -1;
          }
          return 0;
        }

        /// <summary>
        /// A non-Direction argument fails the cast with InvalidCastException; null passes through
        /// to the typed overload.
        /// </summary>
        public int CompareTo(object obj) {
          return CompareTo((Direction)obj);
        }

        /// <summary>
        /// Same order as the typed CompareTo but returns the raw tag difference, -1, 0 or 1; comp
        /// is ignored.
        /// </summary>
        public int CompareTo(object obj, IComparer comp) {
          Direction x = (Direction)obj;
          if (!object.ReferenceEquals(this, null)) {
            if (object.ReferenceEquals(x, null)) {
              return 1;
            }
            return _tag == x._tag ? 0 : _tag - x._tag;
          }
          if (!object.ReferenceEquals(x, null)) {
            return -1;
          }
          return 0;
        }

        /// <summary>
        /// The hash is the tag itself, 0 or 1, consistent with tag-based Equals.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp) {
          return object.ReferenceEquals(this, null) ? 0 : _tag;
        }

        public sealed override int GetHashCode() {
          return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        public bool Equals(Direction obj, IEqualityComparer comp) {
          return object.ReferenceEquals(this, null) ? object.ReferenceEquals(null, obj) : !object.ReferenceEquals(null, obj) && _tag == obj._tag;
        }

        /// <summary>
        /// Anything that is not a Direction, null included, is unequal.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp) {
          Direction x = obj as Direction;
          if (x != null) {
            return Equals(x, comp);
          }
          return false;
        }

        public bool Equals(Direction obj) {
          return object.ReferenceEquals(this, null) ? object.ReferenceEquals(null, obj) : !object.ReferenceEquals(null, obj) && _tag == obj._tag;
        }

        public sealed override bool Equals(object obj) {
          Direction x = obj as Direction;
          if (x != null) {
            return Equals(x);
          }
          return false;
        }
    }

    [CompilationMapping(SourceConstructFlags.Module)]
    public static class BottomPanel
    {
        public static Node2D create<TChild>(IEnumerable<TChild> children)
            where TChild : Node
        {
            // Children are stacked vertically in a VBoxContainer padded by a margin of 10.
            var content = new Utils1.Margin(10).Wrap(
                Godot.Utils.NodeExt.WithChildren<VBoxContainer, TChild>(new VBoxContainer(), children)
            );

            var panel = new PanelContainer();
            // Grows both ways horizontally but only downward vertically, so extra content extends
            // below the top edge.
            panel.GrowHorizontal = Control.GrowDirection.Both;
            panel.GrowVertical = Control.GrowDirection.End;

            var style = new StyleBoxFlat();
            // Black blended 20% toward white gives a dark grey; the override replaces the theme's
            // "panel" style for this container only.
            style.BgColor = Colors.Black.Lerp(Colors.White, 0.2f);
            style.SetCornerRadiusAll(6);
            panel.AddThemeStyleboxOverride("panel", style);
            // Sets a minimum width of 400 and leaves the height to the content.
            panel.CustomMinimumSize = Vector2.Right * 400f;
            panel.AddChild(content, false);

            var node = new Node2D();
            // Vector2.Down is positive y in Godot, so the panel sits 240 units below its parent's
            // origin.
            node.Position = Vector2.Down * 24f * 10f;
            node.AddChild(panel, false);
            return node;
        }
    }
}
