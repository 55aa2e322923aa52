/*
 * Builds two patrolling sprite units whose whole state is one chain of cached signals driven by
 * the per-frame delta. A processor node pushes each frame's delta into an event, and the deltas
 * are summed into progress. Progress maps to a distance along the patrol track, the distance gives
 * direction and position, and progress also gives the walk-cycle frame. Each derived signal is
 * wrapped in CachePrevious, so a step runs once per upstream change rather than once per
 * subscriber, and its current value can be read directly. The root node's position, the sprite's
 * frame and its horizontal flip are bound to these signals. summarize and toSummaryUnit turn the
 * units into a summary view by re-exposing their signals as plain observables.
 */
#nullable disable
namespace Chapter1
{
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Module)]
    public static class Sample9
    {
        /// <summary>
        /// Creates both units on the same track and under the same center control: Goodspeed starts
        /// at progress 0 and Mason at progress 2, so they start from different progress values and
        /// walk frames.
        /// </summary>
        internal static global::System.Tuple<PatrolFolk<global::System.Reactive.Disposables.CompositeDisposable, PatrolSignals<Utils9.Observable.CachePrevious<Utils3.Direction>, Utils9.Observable.CachePrevious<float>, Utils9.Observable.CachePrevious<int>, Utils9.Observable.CachePrevious<global::Godot.Vector2>, Utils9.Observable.CachePrevious<float>>, Folk<FolkLines<Utils0.SpritesheetLine, Utils0.SpritesheetLine, Utils0.SpritesheetLine>, string, string, FolkStyles<Utils0.Spritesheet, Utils0.Spritesheet>>, global::Godot.Node2D>, PatrolFolk<global::System.Reactive.Disposables.CompositeDisposable, PatrolSignals<Utils9.Observable.CachePrevious<Utils3.Direction>, Utils9.Observable.CachePrevious<float>, Utils9.Observable.CachePrevious<int>, Utils9.Observable.CachePrevious<global::Godot.Vector2>, Utils9.Observable.CachePrevious<float>>, Folk<FolkLines<Utils0.SpritesheetLine, Utils0.SpritesheetLine, Utils0.SpritesheetLine>, string, string, FolkStyles<Utils0.Spritesheet, Utils0.Spritesheet>>, global::Godot.Node2D>> createUnits(global::System.Reactive.Disposables.CompositeDisposable disposables, global::Godot.Control center, Utils1.PatrolTrack.Main patrolTrack, global::Microsoft.FSharp.Core.Unit unitVar0)
        {
            return new global::System.Tuple<PatrolFolk<global::System.Reactive.Disposables.CompositeDisposable, PatrolSignals<Utils9.Observable.CachePrevious<Utils3.Direction>, Utils9.Observable.CachePrevious<float>, Utils9.Observable.CachePrevious<int>, Utils9.Observable.CachePrevious<global::Godot.Vector2>, Utils9.Observable.CachePrevious<float>>, Folk<FolkLines<Utils0.SpritesheetLine, Utils0.SpritesheetLine, Utils0.SpritesheetLine>, string, string, FolkStyles<Utils0.Spritesheet, Utils0.Spritesheet>>, global::Godot.Node2D>, PatrolFolk<global::System.Reactive.Disposables.CompositeDisposable, PatrolSignals<Utils9.Observable.CachePrevious<Utils3.Direction>, Utils9.Observable.CachePrevious<float>, Utils9.Observable.CachePrevious<int>, Utils9.Observable.CachePrevious<global::Godot.Vector2>, Utils9.Observable.CachePrevious<float>>, Folk<FolkLines<Utils0.SpritesheetLine, Utils0.SpritesheetLine, Utils0.SpritesheetLine>, string, string, FolkStyles<Utils0.Spritesheet, Utils0.Spritesheet>>, global::Godot.Node2D>>(createUnit(disposables, center, patrolTrack, Utils0.MiniFolks.Rock.Goodspeed, 0f), createUnit(disposables, center, patrolTrack, Utils0.MiniFolks.Rock.Mason, 2f));
        }

        /// <summary>
        /// Wires a single unit: its signal chain, its node tree and the bindings between them. The
        /// returned PatrolFolk carries the unit's disposables, its cached signals, the props it was
        /// built from, and the root node with its processor and sprite children.
        /// </summary>
        internal static PatrolFolk<global::System.Reactive.Disposables.CompositeDisposable, PatrolSignals<Utils9.Observable.CachePrevious<Utils3.Direction>, Utils9.Observable.CachePrevious<float>, Utils9.Observable.CachePrevious<int>, Utils9.Observable.CachePrevious<global::Godot.Vector2>, Utils9.Observable.CachePrevious<float>>, Folk<FolkLines<Utils0.SpritesheetLine, Utils0.SpritesheetLine, Utils0.SpritesheetLine>, string, string, FolkStyles<Utils0.Spritesheet, Utils0.Spritesheet>>, global::Godot.Node2D> createUnit(global::System.Reactive.Disposables.CompositeDisposable disposables, global::Godot.Control center, Utils1.PatrolTrack.Main patrolTrack, Folk<FolkLines<Utils0.SpritesheetLine, Utils0.SpritesheetLine, Utils0.SpritesheetLine>, string, string, FolkStyles<Utils0.Spritesheet, Utils0.Spritesheet>> props, float initialProgress)
        {
            // Uses the same scale as FrameOfProgress, 10 frame steps per unit of progress, so the
            // cached frame's seed matches what the frame signal computes for the starting
            // progress. With initialProgress 2 this is 20, which is truncated to int and passed to
            // Walk.Circled.
            float startFrame = 10f * initialProgress;
            // Every subscription and binding of this unit goes into this child composite, created
            // from the caller's disposables.
            global::System.Reactive.Disposables.CompositeDisposable unitDisposables = Signals.CreateChildDisposable(disposables);
            // Deltas from the processor node enter the chain here; no signal changes until this
            // event fires.
            global::Microsoft.FSharp.Control.FSharpEvent<float> deltaSource = new global::Microsoft.FSharp.Control.FSharpEvent<float>();
            // Running sum of deltas seeded with initialProgress, e.g. seed 2 with deltas 0.016 and
            // 0.017 yields 2.016 and then 2.033. The scan does not emit its seed, so the cache is
            // given initialProgress explicitly and has a current value before the first frame.
            // Progress only accumulates here and is never reset.
            Utils9.Observable.CachePrevious<float> progress = Utils9.Cache<float>(unitDisposables, initialProgress, global::FSharp.Control.Reactive.ObservableModule.scanInit<float, float>(initialProgress, Sample9.AddFloats.Instance, deltaSource.Publish));
            // Distance is derived from progress through the track, and its seed is the track's
            // distance for the initial progress.
            Utils9.Observable.CachePrevious<float> distanceToB = Utils9.CacheMap<float, float>(unitDisposables, new Sample9.DistanceToBOfProgress(patrolTrack), progress);
            // Direction is seeded from the cached distance's current value. DistinctUntilChanged
            // drops repeated directions, so the direction subject only emits when the sign test
            // flips.
            Utils9.Observable.CachePrevious<Utils3.Direction> direction = Utils9.Cache<Utils3.Direction>(unitDisposables, Sample9.DirectionOfDistance.Instance.Invoke(distanceToB.Previous), global::System.Reactive.Linq.Observable.DistinctUntilChanged<Utils3.Direction>(global::FSharp.Control.Reactive.ObservableModule.map<float, Utils3.Direction>(Sample9.DirectionOfDistance.Instance, distanceToB)));
            // Only distinct frame indices pass, so frame bindings update only when the index
            // changes, e.g. progress 2.31 and 2.38 both scale to 23 and give the same Circled
            // result.
            global::System.IObservable<int> frames = global::System.Reactive.Linq.Observable.DistinctUntilChanged<int>(global::FSharp.Control.Reactive.ObservableModule.map<float, int>(new Sample9.FrameOfProgress(props), progress));
            // The model's slots are, in order: direction, distance, the frame cache seeded with
            // the starting frame, the position mapped from distance, and progress. Every cache
            // here is owned by the unit's composite.
            PatrolSignals<Utils9.Observable.CachePrevious<Utils3.Direction>, Utils9.Observable.CachePrevious<float>, Utils9.Observable.CachePrevious<int>, Utils9.Observable.CachePrevious<global::Godot.Vector2>, Utils9.Observable.CachePrevious<float>> model = new PatrolSignals<Utils9.Observable.CachePrevious<Utils3.Direction>, Utils9.Observable.CachePrevious<float>, Utils9.Observable.CachePrevious<int>, Utils9.Observable.CachePrevious<Godot.Vector2>, Utils9.Observable.CachePrevious<float>>(direction, distanceToB, Utils9.Cache<int>(unitDisposables, props.Lines.Walk.Circled((int) startFrame), frames), Utils9.CacheMap<float, Godot.Vector2>(unitDisposables, new Sample9.PositionOfDistance(patrolTrack), distanceToB), progress);
            global::Godot.Node2D root = new global::Godot.Node2D();
            // The root node is registered with the unit's composite through DisposeWith.
            global::Godot.Utils.DisposeWith(root, unitDisposables);
            // The root becomes an ordinary, non-internal child of the center control.
            center.AddChild(root, false, global::Godot.Node.InternalMode.Disabled);
            // The root's position follows the position signal through a binding held by the unit's
            // composite.
            Utils2.BindPosition(root, Utils2.BindTo<Godot.Vector2>(unitDisposables, model.Position));
            // The processor's process callback forwards each frame's delta into deltaSource, which
            // drives the whole chain.
            global::Godot.Implements.Implement_Process processor = global::Godot.Utils.GD.Implements._process(new Sample9.ProcessDelta(deltaSource));
            global::Godot.Sprite2D sprite = new global::Godot.Sprite2D();
            sprite.Name = "Sprite";
            Utils0.ApplySpritesheet(sprite, props.Styles.Outlined);
            // Nearest filtering keeps texels sharp at the tenfold scale set next.
            sprite.TextureFilter = global::Godot.CanvasItem.TextureFilterEnum.Nearest;
            sprite.Scale = global::Godot.Vector2.One * 10f;
            // The binding reads the cached frame, so the sprite shows the seeded frame before any
            // delta arrives.
            Utils2.BindFrame(sprite, Utils2.BindTo<int>(unitDisposables, model.Frame));
            // The flip is true for B2A, mirroring the sprite while it walks from B toward A.
            Utils2.BindFlipH(sprite, Utils2.BindTo<bool>(unitDisposables, global::FSharp.Control.Reactive.ObservableModule.map<Utils3.Direction, bool>(Sample9.IsReversed.Instance, model.Direction)));
            // The processor and sprite become the root's children, processor first. Godot only
            // processes nodes that are in the scene tree, so deltas flow once the root is
            // attached.
            return new PatrolFolk<global::System.Reactive.Disposables.CompositeDisposable, PatrolSignals<Utils9.Observable.CachePrevious<Utils3.Direction>, Utils9.Observable.CachePrevious<float>, Utils9.Observable.CachePrevious<int>, Utils9.Observable.CachePrevious<global::Godot.Vector2>, Utils9.Observable.CachePrevious<float>>, Folk<FolkLines<Utils0.SpritesheetLine, Utils0.SpritesheetLine, Utils0.SpritesheetLine>, string, string, FolkStyles<Utils0.Spritesheet, Utils0.Spritesheet>>, global::Godot.Node2D>(unitDisposables, model, props, global::Godot.Utils.NodeExt.WithChildren<Godot.Node2D, Godot.Node>(root, Microsoft.FSharp.Collections.FSharpList<Godot.Node>.Cons(processor, Microsoft.FSharp.Collections.FSharpList<Godot.Node>.Cons(sprite, Microsoft.FSharp.Collections.FSharpList<Godot.Node>.Empty))));
        }

        /// <summary>
        /// Builds the summary view from both units.
        /// </summary>
        internal static global::Microsoft.FSharp.Collections.FSharpList<global::Godot.Node> summarize(global::System.Reactive.Disposables.CompositeDisposable disposables, Utils1.PatrolTrack.Main patrolTrack, PatrolFolk<global::System.Reactive.Disposables.CompositeDisposable, PatrolSignals<Utils9.Observable.CachePrevious<Utils3.Direction>, Utils9.Observable.CachePrevious<float>, Utils9.Observable.CachePrevious<int>, Utils9.Observable.CachePrevious<global::Godot.Vector2>, Utils9.Observable.CachePrevious<float>>, Folk<FolkLines<Utils0.SpritesheetLine, Utils0.SpritesheetLine, Utils0.SpritesheetLine>, string, string, FolkStyles<Utils0.Spritesheet, Utils0.Spritesheet>>, global::Godot.Node2D> mason, PatrolFolk<global::System.Reactive.Disposables.CompositeDisposable, PatrolSignals<Utils9.Observable.CachePrevious<Utils3.Direction>, Utils9.Observable.CachePrevious<float>, Utils9.Observable.CachePrevious<int>, Utils9.Observable.CachePrevious<global::Godot.Vector2>, Utils9.Observable.CachePrevious<float>>, Folk<FolkLines<Utils0.SpritesheetLine, Utils0.SpritesheetLine, Utils0.SpritesheetLine>, string, string, FolkStyles<Utils0.Spritesheet, Utils0.Spritesheet>>, global::Godot.Node2D> goodspeed, global::Microsoft.FSharp.Core.Unit unitVar0)
        {
            // toSummaryUnit builds each summary unit from its last argument: mason first, then
            // goodspeed, and Sample5.Summary.create receives them in that order.
            return Sample5.Summary.create(disposables, patrolTrack, Sample9.toSummaryUnit(disposables, patrolTrack, mason, goodspeed, mason), Sample9.toSummaryUnit(disposables, patrolTrack, mason, goodspeed, goodspeed));
        }

        /// <summary>
        /// Re-exposes a unit's cached signals as plain IObservable values and keeps the same
        /// subscriptions, props and node. Each CachePrevious replays its latest value, so summary
        /// subscribers receive the current state at once and share the existing upstream
        /// subscriptions.
        /// </summary>
        internal static PatrolFolk<global::System.Reactive.Disposables.CompositeDisposable, PatrolSignals<global::System.IObservable<Utils3.Direction>, global::System.IObservable<float>, global::System.IObservable<int>, global::System.IObservable<global::Godot.Vector2>, global::System.IObservable<float>>, Folk<FolkLines<Utils0.SpritesheetLine, Utils0.SpritesheetLine, Utils0.SpritesheetLine>, string, string, FolkStyles<Utils0.Spritesheet, Utils0.Spritesheet>>, global::Godot.Node2D> toSummaryUnit(global::System.Reactive.Disposables.CompositeDisposable disposables, Utils1.PatrolTrack.Main patrolTrack, PatrolFolk<global::System.Reactive.Disposables.CompositeDisposable, PatrolSignals<Utils9.Observable.CachePrevious<Utils3.Direction>, Utils9.Observable.CachePrevious<float>, Utils9.Observable.CachePrevious<int>, Utils9.Observable.CachePrevious<global::Godot.Vector2>, Utils9.Observable.CachePrevious<float>>, Folk<FolkLines<Utils0.SpritesheetLine, Utils0.SpritesheetLine, Utils0.SpritesheetLine>, string, string, FolkStyles<Utils0.Spritesheet, Utils0.Spritesheet>>, global::Godot.Node2D> mason, PatrolFolk<global::System.Reactive.Disposables.CompositeDisposable, PatrolSignals<Utils9.Observable.CachePrevious<Utils3.Direction>, Utils9.Observable.CachePrevious<float>, Utils9.Observable.CachePrevious<int>, Utils9.Observable.CachePrevious<global::Godot.Vector2>, Utils9.Observable.CachePrevious<float>>, Folk<FolkLines<Utils0.SpritesheetLine, Utils0.SpritesheetLine, Utils0.SpritesheetLine>, string, string, FolkStyles<Utils0.Spritesheet, Utils0.Spritesheet>>, global::Godot.Node2D> goodspeed, PatrolFolk<global::System.Reactive.Disposables.CompositeDisposable, PatrolSignals<Utils9.Observable.CachePrevious<Utils3.Direction>, Utils9.Observable.CachePrevious<float>, Utils9.Observable.CachePrevious<int>, Utils9.Observable.CachePrevious<global::Godot.Vector2>, Utils9.Observable.CachePrevious<float>>, Folk<FolkLines<Utils0.SpritesheetLine, Utils0.SpritesheetLine, Utils0.SpritesheetLine>, string, string, FolkStyles<Utils0.Spritesheet, Utils0.Spritesheet>>, global::Godot.Node2D> unit)
        {
            PatrolSignals<global::System.IObservable<Utils3.Direction>, global::System.IObservable<float>, global::System.IObservable<int>, global::System.IObservable<global::Godot.Vector2>, global::System.IObservable<float>> model = new PatrolSignals<global::System.IObservable<Utils3.Direction>, global::System.IObservable<float>, global::System.IObservable<int>, global::System.IObservable<global::Godot.Vector2>, global::System.IObservable<float>>(unit.Events.Direction, unit.Events.Distance, unit.Events.Frame, unit.Events.Position, unit.Events.Progress);
            return new PatrolFolk<global::System.Reactive.Disposables.CompositeDisposable, PatrolSignals<global::System.IObservable<Utils3.Direction>, global::System.IObservable<float>, global::System.IObservable<int>, global::System.IObservable<global::Godot.Vector2>, global::System.IObservable<float>>, Folk<FolkLines<Utils0.SpritesheetLine, Utils0.SpritesheetLine, Utils0.SpritesheetLine>, string, string, FolkStyles<Utils0.Spritesheet, Utils0.Spritesheet>>, global::Godot.Node2D>(unit.Subscriptions, model, unit.Props, unit.Node);
        }

        [global::System.Serializable]
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
        public class Summary
        {
            /// <summary>
            /// Public entry for the summary; it passes null for the trailing F# unit argument of
            /// summarize.
            /// </summary>
            [global::Microsoft.FSharp.Core.CompilationArgumentCounts(new int[] {1, 1, 1, 1})]
            public static global::Microsoft.FSharp.Collections.FSharpList<global::Godot.Node> create(global::System.Reactive.Disposables.CompositeDisposable disposables, Utils1.PatrolTrack.Main patrolTrack, PatrolFolk<global::System.Reactive.Disposables.CompositeDisposable, PatrolSignals<Utils9.Observable.CachePrevious<Utils3.Direction>, Utils9.Observable.CachePrevious<float>, Utils9.Observable.CachePrevious<int>, Utils9.Observable.CachePrevious<global::Godot.Vector2>, Utils9.Observable.CachePrevious<float>>, Folk<FolkLines<Utils0.SpritesheetLine, Utils0.SpritesheetLine, Utils0.SpritesheetLine>, string, string, FolkStyles<Utils0.Spritesheet, Utils0.Spritesheet>>, global::Godot.Node2D> mason, PatrolFolk<global::System.Reactive.Disposables.CompositeDisposable, PatrolSignals<Utils9.Observable.CachePrevious<Utils3.Direction>, Utils9.Observable.CachePrevious<float>, Utils9.Observable.CachePrevious<int>, Utils9.Observable.CachePrevious<global::Godot.Vector2>, Utils9.Observable.CachePrevious<float>>, Folk<FolkLines<Utils0.SpritesheetLine, Utils0.SpritesheetLine, Utils0.SpritesheetLine>, string, string, FolkStyles<Utils0.Spritesheet, Utils0.Spritesheet>>, global::Godot.Node2D> goodspeed)
            {
                return Sample9.summarize(disposables, patrolTrack, mason, goodspeed, null);
            }
        }

        /// <summary>
        /// Step function for the progress scan, adding each delta to the accumulator; one shared
        /// instance serves every unit.
        /// </summary>
        [global::System.Serializable]
        internal sealed class AddFloats : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<float, float, float>
        {
            public override float Invoke(float x, float y)
            {
                return x + y;
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal AddFloats()
            {
            }

            internal static readonly Sample9.AddFloats Instance = new Sample9.AddFloats();
        }

        [global::System.Serializable]
        internal sealed class DistanceToBOfProgress : global::Microsoft.FSharp.Core.FSharpFunc<float, float>
        {
            public Utils1.PatrolTrack.Main patrolTrack;

            /// <summary>
            /// Turns progress into the track's distance value through DistanceToB.
            /// </summary>
            public override float Invoke(float progress)
            {
                return this.patrolTrack.DistanceToB(progress);
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal DistanceToBOfProgress(Utils1.PatrolTrack.Main patrolTrack)
            {
                this.patrolTrack = patrolTrack;
            }
        }

        [global::System.Serializable]
        internal sealed class DirectionOfDistance : global::Microsoft.FSharp.Core.FSharpFunc<float, Utils3.Direction>
        {
            /// <summary>
            /// Positive distance means A2B; zero, negative values and NaN all give B2A, e.g. 0.5
            /// gives A2B and 0 gives B2A.
            /// </summary>
            public override Utils3.Direction Invoke(float distance)
            {
                if (distance > 0f)
                    return Utils3.Direction.A2B;
                return Utils3.Direction.B2A;
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal DirectionOfDistance()
            {
            }

            internal static readonly Sample9.DirectionOfDistance Instance = new Sample9.DirectionOfDistance();
        }

        [global::System.Serializable]
        internal sealed class FrameOfProgress : global::Microsoft.FSharp.Core.FSharpFunc<float, int>
        {
            public Folk<FolkLines<Utils0.SpritesheetLine, Utils0.SpritesheetLine, Utils0.SpritesheetLine>, string, string, FolkStyles<Utils0.Spritesheet, Utils0.Spritesheet>> props;

            /// <summary>
            /// Ten frame steps per unit of progress, truncated toward zero: 2.37 gives 23 and -0.35
            /// gives -3, and the index then goes to Walk.Circled.
            /// </summary>
            public override int Invoke(float p)
            {
                Utils0.SpritesheetLine walk = this.props.Lines.Walk;
                float scaled = 10f * p;
                return walk.Circled((int) scaled);
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal FrameOfProgress(Folk<FolkLines<Utils0.SpritesheetLine, Utils0.SpritesheetLine, Utils0.SpritesheetLine>, string, string, FolkStyles<Utils0.Spritesheet, Utils0.Spritesheet>> props)
            {
                this.props = props;
            }
        }

        [global::System.Serializable]
        internal sealed class PositionOfDistance : global::Microsoft.FSharp.Core.FSharpFunc<float, Godot.Vector2>
        {
            public Utils1.PatrolTrack.Main patrolTrack;

            /// <summary>
            /// Gives the track position for a distance value; the root's position binding consumes
            /// it.
            /// </summary>
            public override Godot.Vector2 Invoke(float distanceToB)
            {
                return this.patrolTrack.PositionOf(distanceToB);
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal PositionOfDistance(Utils1.PatrolTrack.Main patrolTrack)
            {
                this.patrolTrack = patrolTrack;
            }
        }

        [global::System.Serializable]
        internal sealed class ProcessDelta : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Godot.Implements.Implement_Process, double, global::Microsoft.FSharp.Core.Unit>
        {
            public global::Microsoft.FSharp.Control.FSharpEvent<float> deltaSource;

            /// <summary>
            /// Godot supplies the delta as a double, which is narrowed to float to match the event
            /// and scan types; the node argument is not read.
            /// </summary>
            public override global::Microsoft.FSharp.Core.Unit Invoke(global::Godot.Implements.Implement_Process _arg1, double delta)
            {
                this.deltaSource.Trigger((float) delta);
                return null;
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal ProcessDelta(global::Microsoft.FSharp.Control.FSharpEvent<float> deltaSource)
            {
                this.deltaSource = deltaSource;
            }
        }

        [global::System.Serializable]
        internal sealed class IsReversed : global::Microsoft.FSharp.Core.FSharpFunc<Utils3.Direction, bool>
        {
            /// <summary>
            /// B2A maps to true, which flips the sprite horizontally.
            /// </summary>
            public override bool Invoke(Utils3.Direction p)
            {
                return p.IsB2A;
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal IsReversed()
            {
            }

            internal static readonly Sample9.IsReversed Instance = new Sample9.IsReversed();
        }
    }
}
