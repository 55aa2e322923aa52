/*
 * Builds two animated walkers that share one patrol track, each with its own clock. A process node
 * pushes each frame's delta into an event, and a running sum of those deltas becomes the progress
 * stream. Direction, walk frame and screen position are all derived from progress and bound onto a
 * Node2D holder and its Sprite2D. The subjects, bindings and holder are all registered with a
 * child disposable, so disposing that bundle tears down that walker alone.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Godot;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using static Chapter1.Utils0;
using static Chapter1.Utils0.MiniFolks;
using static Chapter1.Utils3;
using UnitModel = Chapter1.PatrolSignals<System.IObservable<Chapter1.Utils3.Direction>, System.IObservable<float>, System.IObservable<int>, System.IObservable<Godot.Vector2>, System.IObservable<float>>;
using UnitProps = Chapter1.Folk<Chapter1.FolkLines<Chapter1.Utils0.SpritesheetLine, Chapter1.Utils0.SpritesheetLine, Chapter1.Utils0.SpritesheetLine>, string, string, Chapter1.FolkStyles<Chapter1.Utils0.Spritesheet, Chapter1.Utils0.Spritesheet>>;
using UnitScene = Chapter1.PatrolFolk<System.Reactive.Disposables.CompositeDisposable, Chapter1.PatrolSignals<System.IObservable<Chapter1.Utils3.Direction>, System.IObservable<float>, System.IObservable<int>, System.IObservable<Godot.Vector2>, System.IObservable<float>>, Chapter1.Folk<Chapter1.FolkLines<Chapter1.Utils0.SpritesheetLine, Chapter1.Utils0.SpritesheetLine, Chapter1.Utils0.SpritesheetLine>, string, string, Chapter1.FolkStyles<Chapter1.Utils0.Spritesheet, Chapter1.Utils0.Spritesheet>>, Godot.Node2D>;

namespace Chapter1
{
    public static class Sample7
    {
        internal static Tuple<UnitScene, UnitScene> create(
            CompositeDisposable disposables,
            Control center,
            Utils1.PatrolTrack.Main patrolTrack)
        {
            // Both walkers use the same track; the second starts at progress 2 instead of 0, so
            // the two are at different points from the first tick.
            var a = create_MiniFolk(disposables, center, patrolTrack, Rock.Goodspeed, 0f);
            var b = create_MiniFolk(disposables, center, patrolTrack, Rock.Mason, 2f);

            return Tuple.Create(a, b);
        }

        internal static UnitScene create_MiniFolk(
            CompositeDisposable disposables,
            Control center,
            Utils1.PatrolTrack.Main patrolTrack,
            UnitProps props,
            float initialProgress)
        {
            // Reassigning the parameter makes every subject and binding below register with this
            // walker's own child bundle, which is also the bundle the returned scene carries.
            disposables = Signals.CreateChildDisposable(disposables);
            var deltaSource = new FSharpEvent<float>();

            // Progress is the running total of deltas seeded with initialProgress: seed 2 plus
            // deltas 0.016 and 0.017 gives 2.016, then 2.033. Scan emits nothing until the first
            // delta arrives, so nothing downstream has a value before the first tick.
            var progress = Utils6.subject(
                disposables,
                deltaSource.Publish.Scan(initialProgress, (x, y) => x + y));

            var distanceToB = Utils6.subject(
                disposables,
                progress.Select(p => patrolTrack.DistanceToB(p)));

            // A distance of exactly zero counts as B2A. The frame index is ten per progress unit,
            // truncated toward zero, so progress 0.35 passes 3 to Circled.
            var main = new UnitModel(
                Utils6.subject(
                    disposables,
                    distanceToB.Select(distance => distance > 0f ? Direction.A2B : Direction.B2A)),
                distanceToB,
                Utils6.subject(
                    disposables,
                    progress.Select(p => props.Lines.Walk.Circled((int)(10f * p)))),
                Utils6.subject(
                    disposables,
                    distanceToB.Select(distance => patrolTrack.PositionOf(distance))),
                progress);

            var canvasLayer = new Node2D();
            // Registering the holder with the bundle before it is added under center ties the
            // node's lifetime to this walker.
            Godot.Utils.DisposeWith(canvasLayer, disposables);
            center.AddChild(canvasLayer, false, Node.InternalMode.Disabled);
            Utils2.BindPosition(canvasLayer, Utils2.BindTo(disposables, main.Position));

            var process = Godot.Utils.GD.Implements._process(
                FuncConvert.FromFunc<Godot.Implements.Implement_Process, double, Unit>((_, delta) =>
                {
                    // Each tick narrows the elapsed seconds from double to float and pushes them
                    // into the event that drives the progress scan.
                    deltaSource.Trigger((float)delta);
                    return null;
                }));

            var sprite = new Sprite2D();
            sprite.Name = "Sprite";
            Utils0.ApplySpritesheet(sprite, props.Styles.Outlined);
            sprite.TextureFilter = CanvasItem.TextureFilterEnum.Nearest;
            // Nearest filtering keeps the tenfold-enlarged pixel art sharp instead of blurred.
            sprite.Scale = Vector2.One * 10f;
            Utils2.BindFrame(sprite, Utils2.BindTo(disposables, main.Frame));
            // The sprite is mirrored while the walker heads from B to A.
            Utils2.BindFlipH(
                sprite,
                Utils2.BindTo(disposables, main.Direction.Select(direction => direction.IsB2A)));

            // The process node and sprite become children of the holder, so the clock and the
            // picture are removed along with it.
            return new UnitScene(
                disposables,
                main,
                props,
                Godot.Utils.NodeExt.WithChildren(canvasLayer, ListModule.OfArray(new Node[] { process, sprite })));
        }
    }
}
