/*
 * Builds two patrolling units for a Godot scene, plus a panel that can be switched on and off to
 * show where each unit is heading. A process node sends each frame's time into an event. Those
 * times are summed into a progress value, and observables derive from it the distance to point B,
 * the direction, the walk frame and the position, bundled as the unit's model. Nodes are bound to
 * these observables, with their subscriptions held in per-unit or per-toggle disposable groups.
 * Each visibility change drops the previous panel's group, then either resets the slot or rebuilds
 * one colored, labeled panel per unit.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Disposables;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using FSharp.Control.Reactive;
using Godot;
using Godot.Implements;
using static Signals;
using static Chapter1.Utils0;
using static Chapter1.Utils0.MiniFolks;
using static Chapter1.Utils2;
using static Chapter1.Utils3;
using static Godot.Utils;
using UnitModel = Chapter1.PatrolSignals<System.IObservable<Chapter1.Utils3.Direction>, System.IObservable<float>, System.IObservable<int>, System.IObservable<Godot.Vector2>, System.IObservable<float>>;
using UnitProps = Chapter1.Folk<Chapter1.FolkLines<Chapter1.Utils0.SpritesheetLine, Chapter1.Utils0.SpritesheetLine, Chapter1.Utils0.SpritesheetLine>, string, string, Chapter1.FolkStyles<Chapter1.Utils0.Spritesheet, Chapter1.Utils0.Spritesheet>>;
using UnitScene = Chapter1.PatrolFolk<System.Reactive.Disposables.CompositeDisposable, Chapter1.PatrolSignals<System.IObservable<Chapter1.Utils3.Direction>, System.IObservable<float>, System.IObservable<int>, System.IObservable<Godot.Vector2>, System.IObservable<float>>, Chapter1.Folk<Chapter1.FolkLines<Chapter1.Utils0.SpritesheetLine, Chapter1.Utils0.SpritesheetLine, Chapter1.Utils0.SpritesheetLine>, string, string, Chapter1.FolkStyles<Chapter1.Utils0.Spritesheet, Chapter1.Utils0.Spritesheet>>, Godot.Node2D>;

namespace Chapter1 {

public static partial class Sample4 {
    internal static Tuple<UnitScene, UnitScene> CreateUnits(
        System.Reactive.Disposables.CompositeDisposable disposables,
        Godot.Control center,
        Utils1.PatrolTrack.Main patrolTrack,
        Unit unitVar0
    ) {
        // Both units share the track and differ only in props and starting progress, 0 and 2, so
        // they begin at different places along it.
        return Tuple.Create(CreateUnit(disposables, center, patrolTrack, Rock.Goodspeed, 0),
                            CreateUnit(disposables, center, patrolTrack, Rock.Mason, 2));
    }

    internal static UnitScene CreateUnit(
        System.Reactive.Disposables.CompositeDisposable disposables,
        Godot.Control center,
        Utils1.PatrolTrack.Main patrolTrack,
        UnitProps props,
        float initialProgress
    ) {
        // Everything this unit binds or creates is registered in this child group, which is
        // returned as part of the result.
        var local = CreateChildDisposable(disposables);
        var deltaSource = new Microsoft.FSharp.Control.FSharpEvent<float>();
        // Running total of frame deltas, seeded with initialProgress; for example, a start of 2
        // with two ticks of 0.016 gives 2.016 and then 2.032.
        var progress = ObservableModule.scanInit(initialProgress,
            FuncConvert.FromFunc<float, float, float>((x, y) => x + y),
            deltaSource.Publish);
        var distanceToB = ObservableModule.map(FSharpFunc<float, float>.FromConverter(p => patrolTrack.DistanceToB(p)), progress);
        // Direction follows the sign of the distance to B: positive means A2B, and zero or
        // negative counts as B2A. The frame index is progress times ten, truncated and passed to
        // Walk.Circled, so progress 0.35 gives 3.
        var model = new UnitModel(ObservableModule.map(FSharpFunc<float, Direction>.FromConverter(distance => distance > 0 ? Direction.A2B : Direction.B2A), distanceToB),
                                  distanceToB,
                                  ObservableModule.map(FSharpFunc<float, int>.FromConverter(p => props.Lines.Walk.Circled((int)(10 * p))), progress),
                                  ObservableModule.map(FSharpFunc<float, Vector2>.FromConverter(distance => patrolTrack.PositionOf(distance)), distanceToB),
                                  progress);
        var game = new Godot.Node2D();
        // DisposeWith ties this node's lifetime to the unit's group.
        Godot.Utils.DisposeWith(game, local);
        center.AddChild(game);
        BindPosition(game, BindTo(local, model.Position));
        // A node whose per-frame callback narrows the delta from double to float and triggers
        // deltaSource. This is the only place in the code that drives the progress chain.
        var process = Godot.Utils.GD.Implements._process(FuncConvert.FromFunc<Implement_Process, double, Unit>((_arg1, delta) => {
            deltaSource.Trigger((float)delta);
            return null;
        }));
        var sprite = new Godot.Sprite2D();
        sprite.Name = "Sprite";
        ApplySpritesheet(sprite, props.Styles.Outlined);
        // Nearest filtering keeps the pixels sharp at the tenfold scale.
        sprite.TextureFilter = CanvasItem.TextureFilterEnum.Nearest;
        sprite.Scale = Vector2.One * 10;
        BindFrame(sprite, BindTo(local, model.Frame));
        // Mirrors the sprite while the unit walks from B to A.
        BindFlipH(sprite, BindTo(local, ObservableModule.map(FSharpFunc<Direction, bool>.FromConverter(p => p.IsB2A), model.Direction)));

        // The process node and the sprite become children of the unit's node, which is already
        // under center.
        return new UnitScene(local, model, props,
            Godot.Utils.NodeExt.WithChildren<Godot.Node2D, Godot.Node>(game, ListModule.OfArray(new Godot.Node[] { process, sprite })));
    }

    internal static Unit OnToggled(
        Microsoft.FSharp.Control.FSharpEvent<bool> visibilityChange,
        Godot.BaseButton btn
    ) {
        // Forwards the button's pressed state as the new visibility value.
        visibilityChange.Trigger(btn.ButtonPressed);
        return null;
    }

    internal static Unit OnVisibilityChanged(
        System.Reactive.Disposables.CompositeDisposable disposables,
        UnitScene mason,
        UnitScene goodspeed,
        Godot.MarginContainer slot,
        FSharpRef<System.Reactive.Disposables.CompositeDisposable> local,
        bool isVisible
    ) {
        // The previous group is disposed before a fresh one replaces it, so the bindings and
        // container from the last toggle are dropped on every call, whether the panel is being
        // shown or hidden.
        local.Value.Dispose();
        local.Value = CreateChildDisposable(disposables);

        if (isVisible) { } else {
            // Hiding hands the slot and the fresh group to setupSlot and builds no panels.
            Utils5.setupSlot(slot, local.Value);
            return null;
        }

        var localDisposables = local.Value;
        var panels = new List<Godot.Node>();
        // Panels are stacked in this order, with Mason above Goodspeed.
        foreach (var unit in new[] { mason, goodspeed }) {
            var style = Utils1.PatrolTrack.stylebox(Utils1.SceneColors.a);
            // The background uses SceneColors.a while heading B2A and SceneColors.b otherwise; the
            // stylebox starts out with a.
            BindBgColor(style, BindTo(localDisposables, ObservableModule.map(
                FSharpFunc<Direction, Godot.Color>.FromConverter(_arg1 => _arg1.IsB2A ? Utils1.SceneColors.a : Utils1.SceneColors.b),
                unit.Events.Direction)));
            var label = new Label();
            label.HorizontalAlignment = HorizontalAlignment.Center;
            // The text is the unit's name followed by its target point: A when heading B2A,
            // otherwise B.
            BindText(label, BindTo(localDisposables, ObservableModule.map(
                FSharpFunc<Direction, string>.FromConverter(p =>
                    PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<string, string>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Unit, string, string, Tuple<string, string>>("%s идёт к точке %s"))
                    .Invoke(unit.Props.Name).Invoke(p.IsB2A ? "A" : "B")),
                unit.Events.Direction)));
            var margin = new Utils1.Margin(10, 4).Wrap(label);
            var panel = new PanelContainer();
            panel.AddThemeStyleboxOverride("panel", style);
            panel.AddChild(margin);
            panels.Add(panel);
        }

        var container = new Godot.VBoxContainer();
        // Tying the container to this call's group lets the next toggle remove the whole panel
        // stack.
        Godot.Utils.DisposeWith(container, localDisposables);
        var game = Godot.Utils.NodeExt.WithChildren<Godot.VBoxContainer, Godot.Node>(container, ListModule.OfSeq(panels));

        slot.AddChild(game);

        return null;
    }
}

}
