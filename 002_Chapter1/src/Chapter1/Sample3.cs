/*
 * Builds animated patrolling figures for a Godot scene from reactive signals. Each unit owns an
 * event that receives per-frame time deltas. A scan turns those deltas into a running progress
 * value, and the patrol track maps progress to a signed distance to point B. Heading, sprite frame
 * and screen position are all derived from that distance or from progress, then bound to a Node2D
 * and its sprite under a child of the caller's disposable collection, while a process node feeds
 * the event every frame. Two small helpers turn a heading into a scene color or a caption naming
 * the target point.
 */
using System;
using System.Reactive.Disposables;
using ObservableModule = FSharp.Control.Reactive.ObservableModule;
using Godot;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace Chapter1;

public static class Sample3
{
    /// <summary>
    /// Both units share the same track, parent control and disposables but differ in spritesheet
    /// props and starting progress, 0 and 2, so they start at different places on the track; the
    /// Unit argument is ignored.
    /// </summary>
    internal static Tuple<
        PatrolFolk<CompositeDisposable, PatrolSignals<IObservable<Utils3.Direction>, IObservable<float>, IObservable<int>, IObservable<Vector2>, IObservable<float>>, Folk<FolkLines<Utils0.SpritesheetLine, Utils0.SpritesheetLine, Utils0.SpritesheetLine>, string, string, FolkStyles<Utils0.Spritesheet, Utils0.Spritesheet>>, Node2D>,
        PatrolFolk<CompositeDisposable, PatrolSignals<IObservable<Utils3.Direction>, IObservable<float>, IObservable<int>, IObservable<Vector2>, IObservable<float>>, Folk<FolkLines<Utils0.SpritesheetLine, Utils0.SpritesheetLine, Utils0.SpritesheetLine>, string, string, FolkStyles<Utils0.Spritesheet, Utils0.Spritesheet>>, Node2D>
    > CreatePatrolUnits(
        CompositeDisposable disposables,
        Control center,
        Utils1.PatrolTrack.Main patrolTrack,
        Unit _unitVar0
    ) =>
        Tuple.Create(
            CreatePatrolUnit(
                disposables,
                center,
                patrolTrack,
                Utils0.MiniFolks.Rock.Goodspeed,
                0f
            ),
            CreatePatrolUnit(
                disposables,
                center,
                patrolTrack,
                Utils0.MiniFolks.Rock.Mason,
                2f
            )
        );

