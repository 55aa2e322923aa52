using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Godot;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Utils0;
using Utils0.MiniFolks;
using Utils3;

namespace Chapter1
{
    public static class Sample8
    {
        internal static Tuple<MiniFolkGetter, MiniFolkGetter> create(
            CompositeDisposable disposables,
            Control center,
            Utils1.PatrolTrack.Main patrolTrack)
        {
            var a = create_MiniFolk(disposables, center, patrolTrack, Rock.Goodspeed, 0f);
            var b = create_MiniFolk(disposables, center, patrolTrack, Rock.Mason, 2f);

            return Tuple.Create(a, b);
        }

        internal static MiniFolkGetter create_MiniFolk(
            CompositeDisposable disposables,
            Control center,
            Utils1.PatrolTrack.Main patrolTrack,
            MiniFolkProps_2Anim props,
            float initialProgress)
        {
            disposables = Signals.newDisposables(disposables);
            var deltaSource = new FSharpEvent<float>();

            var progress = Utils6.track(
                disposables,
                ((IObservable<float>)deltaSource.Publish).Scan(initialProgress, (x, y) => x + y));

            var distanceToB = Utils6.track(
                disposables,
                progress.Select(p => patrolTrack.DistanceToB(p)));

            var main = new MiniFolk(
                Utils6.track(
                    disposables,
                    distanceToB
                        .Select(distance => distance > 0f ? Direction.A2B : Direction.B2A)
                        .DistinctUntilChanged()),
                distanceToB,
                Utils6.track(
                    disposables,
                    progress
                        .Select(p => props.Lines.Walk.Circled((int)(10f * p)))
                        .DistinctUntilChanged()),
                Utils6.track(
                    disposables,
                    distanceToB.Select(distance => patrolTrack.PositionOf(distance))),
                progress);

            var canvasLayer = new Node2D();
            Godot.Utils.disposeWith(canvasLayer, disposables);
            center.AddChild(canvasLayer, false, Node.InternalMode.Disabled);
            Utils2.positionSource(canvasLayer, Utils2.track(disposables, main.Position));

            var process = Godot.Utils.GD.Implements._process(
                FuncConvert.FromFunc<Godot.Implements.Implement_Process, double, Unit>((_, delta) =>
                {
                    deltaSource.Trigger((float)delta);
                    return null;
                }));

            var sprite = new Sprite2D();
            sprite.Name = "Sprite";
            Utils0.applySpritesheet(sprite, props.Styles.Outlined);
            sprite.TextureFilter = CanvasItem.TextureFilterEnum.Nearest;
            sprite.Scale = Vector2.One * 10f;
            Utils2.frameSource(sprite, Utils2.track(disposables, main.Frame));
            Utils2.flipHSource(
                sprite,
                Utils2.track(disposables, main.Direction.Select(direction => direction.IsA2B)));

            return new MiniFolkGetter(
                disposables,
                main,
                props,
                Godot.Utils.NodeExt.add(canvasLayer, ListModule.OfArray(new Node[] { process, sprite })));
        }
    }
}
