/*
 * Drives walking sprites along a two-marker patrol track from Godot's per-frame delta. Each sprite
 * owns a child node whose `_process` callback pushes the frame delta into an `FSharpEvent`. That
 * event is summed into a running "progress" in seconds, then mapped to the sprite's position, walk
 * frame and horizontal flip. `Sample2` wires each property through the reactive binding helpers in
 * `Utils2`, which subscribe setters and tie the subscriptions to a `CompositeDisposable`.
 * `Sample1` does the same work for one sprite in a single subscription callback.
 */
using System;
using System.Diagnostics;
using System.Reactive.Linq;
using System.Reactive.Disposables;
using Godot;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using ObservableModule = FSharp.Control.Reactive.ObservableModule;
using FolkUnit = Chapter1.Folk<Chapter1.FolkLines<Chapter1.Utils0.SpritesheetLine, Chapter1.Utils0.SpritesheetLine, Chapter1.Utils0.SpritesheetLine>, string, string, Chapter1.FolkStyles<Chapter1.Utils0.Spritesheet, Chapter1.Utils0.Spritesheet>>;

namespace Chapter1
{
  /// <exclude/>
  public static partial class Sample2
  { 
    /// <exclude/>
    internal static void Run(CompositeDisposable disposables, Control center, Utils1.PatrolTrack.Main patrolTrack, Unit _)
    {
      // Both units share the same track but start at different progress. With `PatrolTrack.Speed`
      // at 200, Mason's start of 2 puts it 400 pixels further along the round trip than Goodspeed.
      Sample2.AddUnit(disposables, center, patrolTrack, Utils0.MiniFolks.Rock.Goodspeed, 0f);
      Sample2.AddUnit(disposables, center, patrolTrack, Utils0.MiniFolks.Rock.Mason, 2f);
    }
    
    /// <exclude/>
    internal static void AddUnit(CompositeDisposable disposables, Control center, Utils1.PatrolTrack.Main patrolTrack, FolkUnit unit, float initialProgress)
    {
      CompositeDisposable _disposables;
      // A child disposable groups this unit's node and all three subscriptions, so disposing the
      // parent releases them together.
      _disposables = Signals.CreateChildDisposable(disposables);
      FSharpEvent<float> deltaSource;
      deltaSource = new FSharpEvent<float>();
      IObservable<float> progress;
      // Progress is the running sum of frame deltas, seeded with `initialProgress`. For example, a
      // seed of 2 followed by deltas 0.016 and 0.017 yields 2.016, then 2.033.
      progress = ObservableModule.scanInit<float, float>(initialProgress, Sample2.AddFloats.Instance, deltaSource.Publish);
      IObservable<float> distanceToB;
      // `distanceToB` is derived from `progress` without its own subscription. Every binding below
      // subscribes through it separately, so each keeps its own running sum. The sums agree only
      // because all bindings are subscribed before the first delta arrives.
      distanceToB = ObservableModule.map<float, float>(new Sample2.DistanceToB(patrolTrack), progress);
      Sprite2D sprite;
      {
        Sprite2D node_;
        node_ = new Sprite2D();
        Godot.Utils.DisposeWith(node_, _disposables);
        Sprite2D variable;
        variable = node_;
        FSharpFunc<float, Vector2> ps;
        ps = new Sample2.PositionOf(patrolTrack);
        // Position follows the track point `PositionOf` computes from the signed distance.
        // `BindTo` filters out repeats, so the node is updated only when the point changes.
        Utils2.BindPosition(variable, Utils2.BindTo<Vector2>(_disposables, ObservableModule.map<float, Vector2>(ps, distanceToB)));
        Utils0.ApplySpritesheet(node_, unit.Styles.Outlined);
        // Nearest filtering together with the tenfold scale keeps the small spritesheet pixels
        // sharp instead of blurred.
        variable.TextureFilter = CanvasItem.TextureFilterEnum.Nearest;
        variable.Scale = Vector2.One * 10f;
        // This child's `_process` callback is the only place that triggers `deltaSource`. Progress
        // therefore advances only while the node is processing in the scene tree.
        Godot.Utils.NodeExt.WithChildren<Sprite2D, Node>(node_, FSharpList<Node>.Cons(Godot.Utils.GD.Implements._process(new Sample2.ProcessDelta(deltaSource)), FSharpList<Node>.Empty));
        Sprite2D variable1;
        variable1 = node_;
        FSharpFunc<float, int> ps1;
        ps1 = new Sample2.WalkFrame(unit);
        // The walk frame is computed from the accumulated progress, not from the distance, so it
        // keeps cycling across both legs of the patrol.
        Utils2.BindFrame(variable1, Utils2.BindTo<int>(_disposables, ObservableModule.map<float, int>(ps1, progress)));
        Sprite2D variable2;
        variable2 = node_;
        FSharpFunc<float, bool> ps2;
        ps2 = Sample2.IsNegative.Instance;
        // The sprite mirrors while the signed distance is negative, which is the return leg from B
        // back to A.
        Utils2.BindFlipH(variable2, Utils2.BindTo<bool>(_disposables, ObservableModule.map<float, bool>(ps2, distanceToB)));
        sprite = node_;
      }
      // All bindings are subscribed before the node enters the tree and starts receiving
      // `_process` calls. Because the event is hot, any subscriber added after a delta would miss
      // it.
      center.AddChild(sprite, false, Node.InternalMode.Disabled);
    }
    
