/*
 * Spawns two walking characters that patrol the same track, each driven by per-frame time deltas.
 * Instantiate adds each frame's delta to a running progress value. From that progress it derives
 * distance, direction, position and spritesheet frame through the track, and binds those streams
 * onto a Node2D holder and its enlarged Sprite2D. All of one character's subscriptions, its
 * subject and its holder node are registered with a child group of the caller's disposables. Apply
 * calls Instantiate twice, with a different character and starting progress each time.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Godot;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace Chapter1;

[CompilationMapping(SourceConstructFlags.Module)]
public static class Sample6
{
  /// <summary>
  /// Both characters share the caller's disposables, center and track and differ only in props and
  /// starting progress. Goodspeed starts at 0 and Mason at 2, so Mason begins two progress units
  /// further along. The Unit argument is ignored.
  /// </summary>
  internal static Tuple<
      PatrolFolk<
        CompositeDisposable,
        PatrolSignals<
          IObservable<Utils3.Direction>,
          IObservable<float>,
          IObservable<int>,
          IObservable<Vector2>,
          IObservable<float>>,
        Folk<
          FolkLines<
            Utils0.SpritesheetLine,
            Utils0.SpritesheetLine,
            Utils0.SpritesheetLine>,
          string,
          string,
          FolkStyles<
            Utils0.Spritesheet,
            Utils0.Spritesheet>>,
        Node2D>,
      PatrolFolk<
        CompositeDisposable,
        PatrolSignals<
          IObservable<Utils3.Direction>,
          IObservable<float>,
          IObservable<int>,
          IObservable<Vector2>,
          IObservable<float>>,
        Folk<
          FolkLines<
            Utils0.SpritesheetLine,
            Utils0.SpritesheetLine,
            Utils0.SpritesheetLine>,
          string,
          string,
          FolkStyles<
            Utils0.Spritesheet,
            Utils0.Spritesheet>>,
        Node2D>>
    Apply(
      CompositeDisposable disposables,
      Control center, Utils1.PatrolTrack.Main patrolTrack, Unit _) =>
        new Tuple<
          PatrolFolk<
            CompositeDisposable,
            PatrolSignals<
              IObservable<Utils3.Direction>,
              IObservable<float>,
              IObservable<int>,
              IObservable<Vector2>,
              IObservable<float>>,
            Folk<
              FolkLines<
                Utils0.SpritesheetLine,
                Utils0.SpritesheetLine,
                Utils0.SpritesheetLine>,
              string,
              string,
              FolkStyles<
                Utils0.Spritesheet,
                Utils0.Spritesheet>>,
            Node2D>,
          PatrolFolk<
            CompositeDisposable,
            PatrolSignals<
              IObservable<Utils3.Direction>,
              IObservable<float>,
              IObservable<int>,
              IObservable<Vector2>,
              IObservable<float>>,
            Folk<
              FolkLines<
                Utils0.SpritesheetLine,
                Utils0.SpritesheetLine,
                Utils0.SpritesheetLine>,
              string,
              string,
              FolkStyles<
                Utils0.Spritesheet,
                Utils0.Spritesheet>>,
            Node2D>>(
              Instantiate(
                disposables,
                center, patrolTrack,
                Utils0.MiniFolks.Rock.Goodspeed, 0f),
              Instantiate(
                disposables,
                center, patrolTrack,
                Utils0.MiniFolks.Rock.Mason, 2f));

  /// <summary>
  /// Builds one character. The capsule is added to center here, and the processor and sprite are
  /// then handed to WithChildren together with the capsule to form the node stored in the result.
  /// </summary>
  internal
    static PatrolFolk<
      CompositeDisposable,
      PatrolSignals<
        IObservable<Utils3.Direction>,
        IObservable<float>,
        IObservable<int>,
        IObservable<Vector2>,
        IObservable<float>>,
      Folk<
        FolkLines<
          Utils0.SpritesheetLine,
          Utils0.SpritesheetLine,
          Utils0.SpritesheetLine>,
        string,
        string,
        FolkStyles<
          Utils0.Spritesheet,
          Utils0.Spritesheet>>,
      Node2D>
    Instantiate(
      CompositeDisposable disposables,
      Control center, Utils1.PatrolTrack.Main patrolTrack,
      Folk<
        FolkLines<
          Utils0.SpritesheetLine,
          Utils0.SpritesheetLine,
          Utils0.SpritesheetLine>,
        string,
        string,
        FolkStyles<
          Utils0.Spritesheet,
          Utils0.Spritesheet>> props,
      float initialProgress)
  {
    // Everything created below is registered with this child group rather than with disposables
    // directly, so one character's bindings are kept together.
    var patrolSubs =
      Signals.CreateChildDisposable(disposables);

    // Per-frame time source, fired only by the processor node below; it is the sole input that
    // moves the character.
    var deltaSource =
      new FSharpEvent<float>();

    // Running sum of deltas seeded with initialProgress. Scan does not emit the seed itself, so
    // the first value appears after the first frame: seed 2 and delta 0.016 give 2.016. Wrapping
    // it in subject makes every stream below share one accumulator, where each subscriber to a
    // bare Scan would keep its own sum.
    var progressSignal =
      Utils6.subject(
        patrolSubs,
        deltaSource
          .Publish
          .Scan(initialProgress, (x, y) => x + y));

    // The sign of this track distance alone chooses the facing below.
    var distanceSignal =
      progressSignal
        .Select(progress => patrolTrack.DistanceToB(progress));

    // A positive distance gives A2B, while zero or negative gives B2A. The frame is progress times
    // 10 truncated toward zero, so progress 0.37 gives 3.7 and frame 3, which is then passed to
    // the walk line's Circled.
    var eventSignals =
      new PatrolSignals<
        IObservable<Utils3.Direction>,
        IObservable<float>,
        IObservable<int>,
        IObservable<Vector2>,
        IObservable<float>>(

          direction:
            distanceSignal
              .Select(distance => distance > 0
                ? Utils3.Direction.A2B
                : Utils3.Direction.B2A),

          distance:
            distanceSignal,

          frame:
            progressSignal
              .Select(p => 10f * p)
              .Select(frame => (int)frame)
              .Select(
                frame => props
                           .Lines
                           .Walk
                           .Circled(frame)),

          position:
            distanceSignal
              .Select(distanceToB =>
                patrolTrack.PositionOf(distanceToB)),

          progress:
            progressSignal
        );

      var capsule =
        new Node2D();
      // The capsule's lifetime goes to patrolSubs, the same group that holds its bindings, so the
      // node and its streams are released together.
      Godot.Utils.DisposeWith(capsule, patrolSubs);
      center.AddChild(capsule);
      // Position updates move the whole capsule, so the sprite child follows without a position
      // binding of its own.
      Utils2.BindPosition(
        capsule,
        Utils2.BindTo(patrolSubs, eventSignals.Position));

      // This node's process callback fires deltaSource with the frame delta narrowed from double
      // to float, driving every stream above once it runs in the tree.
      var processor =
        Godot.Utils.GD.Implements._process(
          FuncConvert.FromAction<Godot.Implements.Implement_Process, double>(
            (_, delta) => deltaSource.Trigger((float)delta)));

      var sprite =
        new Sprite2D();
      sprite.Name = "Sprite";
      Utils0.ApplySpritesheet(
        sprite,
        props
          .Styles
          .Outlined);
      // Nearest filtering keeps the pixel art sharp when the sprite is scaled up tenfold on the
      // next line.
      sprite.TextureFilter =
        CanvasItem.TextureFilterEnum.Nearest;
      sprite.Scale = Vector2.One * 10f;
      Utils2.BindFrame(
        sprite,
        Utils2.BindTo(
          patrolSubs,
          eventSignals.Frame));
      // The sprite is mirrored horizontally whenever the direction is B2A, so one walk line serves
      // both ways.
      Utils2.BindFlipH(
        sprite,
        Utils2.BindTo(
          patrolSubs,
          eventSignals
            .Direction
            .Select(direction => direction.IsB2A)));

      // The result carries patrolSubs, so a caller can release this character without touching the
      // other one.
      return new
        PatrolFolk<
          CompositeDisposable,
          PatrolSignals<
            IObservable<Utils3.Direction>,
            IObservable<float>,
            IObservable<int>,
            IObservable<Vector2>,
            IObservable<float>>,
          Folk<
            FolkLines<
              Utils0.SpritesheetLine,
              Utils0.SpritesheetLine,
              Utils0.SpritesheetLine>,
            string,
            string,
            FolkStyles<
              Utils0.Spritesheet,
              Utils0.Spritesheet>>,
          Node2D>(
          patrolSubs,
          eventSignals,
          props,
          Godot.Utils.NodeExt.WithChildren<Node2D, Node>(
            capsule,
            ListModule.OfArray(
              new Node[] { processor, sprite })
          ));
    }
}
