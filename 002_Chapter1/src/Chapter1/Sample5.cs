/*
 * Builds two sprites that patrol a track, plus a summary panel that can be toggled to show how far
 * each sprite has gone. Each sprite has a child disposable and a delta event that a process node
 * fires every frame. The deltas are summed into progress, and the track turns progress into a
 * signed distance. Facing, sprite frame and position all come from that distance and progress, and
 * are bound onto a Node2D and a scaled sprite. The summary builds a check button, a faint divider
 * and a margin slot; toggling the button sends its state to SummaryToggle, which calls
 * Sample4.OnVisibilityChanged and then adds one progress bar per sprite.
 */
using System;

using System.Reactive.Disposables;

using Godot;

using static Chapter1.Utils5;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core.CompilerServices;
using Microsoft.FSharp.Core;
using ObservableModule = FSharp.Control.Reactive.ObservableModule;

namespace Chapter1
{
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Module)]
  public static partial class Sample5
  {

    /// <summary>
    /// Both sprites share the same track and disposables. Goodspeed starts at progress 0 and Mason
    /// at progress 2, so the pair is offset along the patrol from the start.
    /// </summary>
    internal static Tuple<PatrolFolk<CompositeDisposable, PatrolSignals<IObservable<Utils3.Direction>, IObservable<float>, IObservable<int>, IObservable<Vector2>, IObservable<float>>, Folk<FolkLines<Utils0.SpritesheetLine, Utils0.SpritesheetLine, Utils0.SpritesheetLine>, string, string, FolkStyles<Utils0.Spritesheet, Utils0.Spritesheet>>, Node2D>, PatrolFolk<CompositeDisposable, PatrolSignals<IObservable<Utils3.Direction>, IObservable<float>, IObservable<int>, IObservable<Vector2>, IObservable<float>>, Folk<FolkLines<Utils0.SpritesheetLine, Utils0.SpritesheetLine, Utils0.SpritesheetLine>, string, string, FolkStyles<Utils0.Spritesheet, Utils0.Spritesheet>>, Node2D>> create(CompositeDisposable disposables, Control center, Utils1.PatrolTrack.Main patrolTrack, Unit unitVar0)
    {

      return new Tuple<PatrolFolk<CompositeDisposable, PatrolSignals<IObservable<Utils3.Direction>, IObservable<float>, IObservable<int>, IObservable<Vector2>, IObservable<float>>, Folk<FolkLines<Utils0.SpritesheetLine, Utils0.SpritesheetLine, Utils0.SpritesheetLine>, string, string, FolkStyles<Utils0.Spritesheet, Utils0.Spritesheet>>, Node2D>, PatrolFolk<CompositeDisposable, PatrolSignals<IObservable<Utils3.Direction>, IObservable<float>, IObservable<int>, IObservable<Vector2>, IObservable<float>>, Folk<FolkLines<Utils0.SpritesheetLine, Utils0.SpritesheetLine, Utils0.SpritesheetLine>, string, string, FolkStyles<Utils0.Spritesheet, Utils0.Spritesheet>>, Node2D>>(create(disposables, center, patrolTrack, Utils0.MiniFolks.Rock.Goodspeed, 0.0f), create(disposables, center, patrolTrack, Utils0.MiniFolks.Rock.Mason, 2.0f));
    }

    internal static PatrolFolk<CompositeDisposable, PatrolSignals<IObservable<Utils3.Direction>, IObservable<float>, IObservable<int>, IObservable<Vector2>, IObservable<float>>, Folk<FolkLines<Utils0.SpritesheetLine, Utils0.SpritesheetLine, Utils0.SpritesheetLine>, string, string, FolkStyles<Utils0.Spritesheet, Utils0.Spritesheet>>, Node2D> create(CompositeDisposable disposables, Control center, Utils1.PatrolTrack.Main patrolTrack, Folk<FolkLines<Utils0.SpritesheetLine, Utils0.SpritesheetLine, Utils0.SpritesheetLine>, string, string, FolkStyles<Utils0.Spritesheet, Utils0.Spritesheet>> props, float initialProgress)
    {
      // Bindings and the body node are registered on this child of disposables, not on disposables
      // itself.
      var local = Signals.CreateChildDisposable(disposables);

      // Carries the seconds elapsed per frame. Only the process node below triggers it, so nothing
      // moves until that node is in the scene tree and processing.
      var localDeltaSignal = new FSharpEvent<float>();

      // A running sum of the deltas, seeded with initialProgress. With a seed of 2 and frame
      // deltas of 0.016 and 0.017, the values are 2.016 and then 2.033. Progress is elapsed time
      // plus the offset, with no upper bound.
      var progressObservable = ObservableModule.scanInit<float, float>(initialProgress,
        FSharpFunc<float, FSharpFunc<float, float>>.FromConverter(x => FSharpFunc<float, float>.FromConverter(y => x + y)),
        localDeltaSignal.Publish);

      // The track maps progress to a signed distance. Its sign drives the direction below and its
      // magnitude drives the summary bars.
      var distanceObservable = ObservableModule.map(FSharpFunc<float, float>.FromConverter(progress =>
        patrolTrack.DistanceToB(progress)), progressObservable);

      // The fields are, in order: direction, distance, frame index, position and progress. A
      // distance above zero means A2B, while zero or below means B2A, which also flips the sprite.
      // The frame is ten per unit of progress, truncated to int before Circled, so progress 2.35
      // passes 23.
      var unit = new PatrolSignals<IObservable<Utils3.Direction>, IObservable<float>, IObservable<int>, IObservable<Vector2>, IObservable<float>>(
        ObservableModule.map(FSharpFunc<float, Utils3.Direction>.FromConverter(distance =>
             distance > 0.0f ? Utils3.Direction.A2B : Utils3.Direction.B2A),
            distanceObservable),
        distanceObservable,
        ObservableModule.map(FSharpFunc<float, int>.FromConverter(p => props.Lines.Walk.Circled((int)(10.0f * p))),
                             progressObservable),
        ObservableModule.map(FSharpFunc<float, Vector2>.FromConverter(distanceToB =>
                                                                    patrolTrack.PositionOf(distanceToB)),
                             distanceObservable),
        progressObservable
      );

      // The body is registered on local before it goes under center, so disposing local also
      // disposes the node. Its position then follows the Position signal.
      var body = new Node2D();
      Godot.Utils.DisposeWith(body, local);
      center.AddChild(body);
      Utils2.BindPosition(body, Utils2.BindTo<Vector2>(local, unit.Position));

      // On each frame this node's _process callback narrows the delta from double to float and
      // triggers localDeltaSignal. It is the one place that drives every signal above.
      var process = Godot.Utils.GD.Implements._process(FSharpFunc<Godot.Implements.Implement_Process, FSharpFunc<double, Unit>>.FromConverter(_ => FSharpFunc<double, Unit>.FromConverter(delta =>
      {
        localDeltaSignal.Trigger((float)delta);
        return null;
      })));

      // Nearest filtering keeps pixel edges sharp under the tenfold scale. Frame and horizontal
      // flip are bound through local, in the same way as the position.
      var sprite = new Godot.Sprite2D { Name = "Sprite" };
      Utils0.ApplySpritesheet(sprite, props.Styles.Outlined);
      sprite.TextureFilter = Godot.CanvasItem.TextureFilterEnum.Nearest;
      sprite.Scale = Vector2.One * 10.0f;
      Utils2.BindFrame(sprite, Utils2.BindTo<int>(local, unit.Frame));
      Utils2.BindFlipH(sprite, Utils2.BindTo<bool>(local, ObservableModule.map(FSharpFunc<Utils3.Direction, bool>.FromConverter(p => p.IsB2A), unit.Direction)));

      // The body gets the process node and the sprite as children. The process node must stay in
      // the tree for any movement to happen.
      return new PatrolFolk<CompositeDisposable, PatrolSignals<IObservable<Utils3.Direction>, IObservable<float>, IObservable<int>, IObservable<Vector2>, IObservable<float>>, Folk<FolkLines<Utils0.SpritesheetLine, Utils0.SpritesheetLine, Utils0.SpritesheetLine>, string, string, FolkStyles<Utils0.Spritesheet, Utils0.Spritesheet>>, Node2D>(
        local, unit, props,
        Godot.Utils.NodeExt.WithChildren<Node2D, Node>(body, FSharpList<Node>.Cons(process, FSharpList<Node>.Cons(sprite, FSharpList<Node>.Empty))));
    }


    [Serializable]
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
    public class Summary
    {

      /// <summary>
      /// Returns the toggle, the divider and the slot for the caller to place. mason and goodspeed
      /// are only passed on to SummaryToggle.
      /// </summary>
      [global::Microsoft.FSharp.Core.CompilationArgumentCounts(new int[]
      {
      1,
      1,
      1,
      1
      })]
      public static FSharpList<Node> create(CompositeDisposable disposables, Utils1.PatrolTrack.Main patrolTrack, PatrolFolk<CompositeDisposable, PatrolSignals<IObservable<Utils3.Direction>, IObservable<float>, IObservable<int>, IObservable<Vector2>, IObservable<float>>, Folk<FolkLines<Utils0.SpritesheetLine, Utils0.SpritesheetLine, Utils0.SpritesheetLine>, string, string, FolkStyles<Utils0.Spritesheet, Utils0.Spritesheet>>, Node2D> mason, PatrolFolk<CompositeDisposable, PatrolSignals<IObservable<Utils3.Direction>, IObservable<float>, IObservable<int>, IObservable<Vector2>, IObservable<float>>, Folk<FolkLines<Utils0.SpritesheetLine, Utils0.SpritesheetLine, Utils0.SpritesheetLine>, string, string, FolkStyles<Utils0.Spritesheet, Utils0.Spritesheet>>, Node2D> goodspeed)
      {

        var builder = new ListCollector<Node>();

        // Carries the button's pressed state to the SummaryToggle subscriber that is added at the
        // end.
        var visibilityChangeSignal = new FSharpEvent<bool>();

        // FocusMode None stops the button from taking keyboard focus when it is clicked.
        var visibilityToggle = new CheckButton
        {
          Text = "Показывать сводку",
          FocusMode = Godot.Control.FocusModeEnum.None
        };
        // The handler is registered through disposables and reads ButtonPressed from the button
        // itself, so each toggle sends the button's new state.
        Signals.OnToggled(visibilityToggle, Signals.HandleSignal<BaseButton, Unit>(disposables, FSharpFunc<BaseButton, FSharpFunc<Unit, Unit>>.FromConverter(btn => FSharpFunc<Unit, Unit>.FromConverter(_ =>
        {
          visibilityChangeSignal.Trigger(btn.ButtonPressed);
          return null;
        }))));

        builder.Add(visibilityToggle);



        // Vector2.Down times 4 is (0, 4), which gives a divider at least 4 pixels tall. Color is a
        // struct, so alpha is set on a local copy and the copy is assigned back.
        var hline = new Godot.ColorRect { CustomMinimumSize = Vector2.Down * 4.0f };
        var hlineColor = Godot.Colors.White;
        hlineColor.A = 0.2f;
        hline.Color = hlineColor;

        builder.Add(hline);

        Godot.MarginContainer slot;
        {
          var x = new Godot.MarginContainer();
          new Utils1.Margin(0).Apply(x);
          slot = x;
        }

        builder.Add(slot);


        // This is a mutable ref rather than a plain value, so SummaryToggle and
        // Sample4.OnVisibilityChanged share one cell. If its contents are replaced, the next read
        // sees the replacement.
        var local = new FSharpRef<CompositeDisposable>(Signals.CreateChildDisposable(disposables));

        // Only the initial contents go through setupSlot here.
        setupSlot(slot, local.contents);

        // The subscription sits on the parent disposables, so it outlives any swap of the ref's
        // contents.
        disposables.Add(ObservableModule.subscribe<bool>(
          new SummaryToggle(disposables, patrolTrack, mason, goodspeed, slot, local),
          visibilityChangeSignal.Publish));


        // Close yields the nodes in the order they were added: toggle, divider, slot.
        return builder.Close();
      }
    }

    [Serializable]
    internal sealed partial class SummaryToggle : FSharpFunc<bool, Unit>
    {
      /// <summary>
      /// State captured for the toggle callback. local is the same ref cell that Summary.create
      /// built.
      /// </summary>
      public CompositeDisposable disposables;
      public Utils1.PatrolTrack.Main patrolTrack;
      public PatrolFolk<CompositeDisposable, PatrolSignals<IObservable<Utils3.Direction>, IObservable<float>, IObservable<int>, IObservable<Vector2>, IObservable<float>>, Folk<FolkLines<Utils0.SpritesheetLine, Utils0.SpritesheetLine, Utils0.SpritesheetLine>, string, string, FolkStyles<Utils0.Spritesheet, Utils0.Spritesheet>>, Node2D> mason;
      public PatrolFolk<CompositeDisposable, PatrolSignals<IObservable<Utils3.Direction>, IObservable<float>, IObservable<int>, IObservable<Vector2>, IObservable<float>>, Folk<FolkLines<Utils0.SpritesheetLine, Utils0.SpritesheetLine, Utils0.SpritesheetLine>, string, string, FolkStyles<Utils0.Spritesheet, Utils0.Spritesheet>>, Node2D> goodspeed;
      public Godot.MarginContainer slot;
      public FSharpRef<CompositeDisposable> local;

      internal SummaryToggle(CompositeDisposable disposables, Utils1.PatrolTrack.Main patrolTrack, PatrolFolk<CompositeDisposable, PatrolSignals<IObservable<Utils3.Direction>, IObservable<float>, IObservable<int>, IObservable<Vector2>, IObservable<float>>, Folk<FolkLines<Utils0.SpritesheetLine, Utils0.SpritesheetLine, Utils0.SpritesheetLine>, string, string, FolkStyles<Utils0.Spritesheet, Utils0.Spritesheet>>, Node2D> mason, PatrolFolk<CompositeDisposable, PatrolSignals<IObservable<Utils3.Direction>, IObservable<float>, IObservable<int>, IObservable<Vector2>, IObservable<float>>, Folk<FolkLines<Utils0.SpritesheetLine, Utils0.SpritesheetLine, Utils0.SpritesheetLine>, string, string, FolkStyles<Utils0.Spritesheet, Utils0.Spritesheet>>, Node2D> goodspeed, Godot.MarginContainer slot, FSharpRef<CompositeDisposable> local)
      {
        this.disposables = disposables;
        this.patrolTrack = patrolTrack;
        this.mason = mason;
        this.goodspeed = goodspeed;
        this.slot = slot;
        this.local = local;
      }

      /// <summary>
      /// Every change is first handed to Sample4.OnVisibilityChanged, and a hide ends there. On a
      /// show, local.contents is read after that call, so the new bars bind to whatever disposable
      /// the ref holds at that point.
      /// </summary>
      public override Unit Invoke(bool isVisible)
      {
        Sample4.OnVisibilityChanged(disposables, mason, goodspeed, slot, local, isVisible);
        if (!isVisible)
          return null;
        // GetChild with -1 takes the last child, which is expected to be a VBoxContainer. The bars
        // are appended to it.
        var panels = slot.GetChild<Godot.VBoxContainer>(-1);
        foreach (var unit in new[] { mason, goodspeed })
        {
          // Each bar's maximum is the track's Distance. The signed distance is turned into its
          // magnitude, so -30 and 30 both fill the bar to 30.
          var bar = new Godot.ProgressBar { MaxValue = patrolTrack.Distance };
          BindValue(bar, Utils2.BindTo<double>(local.contents, ObservableModule.map(
            FSharpFunc<float, double>.FromConverter(distance => Math.Abs(distance)), unit.Events.Distance)));
          panels.AddChild(bar);
        }
        return null;
      }
    }
  }
  /// <summary>
  /// Sample5 calls BindValue and setupSlot unqualified through its using static directive.
  /// </summary>
  [global::Microsoft.FSharp.Core.AutoOpen]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Module)]
  public static class Utils5
  {

    [global::Microsoft.FSharp.Core.CompilationArgumentCounts(new int[]
    {
      1,
      1
    })]
    public static void BindValue(Godot.Range _this, Utils2.Binding.Main<double> binding)
    {
      // Hands the binding a setter that writes each value into the range through SetValue. The
      // binding decides when that setter runs.
      binding.ConsumeSetter.Invoke(FSharpFunc<double, Unit>.FromConverter(v => { _this.SetValue(v); return null; }));
    }

    /// The slot stays hidden, and so empty on screen, until the disposables go.
    public static void setupSlot(Godot.Control slot, CompositeDisposable disposables)
    {
      slot.Visible = false;
      disposables.Add(AutoUtils.IDisposable.create(FuncConvert.FromAction(() => { slot.Visible = true; })));
    }
  }
}
