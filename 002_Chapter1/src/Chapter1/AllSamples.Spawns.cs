/*
 * Builds the scenes of the chapter's samples. Each SpawnSampleN singleton is an F# function of a
 * host node and a CompositeDisposable. It calls CreateScene to put a centred Control with markers
 * A and B under the node, then passes the returned centre and track to that sample's own builder.
 * Samples 3 to 9 also add a bottom panel of summary nodes. ShowSpritesheets, ToggledSummary and
 * DirectionPanel build the parts used by samples 0, 4 and 3, and each is handed the same
 * CompositeDisposable as the scene.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reactive.Disposables;
using Godot;
using Godot.Implements;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using ObservableModule = FSharp.Control.Reactive.ObservableModule;

namespace Chapter1
{
    using SampleItem = Sample<ImageTexture, string, FSharpFunc<Node, FSharpFunc<CompositeDisposable, Unit>>>;
    using FolkUnit = Folk<FolkLines<Utils0.SpritesheetLine, Utils0.SpritesheetLine, Utils0.SpritesheetLine>, string, string, FolkStyles<Utils0.Spritesheet, Utils0.Spritesheet>>;
    using UnitScene = PatrolFolk<CompositeDisposable, PatrolSignals<IObservable<Utils3.Direction>, IObservable<float>, IObservable<int>, IObservable<Vector2>, IObservable<float>>, Folk<FolkLines<Utils0.SpritesheetLine, Utils0.SpritesheetLine, Utils0.SpritesheetLine>, string, string, FolkStyles<Utils0.Spritesheet, Utils0.Spritesheet>>, Node2D>;

    public static partial class AllSamples
    {
        /// The centre of every sample, freed with its disposables, and the track between its points A and B.
        internal static Tuple<Control, Utils1.PatrolTrack.Main> CreateScene(Node node, CompositeDisposable disposables)
        {
            Control center = Utils.ControlExts.GrowToCenter(new Control());
            center.Name = "Center";
            // Everything a sample later adds under center shares the centre's lifetime through
            // this call.
            Utils.DisposeWith(center, disposables);
            var a = new Marker2D();
            a.Name = "A";
            // A sits at (-300, 0) and B at (300, 0) in the centre's local coordinates, 600 px
            // apart, and the track and ShowSpritesheets use these local positions.
            a.Position = Vector2.Left * 300f;
            var b = new Marker2D();
            b.Name = "B";
            b.Position = Vector2.Right * 300f;
            // The markers become children of the centre before the centre enters the node, so A
            // and B are already in place when the centre joins the tree.
            node.AddChild(Utils.NodeExt.WithChildren<Control, Marker2D>(center, ListModule.OfArray(new[] { a, b })), false, Node.InternalMode.Disabled);
            return Tuple.Create(center, new Utils1.PatrolTrack.Main(a, b));
        }

        /// Both spritesheets of a folk cycling its walk, with its name and nickname under them.
        internal static void ShowSpritesheets(CompositeDisposable disposables, Control center, Vector2 position, FolkUnit folk)
        {
            var deltaSource = new FSharpEvent<float>();
            // The frame is derived from elapsed time. scanInit sums every delta from 0, the sum
            // times 10 is truncated to a step, and Circled wraps that step into the walk line. For
            // example, after 0.57 s the step is 5, and a walk of Length 4 on Row 2 gives 2 * 6 + 1
            // = 13, so the walk runs at 10 frames a second.
            IObservable<int> frame = ObservableModule.map(
                FuncConvert.FromFunc<float, int>(time => folk.Lines.Walk.Circled((int)(10f * time))),
                ObservableModule.scanInit(0f, FuncConvert.FromFunc<float, float, float>((x, y) => x + y), deltaSource.Publish));
            // The process node feeds each frame's delta into deltaSource; without it the scan gets
            // no values and no frame is emitted. It is a child of center, so it goes with the
            // scene.
            center.AddChild(Utils.GD.Implements._process(FuncConvert.FromAction<Implement_Process, double>((_, delta) => deltaSource.Trigger((float)delta))));
            var shift = Vector2.Left * 100f;
            // The normal sheet is placed first, on the left (shift -100), and the outlined one on
            // the right (+100).
            foreach (Utils0.Spritesheet spritesheet in new[] { folk.Styles.Normal, folk.Styles.Outlined })
            {
                var sprite = new Sprite2D();
                Utils0.ApplySpritesheet(sprite, spritesheet);
                // Nearest filtering keeps texels sharp under the tenfold scale on the next line.
                sprite.TextureFilter = CanvasItem.TextureFilterEnum.Nearest;
                sprite.Scale = Vector2.One * 10f;
                sprite.Position = position + shift;
                // Each sprite subscribes separately. In Rx each subscription to a scan keeps its
                // own running sum from 0, and both sums are fed the same deltas, so the two
                // sprites show the same frame.
                Utils2.BindFrame(sprite, Utils2.BindTo(disposables, frame));
                center.AddChild(sprite);
                // Negating the shift puts the second sheet on the other side of position.
                shift = -shift;
            }
            var label = new Label();
            label.Text = $"{folk.Name}\n{folk.Nickname}";
            label.HorizontalAlignment = HorizontalAlignment.Center;
            // The label's position is 200 px below the given position, under both sprites.
            label.Position = position + Vector2.Down * 200f;
            center.AddChild(label);
        }

        /// Sample 4's summary: the toggle, a line and the slot that Sample4.OnVisibilityChanged fills.
        internal static FSharpList<Node> ToggledSummary(CompositeDisposable disposables, UnitScene mason, UnitScene goodspeed)
        {
            // Carries each new visibility from the toggle handler to the subscription further
            // down, so the toggle code and OnVisibilityChanged never call each other directly.
            var visibilityChange = new FSharpEvent<bool>();
            var toggle = new CheckButton();
            toggle.Text = "Показывать сводку";
            // With FocusMode None the toggle never holds keyboard focus.
            toggle.FocusMode = Control.FocusModeEnum.None;
            Signals.OnToggled(toggle, Signals.HandleSignal<BaseButton, Unit>(disposables,
                FuncConvert.FromAction<BaseButton, Unit>((btn, _) => Sample4.OnToggled(visibilityChange, btn))));
            var hline = new ColorRect();
            // Vector2.Down * 4 is (0, 4): a minimum height of 4 px, with the width left to the
            // container it ends up in.
            hline.CustomMinimumSize = Vector2.Down * 4f;
            // White at 20 % opacity.
            hline.Color = new Color(1f, 1f, 1f, 0.2f);
            var slot = new MarginContainer();
            new Utils1.Margin(0).Apply(slot);
            // A ref cell, not a plain value: OnVisibilityChanged receives the cell itself, so
            // whatever it stores there is what its next call reads.
            var local = new FSharpRef<CompositeDisposable>(Signals.CreateChildDisposable(disposables));
            // The slot is set up once, with the first child disposable, before any toggle happens.
            Utils5.setupSlot(slot, local.contents);
            // The subscription is kept in the outer disposables, so it lasts as long as the sample
            // rather than the slot's local disposable.
            disposables.Add(ObservableModule.subscribe(FuncConvert.FromAction<bool>(isVisible =>
                Sample4.OnVisibilityChanged(disposables, mason, goodspeed, slot, local, isVisible)), visibilityChange.Publish));
            // Returned in display order (toggle, separator line, slot) and handed on to
            // BottomPanel.create by SpawnSample4.
            return ListModule.OfArray(new Node[] { toggle, hline, slot });
        }

        /// Sample 3's summary: a panel for each folk, coloured by its direction and telling where it goes.
        internal static Node DirectionPanel(CompositeDisposable disposables, UnitScene unit)
        {
            // The stylebox starts in scene colour a, and the binding then sets its background from
            // each direction.
            StyleBoxFlat style = Utils1.PatrolTrack.stylebox(Utils1.SceneColors.a);
            Utils3.BindBgColor(style, Utils2.BindTo(disposables, ObservableModule.map(
                FuncConvert.FromFunc<Utils3.Direction, Color>(Sample3.DirectionColor), unit.Events.Direction)));
            var label = new Label();
            label.HorizontalAlignment = HorizontalAlignment.Center;
            // Text and colour follow the same Direction stream, each through its own subscription
            // held by disposables.
            Utils2.BindText(label, Utils2.BindTo(disposables, ObservableModule.map(
                FuncConvert.FromFunc<Utils3.Direction, string>(direction => Sample3.DirectionCaption(unit, direction)), unit.Events.Direction)));
            var panel = new PanelContainer();
            // The bound background shows only because this stylebox overrides the theme's "panel"
            // stylebox.
            panel.AddThemeStyleboxOverride("panel", style);
            panel.AddChild(new Utils1.Margin(10, 4).Wrap(label));
            return panel;
        }

        /// <summary>
        /// An F# two-argument function object with one shared Instance; Invoke with both arguments
        /// calls Numbered without building a partial application.
        /// </summary>
        [Serializable]
        internal sealed class Numbering : OptimizedClosures.FSharpFunc<int, SampleItem, SampleItem>
        {
            internal static readonly Numbering Instance = new Numbering();

            public override SampleItem Invoke(int index, SampleItem item) => Numbered(index, item);
        }

        /// <summary>
        /// Every spawn function has one shape: build the scene under node, run the sample on its
        /// centre and track, then return null, which is how F# represents unit.
        /// </summary>
        [Serializable]
        internal sealed class SpawnSample0 : OptimizedClosures.FSharpFunc<Node, CompositeDisposable, Unit>
        {
            internal static readonly SpawnSample0 Instance = new SpawnSample0();

            public override Unit Invoke(Node node, CompositeDisposable disposables)
            {
                var (center, track) = CreateScene(node, disposables);
                // Goodspeed is shown at A (-300, 0) and Mason at B (300, 0), so each pair of
                // sheets sits 100 px either side of its marker.
                ShowSpritesheets(disposables, center, track.a.Position, Utils0.MiniFolks.Rock.Goodspeed);
                ShowSpritesheets(disposables, center, track.b.Position, Utils0.MiniFolks.Rock.Mason);
                return null;
            }
        }

        [Serializable]
        internal sealed class SpawnSample1 : OptimizedClosures.FSharpFunc<Node, CompositeDisposable, Unit>
        {
            internal static readonly SpawnSample1 Instance = new SpawnSample1();

            public override Unit Invoke(Node node, CompositeDisposable disposables)
            {
                var (center, track) = CreateScene(node, disposables);
                Sample1.Run(disposables, center, track, null);
                return null;
            }
        }

        [Serializable]
        internal sealed class SpawnSample2 : OptimizedClosures.FSharpFunc<Node, CompositeDisposable, Unit>
        {
            internal static readonly SpawnSample2 Instance = new SpawnSample2();

            public override Unit Invoke(Node node, CompositeDisposable disposables)
            {
                var (center, track) = CreateScene(node, disposables);
                Sample2.Run(disposables, center, track, null);
                return null;
            }
        }

        [Serializable]
        internal sealed class SpawnSample3 : OptimizedClosures.FSharpFunc<Node, CompositeDisposable, Unit>
        {
            internal static readonly SpawnSample3 Instance = new SpawnSample3();

            public override Unit Invoke(Node node, CompositeDisposable disposables)
            {
                var (center, track) = CreateScene(node, disposables);
                // The units come back as (goodspeed, mason), but the panels are listed mason
                // first.
                var (goodspeed, mason) = Sample3.CreatePatrolUnits(disposables, center, track, null);
                center.AddChild(Utils3.BottomPanel.create(new[] { DirectionPanel(disposables, mason), DirectionPanel(disposables, goodspeed) }));
                return null;
            }
        }

        [Serializable]
        internal sealed class SpawnSample4 : OptimizedClosures.FSharpFunc<Node, CompositeDisposable, Unit>
        {
            internal static readonly SpawnSample4 Instance = new SpawnSample4();

            public override Unit Invoke(Node node, CompositeDisposable disposables)
            {
                var (center, track) = CreateScene(node, disposables);
                var (goodspeed, mason) = Sample4.CreateUnits(disposables, center, track, null);
                center.AddChild(Utils3.BottomPanel.create(ToggledSummary(disposables, mason, goodspeed)));
                return null;
            }
        }

        [Serializable]
        internal sealed class SpawnSample5 : OptimizedClosures.FSharpFunc<Node, CompositeDisposable, Unit>
        {
            internal static readonly SpawnSample5 Instance = new SpawnSample5();

            public override Unit Invoke(Node node, CompositeDisposable disposables)
            {
                var (center, track) = CreateScene(node, disposables);
                var (goodspeed, mason) = Sample5.create(disposables, center, track, null);
                // Samples 5 to 8 build their units differently but share this summary, which also
                // takes the track.
                center.AddChild(Utils3.BottomPanel.create(Sample5.Summary.create(disposables, track, mason, goodspeed)));
                return null;
            }
        }

        [Serializable]
        internal sealed class SpawnSample6 : OptimizedClosures.FSharpFunc<Node, CompositeDisposable, Unit>
        {
            internal static readonly SpawnSample6 Instance = new SpawnSample6();

            public override Unit Invoke(Node node, CompositeDisposable disposables)
            {
                var (center, track) = CreateScene(node, disposables);
                var (goodspeed, mason) = Sample6.Apply(disposables, center, track, null);
                center.AddChild(Utils3.BottomPanel.create(Sample5.Summary.create(disposables, track, mason, goodspeed)));
                return null;
            }
        }

        [Serializable]
        internal sealed class SpawnSample7 : OptimizedClosures.FSharpFunc<Node, CompositeDisposable, Unit>
        {
            internal static readonly SpawnSample7 Instance = new SpawnSample7();

            public override Unit Invoke(Node node, CompositeDisposable disposables)
            {
                var (center, track) = CreateScene(node, disposables);
                // Sample7 and Sample8 take the scene without the trailing null argument the other
                // builders receive.
                var (goodspeed, mason) = Sample7.create(disposables, center, track);
                center.AddChild(Utils3.BottomPanel.create(Sample5.Summary.create(disposables, track, mason, goodspeed)));
                return null;
            }
        }

        [Serializable]
        internal sealed class SpawnSample8 : OptimizedClosures.FSharpFunc<Node, CompositeDisposable, Unit>
        {
            internal static readonly SpawnSample8 Instance = new SpawnSample8();

            public override Unit Invoke(Node node, CompositeDisposable disposables)
            {
                var (center, track) = CreateScene(node, disposables);
                var (goodspeed, mason) = Sample8.create(disposables, center, track);
                center.AddChild(Utils3.BottomPanel.create(Sample5.Summary.create(disposables, track, mason, goodspeed)));
                return null;
            }
        }

        [Serializable]
        internal sealed class SpawnSample9 : OptimizedClosures.FSharpFunc<Node, CompositeDisposable, Unit>
        {
            internal static readonly SpawnSample9 Instance = new SpawnSample9();

            public override Unit Invoke(Node node, CompositeDisposable disposables)
            {
                var (center, track) = CreateScene(node, disposables);
                // Sample 9 pairs its units with its own Summary rather than Sample5's.
                var (goodspeed, mason) = Sample9.createUnits(disposables, center, track, null);
                center.AddChild(Utils3.BottomPanel.create(Sample9.Summary.create(disposables, track, mason, goodspeed)));
                return null;
            }
        }
    }
}