    /// <exclude/>
    [Serializable]
    internal sealed class AddFloats : OptimizedClosures.FSharpFunc<float, float, float>
    {
      [DebuggerNonUserCode]
      internal AddFloats()
      {
      }
      
      /// <summary>
      /// This is the accumulator for the progress scan: it adds the latest frame delta to the
      /// running total.
      /// </summary>
      public override float Invoke(float x, float y)
      {
        return x + y;
      }
      
      internal static readonly Sample2.AddFloats Instance = new Sample2.AddFloats();
    }
    
    /// <exclude/>
    [Serializable]
    internal sealed class DistanceToB : FSharpFunc<float, float>
    {
      public Utils1.PatrolTrack.Main patrolTrack;
      
      [DebuggerNonUserCode]
      internal DistanceToB(Utils1.PatrolTrack.Main patrolTrack)
      {
        this.patrolTrack = patrolTrack;
      }
      
      /// <summary>
      /// Converts accumulated progress into the signed distance left to marker B, read from the
      /// markers' current positions.
      /// </summary>
      public override float Invoke(float progress)
      {
        return this.patrolTrack.DistanceToB(progress);
      }
    }
    
    /// <exclude/>
    [Serializable]
    internal sealed class PositionOf : FSharpFunc<float, Vector2>
    {
      public Utils1.PatrolTrack.Main patrolTrack;
      
      [DebuggerNonUserCode]
      internal PositionOf(Utils1.PatrolTrack.Main patrolTrack)
      {
        this.patrolTrack = patrolTrack;
      }
      
      /// <summary>
      /// Turns a signed distance back into a point on the segment between the markers, using its
      /// magnitude only.
      /// </summary>
      public override Vector2 Invoke(float distanceToB)
      {
        return this.patrolTrack.PositionOf(distanceToB);
      }
    }
    
    /// <exclude/>
    [Serializable]
    internal sealed partial class ProcessDelta : OptimizedClosures.FSharpFunc<Godot.Implements.Implement_Process, double, Unit>
    {
      public FSharpEvent<float> deltaSource;
      
      [DebuggerNonUserCode]
      internal ProcessDelta(FSharpEvent<float> deltaSource)
      {
        this.deltaSource = deltaSource;
      }
      
      /// <summary>
      /// Narrows Godot's double delta to float and pushes it to every current subscriber of the
      /// event. The returned null stands for F#'s unit value.
      /// </summary>
      public override Unit Invoke(Godot.Implements.Implement_Process _, double delta)
      {
        this.deltaSource.Trigger((float)delta);
        return null;
      }
    }
    
    /// <exclude/>
    [Serializable]
    internal sealed class WalkFrame : FSharpFunc<float, int>
    {
      public FolkUnit unit;
      
      [DebuggerNonUserCode]
      internal WalkFrame(FolkUnit unit)
      {
        this.unit = unit;
      }
      
      /// <summary>
      /// Advances ten frame steps per second of progress, truncating the fractional part before
      /// handing the step to `Circled`. For example, p = 0.35 gives 3.5, which becomes step 3.
      /// </summary>
      public override int Invoke(float p)
      {
        Utils0.SpritesheetLine walk = this.unit.Lines.Walk;
        float frameProgress = 10f * p;
        return walk.Circled((int)frameProgress);
      }
    }
    
    /// <exclude/>
    [Serializable]
    internal sealed class IsNegative : FSharpFunc<float, bool>
    {
      [DebuggerNonUserCode]
      internal IsNegative()
      {
      }
      
      /// <summary>
      /// A negative distance means the unit is walking back toward A, so the sprite is flipped.
      /// </summary>
      public override bool Invoke(float p)
      {
        return p < 0f;
      }
      
      internal static readonly Sample2.IsNegative Instance = new Sample2.IsNegative();
    }
  }
  