    internal static PatrolFolk<
        CompositeDisposable,
        PatrolSignals<IObservable<Utils3.Direction>, IObservable<float>, IObservable<int>, IObservable<Vector2>, IObservable<float>>,
        Folk<FolkLines<Utils0.SpritesheetLine, Utils0.SpritesheetLine, Utils0.SpritesheetLine>, string, string, FolkStyles<Utils0.Spritesheet, Utils0.Spritesheet>>,
        Node2D
    > CreatePatrolUnit(
        CompositeDisposable disposables,
        Control center,
        Utils1.PatrolTrack.Main patrolTrack,
        Folk<FolkLines<Utils0.SpritesheetLine, Utils0.SpritesheetLine, Utils0.SpritesheetLine>, string, string, FolkStyles<Utils0.Spritesheet, Utils0.Spritesheet>> props,
        float initialProgress
    )
    {
        // Every binding below and the unit node itself are tied to this child collection rather
        // than directly to the caller's disposables.
        var subscription = Signals.CreateChildDisposable(disposables);
        var deltaSource = new FSharpEvent<float>();
        // Progress is a running sum of frame deltas seeded with initialProgress, so it grows by 1
        // per second: a start of 2 plus three 0.5 s frames gives 3.5. In Rx each subscriber to a
        // scan keeps its own sum, so all subscribers need to attach before the first Trigger for
        // their values to agree.
        IObservable<float> progress = ObservableModule.scanInit(
            initialProgress,
            FuncConvert.FromFunc<float, float, float>((x, y) => x + y),
            deltaSource.Publish
        );
        IObservable<float> distanceToB = ObservableModule.map(
            FSharpFunc<float, float>.FromConverter(k => patrolTrack.DistanceToB(k)),
            progress
        );
        // Fields in order are heading, distance to B, sprite frame, position and raw progress;
        // everything is derived from the single deltaSource.
        var positionNPhase = new PatrolSignals<
            IObservable<Utils3.Direction>,
            IObservable<float>,
            IObservable<int>,
            IObservable<Vector2>,
            IObservable<float>
        >(
            ObservableModule.map(
                FSharpFunc<float, Utils3.Direction>.FromConverter(distance => distance > 0f ? Utils3.Direction.A2B : Utils3.Direction.B2A),
                distanceToB
            ),
            distanceToB,
            ObservableModule.map(
                FSharpFunc<float, int>.FromConverter(p => props.Lines.Walk.Circled((int)(10f * p))),
                progress
            ),
            ObservableModule.map(
                FSharpFunc<float, Vector2>.FromConverter(distance => patrolTrack.PositionOf(distance)),
                distanceToB
            ),
            progress
        );

        // The node is added to center before its position binding is set up.
        var unit = new Node2D();
        Godot.Utils.DisposeWith(unit, subscription);
        center.AddChild(unit, false);
        Utils2.BindPosition(unit, Utils2.BindTo(subscription, positionNPhase.Position));

        // Per-frame hook that converts Godot's double delta to float and pushes it into
        // deltaSource, the only input that ever advances progress; returning null stands for F#
        // unit.
        var processor = Godot.Utils.GD.Implements._process(
            FuncConvert.FromFunc<Godot.Implements.Implement_Process, double, Unit>((_, delta) =>
            {
                deltaSource.Trigger((float)delta);
                return null;
            })
        );

        var sprite = new Sprite2D();
        sprite.Name = "Sprite";
        Utils0.ApplySpritesheet(sprite, props.Styles.Outlined);
        // Nearest filtering avoids blurring the texels at the tenfold scale set next.
        sprite.TextureFilter = CanvasItem.TextureFilterEnum.Nearest;
        sprite.Scale = Vector2.One * 10f;
        Utils2.BindFrame(sprite, Utils2.BindTo(subscription, positionNPhase.Frame));
        // The sprite is mirrored horizontally exactly while the heading is B2A.
        Utils2.BindFlipH(
            sprite,
            Utils2.BindTo(
                subscription,
                ObservableModule.map(FSharpFunc<Utils3.Direction, bool>.FromConverter(p => p.IsB2A), positionNPhase.Direction)
            )
        );

        // Processor and sprite become children of the unit, so the per-frame driver is removed
        // from the tree together with the unit node.
        return new PatrolFolk<
            CompositeDisposable,
            PatrolSignals<IObservable<Utils3.Direction>, IObservable<float>, IObservable<int>, IObservable<Vector2>, IObservable<float>>,
            Folk<FolkLines<Utils0.SpritesheetLine, Utils0.SpritesheetLine, Utils0.SpritesheetLine>, string, string, FolkStyles<Utils0.Spritesheet, Utils0.Spritesheet>>,
            Node2D
        >(
            subscription,
            positionNPhase,
            props,
            Godot.Utils.NodeExt.WithChildren<Node2D, Node>(
                unit,
                FSharpList<Node>.Cons(processor, FSharpList<Node>.Cons(sprite, FSharpList<Node>.Empty))
            )
        );
    }

    /// <summary>
    /// B2A maps to SceneColors.a and A2B to SceneColors.b, matching the point each heading walks
    /// toward.
    /// </summary>
    internal static Color DirectionColor(Utils3.Direction direction) =>
        direction.IsB2A ? Utils1.SceneColors.a : Utils1.SceneColors.b;

    /// <summary>
    /// B2A yields "A" and A2B yields "B"; the Russian text reads "&lt;Name&gt; goes to point
    /// &lt;X&gt;".
    /// </summary>
    internal static string DirectionCaption(
        PatrolFolk<CompositeDisposable, PatrolSignals<IObservable<Utils3.Direction>, IObservable<float>, IObservable<int>, IObservable<Vector2>, IObservable<float>>, Folk<FolkLines<Utils0.SpritesheetLine, Utils0.SpritesheetLine, Utils0.SpritesheetLine>, string, string, FolkStyles<Utils0.Spritesheet, Utils0.Spritesheet>>, Node2D> unit,
        Utils3.Direction direction
    )
    {
        var point = direction.IsB2A ? "A" : "B";
        return $"{unit.Props.Name} идёт к точке {point}";
    }
}
