/*
 * Provides layout and track helpers used by the samples. `Margin` stores four pixel margins and
 * applies them as theme constant overrides on a `MarginContainer`, optionally wrapping a child.
 * `PatrolTrack.Main` maps elapsed seconds onto a back-and-forth walk between two `Marker2D` nodes.
 * It yields a signed distance to B, which `PositionOf` turns into a point. `SceneColors` exposes
 * colors whose values are set once, in a fixed order, by the static constructor of
 * `Chapter1.Startup.Utils1`.
 */
using System;
using System.Diagnostics;
using Godot;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace Chapter1
{
  /// <exclude/>
  [CompilationMapping(SourceConstructFlags.Module)]
  [AutoOpen]
  public static class Utils1
  {
    /// <exclude/>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public class Margin
    {
      
      /// <exclude/>
      internal int top;
      
      /// <exclude/>
      internal int right;
      
      /// <exclude/>
      internal int left;
      
      /// <exclude/>
      internal int bottom;
      
      public Margin(int all) : this(all, all)
      {
      }
      
      /// <summary>
      /// Horizontal sets left and right, and vertical sets top and bottom. The single-value
      /// constructor passes the same number for both.
      /// </summary>
      public Margin(int horizontal, int vertical)
      {
        this.top = vertical;
        this.right = horizontal;
        this.left = horizontal;
        this.bottom = vertical;
      }
      
      /// <summary>
      /// Applies each side as a theme constant override on the container, so calling it again with
      /// another `Margin` replaces the values.
      /// </summary>
      public void Apply(MarginContainer container)
      {
        FSharpList<Tuple<string, int>> list =
          FSharpList<Tuple<string, int>>.Cons(
            new Tuple<string, int>("margin_left", this.left),
            FSharpList<Tuple<string, int>>.Cons(new Tuple<string, int>("margin_top", this.top),
              FSharpList<Tuple<string, int>>.Cons(
                new Tuple<string, int>("margin_right", this.right),
                FSharpList<Tuple<string, int>>.Cons(
                  new Tuple<string, int>("margin_bottom", this.bottom), FSharpList<Tuple<string, int>>.Empty))));
        SeqModule.Iterate<Tuple<string, int>>(new AddConstantOverride(container), list);
      }
      
      /// <exclude/>
      public MarginContainer AsContainer()
      {
        Margin this0 = this;
        MarginContainer marginContainer1 = new MarginContainer();
        this0.Apply(marginContainer1);
        return marginContainer1;
      }
      
      /// <exclude/>
      public MarginContainer Wrap(Node child)
      {
        // Returns a new container with the margins applied and `child` added beneath it.
        Margin next = this;
        MarginContainer marginContainer0 = new MarginContainer();
        MarginContainer marginContainer;
        next.Apply(marginContainer0);
        marginContainer = marginContainer0;
        marginContainer.AddChild(child, false,
          Node.InternalMode.Disabled);
        return marginContainer;
      }
    }
    
    /// <exclude/>
    [Serializable]
    internal sealed class AddConstantOverride : FSharpFunc<Tuple<string, int>, Unit>
    {
      public MarginContainer container;
      
      [DebuggerNonUserCode]
      internal AddConstantOverride(MarginContainer container)
      {
        this.container = container;
      }
      
      /// <summary>
      /// Unpacks an override name and value pair and applies it to the captured container.
      /// </summary>
      public override Unit Invoke(Tuple<string, int> tupledArg)
      {
        string obj = tupledArg.Item1;
        int constant_override = tupledArg.Item2;
        this.container.AddThemeConstantOverride(obj, constant_override);
        return null;
      }
    }
    /// <exclude/>
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class PatrolTrack
    {
      /// Pixels a folk walks in a second of progress.
      internal const float Speed = 200f;
      
      /// <exclude/>
      public static StyleBoxFlat stylebox(Color color)
      {
        // Builds a flat style box whose only customization is its background color.
        StyleBoxFlat style = new StyleBoxFlat();
        style.BgColor = color;
        return style;
      }
      
      /// <exclude/>
      [Serializable]
      [CompilationMapping(SourceConstructFlags.ObjectType)]
      public class Main
      {
        
        /// <exclude/>
        internal Marker2D a;
        
        /// <exclude/>
        internal Marker2D b;
        
        /// <exclude/>
        public Main(Marker2D a, Marker2D b)
        {
          this.a = a;
          this.b = b;
        }
        
        /// <exclude/>
        public float DistanceToB(float progress)
        {
          // Progress times speed is wrapped into one round trip of length 2 × distance, and
          // negative remainders are shifted up into range. The result lies in (-distance,
          // distance]. For distance 400: progress 1 gives path 200 and returns 200. Progress 3
          // gives 600 % 800 = 600 and returns -200. Progress -1 gives -200 + 800 = 600, which also
          // returns -200.
          float distance = this.Distance;
          float path = progress * PatrolTrack.Speed % (2f * distance);
          if (path < 0f)
            path += 2f * distance;
          return distance - path;
        }
        
        /// <exclude/>
        public float Distance => this.a.Position.DistanceTo(this.b.Position);
        
        /// <exclude/>
        public Vector2 PositionOf(float distanceToB)
        {
          // Starts at B and steps toward A by the absolute distance without passing A. A value of
          // distance puts the sprite at A, and 0 puts it at B.
          Vector2 obj = this.b.Position;
          return obj.MoveToward(this.a.Position, Math.Abs(distanceToB));
        }
      }
    }
    
    /// <exclude/>
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class SceneColors
    {
      /// <exclude/>
      [CompilationMapping(SourceConstructFlags.Value)]
      public static Color a => Startup.Utils1.colorA;
      
      /// <exclude/>
      [CompilationMapping(SourceConstructFlags.Value)]
      public static Color b => Startup.Utils1.colorB;
      
      /// <exclude/>
      [CompilationMapping(SourceConstructFlags.Value)]
      internal static Color shifted
      {
        // This is the only settable scene color. It writes through to the startup field.
        get => Startup.Utils1.shifted;
        set => Startup.Utils1.shifted = value;
      }
      
      /// <exclude/>
      [CompilationMapping(SourceConstructFlags.Value)]
      internal static Color red => Startup.Utils1.red;
      
      /// <exclude/>
      [CompilationMapping(SourceConstructFlags.Value)]
      internal static Color hueSource => Startup.Utils1.hueSource;
    }
  }
}

namespace Chapter1.Startup
{
  /// <exclude/>
  internal static class Utils1
  {
    /// <summary>
    /// The assignments depend on their order. Each `SceneColors` read inside this constructor
    /// returns a field already assigned above it. The result is that `colorB` ends up as `DarkBlue`
    /// with `DarkRed`'s hue.
    /// </summary>
    static Utils1()
    {
      Utils1.colorA = Colors.DarkBlue;
      Utils1.shifted = Chapter1.Utils1.SceneColors.a;
      // This reference lets the hue assignment below modify the static field itself rather than a
      // copy of the struct.
      ref Color color = ref Utils1.shifted;
      Utils1.red = Colors.DarkRed;
      Utils1.hueSource = Chapter1.Utils1.SceneColors.red;
      // Setting only `H` replaces the hue while keeping the saturation and value that `shifted`
      // took from `colorA`.
      color.H = Utils1.hueSource.H;
      Utils1.colorB = Chapter1.Utils1.SceneColors.shifted;
    }
    
    /// <exclude/>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly Color colorA;
    
    /// <exclude/>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly Color colorB;
    
    /// <exclude/>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static Color shifted;
    
    /// <exclude/>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly Color red;
    
    /// <exclude/>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly Color hueSource;
  }
}