  /// <exclude/>
  [CompilationMapping(SourceConstructFlags.Module)]
  [AutoOpen]
  public static partial class Utils2
  {
    /// <exclude/>
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class Binding
    {

      /// <exclude/>
      [Serializable]
      [CompilationMapping(SourceConstructFlags.RecordType)]
      public sealed class Main<value>
      {
        
        /// <exclude/>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal FSharpFunc<FSharpFunc<value, Unit>, Unit> consumeSetter;
        
        /// <exclude/>
        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public FSharpFunc<FSharpFunc<value, Unit>, Unit> ConsumeSetter => this.consumeSetter;
        
        /// <summary>
        /// Holds a function that accepts a property setter and wires it to a value source. Applying
        /// a binding is nothing more than invoking this function with a setter.
        /// </summary>
        [DebuggerNonUserCode]
        public Main(FSharpFunc<FSharpFunc<value, Unit>, Unit> consumeSetter)
        {
          this.consumeSetter = consumeSetter;
        }
        
        public override string ToString()
        {
          // Formats the record with F#'s `%+A` structural printer.
          return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Main<value>, string>>(
            new PrintfFormat<FSharpFunc<Main<value>, string>, Unit, string, string, Main<value>>("%+A"))
              .Invoke(this);
        }
      }
    }
    
    /// <exclude/>
    public static Utils2.Binding.Main<T> BindTo<T>(CompositeDisposable @this, IObservable<T> source)
    {
      // Creates a binding that does nothing yet. Subscription to `source` happens only when a
      // `Bind*` method hands the binding a setter.
      return new Utils2.Binding.Main<T>(new Utils2.BindToClosure<T>(@this, source));
    }
    
    /// <exclude/>
    public static void BindVisible(CanvasItem @this, Utils2.Binding.Main<bool> binding)
    {
      // Each `Bind*` method wraps one node property in a setter closure and passes it to the
      // binding. The binding then subscribes that setter to its source.
      binding.consumeSetter.Invoke(new VisibleSetter(@this));
    }
    
    /// <exclude/>
    public static void BindFrame(Sprite2D @this, Utils2.Binding.Main<int> binding)
    {
      binding.consumeSetter.Invoke(new FrameSetter(@this));
    }
    
    /// <exclude/>
    public static void BindFlipH(Sprite2D @this, Utils2.Binding.Main<bool> binding)
    {
      binding.consumeSetter.Invoke(new FlipHSetter(@this));
    }
    
    /// <exclude/>
    public static void BindPosition(Godot.Node2D @this, Utils2.Binding.Main<Vector2> binding)
    {
      binding.consumeSetter.Invoke(new PositionSetter(@this));
    }
    
    /// <exclude/>
    public static void BindText(Label @this, Utils2.Binding.Main<string> binding)
    {
      binding.consumeSetter.Invoke(new TextSetter(@this));
    }
    
    /// <exclude/>
    [Serializable]
    internal sealed partial class BindToClosure<T> : FSharpFunc<FSharpFunc<T, Unit>, Unit>
    {
      public CompositeDisposable @this;
      
      public IObservable<T> source;
      
      [DebuggerNonUserCode]
      internal BindToClosure(CompositeDisposable @this, IObservable<T> source)
      {
        this.@this = @this;
        this.source = source;
      }
      
      /// <summary>
      /// Each invocation creates a new subscription, so one binding given two setters subscribes
      /// twice. `DistinctUntilChanged` skips consecutive equal values, sparing redundant property
      /// writes. The subscription is owned by the composite and ends when it is disposed.
      /// </summary>
      public override Unit Invoke(FSharpFunc<T, Unit> consume)
      {
        IObservable<T> obj = Observable.DistinctUntilChanged<T>(this.source);
        this.@this.Add(ObservableModule.subscribe<T>(consume, obj));
        return null;
      }
    }
    
    /// <exclude/>
    [Serializable]
    internal sealed partial class VisibleSetter : FSharpFunc<bool, Unit>
    {
      public CanvasItem @this;
      
      [DebuggerNonUserCode]
      internal VisibleSetter(CanvasItem @this)
      {
        this.@this = @this;
      }
      
      /// <summary>
      /// The setter closures for visibility, frame, flip, position and text all follow this
      /// pattern. They write the incoming value to the captured node and return unit.
      /// </summary>
      public override Unit Invoke(bool visible)
      {
        this.@this.SetVisible(visible);
        return null;
      }
    }
    
    /// <exclude/>
    [Serializable]
    internal sealed partial class FrameSetter : FSharpFunc<int, Unit>
    {
      public Sprite2D @this;
      
      [DebuggerNonUserCode]
      internal FrameSetter(Sprite2D @this)
      {
        this.@this = @this;
      }
      
      public override Unit Invoke(int frame)
      {
        this.@this.SetFrame(frame);
        return null;
      }
    }
    
    /// <exclude/>
    [Serializable]
    internal sealed partial class FlipHSetter : FSharpFunc<bool, Unit>
    {
      public Sprite2D @this;
      
      [DebuggerNonUserCode]
      internal FlipHSetter(Sprite2D @this)
      {
        this.@this = @this;
      }
      
      public override Unit Invoke(bool flipH)
      {
        this.@this.SetFlipH(flipH);
        return null;
      }
    }
    
    /// <exclude/>
    [Serializable]
    internal sealed partial class PositionSetter : FSharpFunc<Vector2, Unit>
    {
      public Godot.Node2D @this;
      
      [DebuggerNonUserCode]
      internal PositionSetter(Godot.Node2D @this)
      {
        this.@this = @this;
      }
      
      public override Unit Invoke(Vector2 position)
      {
        this.@this.SetPosition(position);
        return null;
      }
    }
    
    /// <exclude/>
    [Serializable]
    internal sealed partial class TextSetter : FSharpFunc<string, Unit>
    {
      public Label @this;
      
      [DebuggerNonUserCode]
      internal TextSetter(Label @this)
      {
        this.@this = @this;
      }
      
      public override Unit Invoke(string text)
      {
        this.@this.SetText(text);
        return null;
      }
    }
  }
  
  /// <exclude/>
  [CompilationMapping(SourceConstructFlags.Module)]
  public static class Sample1
  {
    /// <exclude/>
    internal static void Run(CompositeDisposable disposables, Control center, Utils1.PatrolTrack.Main patrolTrack, Unit _)
    {
      // This version uses a single sprite that always shows Mason and starts at progress 0. Its
      // node and subscription are registered directly in the caller's disposables, not in a child
      // group.
      FSharpEvent<float> deltaSource = new FSharpEvent<float>();
      IObservable<float> progress = ObservableModule.scanInit<float, float>(0f, Sample1.AddFloats.Instance, deltaSource.Publish);
      Sprite2D sprite = new Sprite2D();
      sprite.Name = "Sprite";
      Godot.Utils.DisposeWith(sprite, disposables);
      Utils0.ApplySpritesheet(sprite, Utils0.MiniFolks.Rock.Mason.Styles.Outlined);
      sprite.TextureFilter = CanvasItem.TextureFilterEnum.Nearest;
      sprite.Scale = Vector2.One * 10f;
      Godot.Utils.NodeExt.WithChildren<Sprite2D, Node>(sprite, FSharpList<Node>.Cons(Godot.Utils.GD.Implements._process(new Sample1.ProcessDelta(deltaSource)), FSharpList<Node>.Empty));
      // One subscription updates frame, position and flip together on every progress value, with
      // no change filtering. This makes it the single owner of the running sum.
      disposables.Add(ObservableModule.subscribe<float>(new Sample1.UpdateSprite(sprite, patrolTrack), progress));
      center.AddChild(sprite, false, Node.InternalMode.Disabled);
    }
    
    /// <exclude/>
    [Serializable]
    internal sealed class ProcessDelta : OptimizedClosures.FSharpFunc<Godot.Implements.Implement_Process, double, Unit>
    {
      public FSharpEvent<float> deltaSource;
      
      [DebuggerNonUserCode]
      internal ProcessDelta(FSharpEvent<float> deltaSource)
      {
        this.deltaSource = deltaSource;
      }
      
      /// <summary>
      /// Same as the `Sample2` version: it feeds the frame delta, as a float, into the event.
      /// </summary>
      public override Unit Invoke(Godot.Implements.Implement_Process _, double delta)
      {
        this.deltaSource.Trigger((float)delta);
        return null;
      }
    }
    
    /// <exclude/>
    [Serializable]
    internal sealed class AddFloats : OptimizedClosures.FSharpFunc<float, float, float>
    {
      [DebuggerNonUserCode]
      internal AddFloats()
      {

      }
      
      public override float Invoke(float x, float y)
      {
        return x + y;
      }
      
      internal static readonly AddFloats Instance = new AddFloats();
    }
    
    /// <exclude/>
    [Serializable]
    internal sealed class UpdateSprite : FSharpFunc<float, Unit>
    {
      public Sprite2D sprite;
      
      public Utils1.PatrolTrack.Main track;
      
      [DebuggerNonUserCode]
      internal UpdateSprite(Sprite2D sprite, Utils1.PatrolTrack.Main track)
      {
        this.sprite = sprite;
        this.track = track;
      }
      
      /// <summary>
      /// Recomputes all three properties from one progress value. The distance is computed once and
      /// shared between position and flip, so they stay consistent within a frame.
      /// </summary>
      public override Unit Invoke(float progress)
      {
        Utils0.SpritesheetLine walk =
          Utils0.MiniFolks.Rock.Mason.Lines.Walk;
        float frameProgress = 10f * progress;
        this.sprite.Frame = walk.Circled((int)frameProgress);
        float distanceToB = this.track.DistanceToB(progress);
        this.sprite.Position = this.track.PositionOf(distanceToB);
        this.sprite.FlipH = distanceToB < 0f;
        return null;
      }
    }
  }
}
