using System;
using System.Collections.Generic;
using System.Reactive.Disposables;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using FSharp.Control.Reactive;
using Godot;
using Godot.Implements;
using static Signals;
using static Utils0;
using static Utils0.MiniFolks;
using static Utils2;
using static Utils3;
using static Godot.Utils;
using UnitModel = MapAndSpritesheetInfo<System.IObservable<Utils3.Direction>, System.IObservable<float>, System.IObservable<int>, System.IObservable<Godot.Vector2>, System.IObservable<float>>;
using UnitProps = PropsWithDef<SpritesheetLines<Utils0.SpritesheetLine, Utils0.SpritesheetLine, Utils0.SpritesheetLine>, string, string, SpritesheetStyles<Utils0.Spritesheet, Utils0.Spritesheet>>;
using UnitScene = MapAndSpritesheetInfoAndParent<System.Reactive.Disposables.CompositeDisposable, MapAndSpritesheetInfo<System.IObservable<Utils3.Direction>, System.IObservable<float>, System.IObservable<int>, System.IObservable<Godot.Vector2>, System.IObservable<float>>, PropsWithDef<SpritesheetLines<Utils0.SpritesheetLine, Utils0.SpritesheetLine, Utils0.SpritesheetLine>, string, string, SpritesheetStyles<Utils0.Spritesheet, Utils0.Spritesheet>>, Godot.Node2D>;

namespace Chapter1 {

public static partial class Sample4 {
    internal static Tuple<UnitScene, UnitScene> CreateUnits(
        System.Reactive.Disposables.CompositeDisposable disposables,
        Godot.Control center,
        Utils1.PatrolTrack.Main patrolTrack,
        Unit unitVar0
    ) {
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
        var local = pt(disposables);
        var deltaSource = new Microsoft.FSharp.Control.FSharpEvent<float>();
        var progressOriginal = ObservableModule.scanInit(initialProgress,
            FuncConvert.FromFunc<float, float, float>((x, y) => x + y),
            deltaSource.Publish);
        var progress = ObservableModule.map(FSharpFunc<float, float>.FromConverter(p => patrolTrack.DistanceToB(p)), progressOriginal);
        var model = new UnitModel(ObservableModule.map(FSharpFunc<float, Direction>.FromConverter(distance => distance > 0 ? Direction.A2B : Direction.B2A), progress),
                                  progress,
                                  ObservableModule.map(FSharpFunc<float, int>.FromConverter(p => props.Lines.Walk.Circled((int)(10 * p))), progressOriginal),
                                  ObservableModule.map(FSharpFunc<float, Vector2>.FromConverter(distanceToB => patrolTrack.PositionOf(distanceToB)), progress),
                                  progressOriginal);
        var game = new Godot.Node2D();
        pj(game, local);
        center.AddChild(game);
        ls(game, ln(local, model.Position));
        var process = Godot.Utils.GD.Implements._process(FuncConvert.FromFunc<Implement_Process, double, Unit>((_arg1, delta) => {
            deltaSource.Trigger((float)delta);
            return null;
        }));
        var sprite = new Godot.Sprite2D();
        sprite.Name = "Sprite";
        mm(sprite, props.Styles.Outlined);
        sprite.TextureFilter = CanvasItem.TextureFilterEnum.Nearest;
        sprite.Scale = Vector2.One * 10;
        lq(sprite, ln(local, model.Frame));
        lr(sprite, ln(local, ObservableModule.map(FSharpFunc<Direction, bool>.FromConverter(p => p.IsB2A), model.Direction)));

        return new UnitScene(local, model, props,
            Godot.Utils.NodeExt.pm<Godot.Node2D, Godot.Node>(game, ListModule.OfArray(new Godot.Node[] { process, sprite })));
    }

    internal static Unit OnToggled(
        Microsoft.FSharp.Control.FSharpEvent<bool> visibilityChange,
        Godot.BaseButton btn
    ) {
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
        local.Value.Dispose();
        local.Value = pt(disposables);

        if (isVisible) { } else {
            kw(slot, local.Value);
            return null;
        }

        var localDisposables = local.Value;
        var panels = new List<Godot.Node>();
        foreach (var unit in new[] { mason, goodspeed }) {
            var style = Utils1.PatrolTrack.stylebox(Utils1.SceneColors.Walking);
            lh(style, ln(localDisposables, ObservableModule.map(
                FSharpFunc<Direction, Godot.Color>.FromConverter(_arg1 => _arg1.IsB2A ? Utils1.SceneColors.Walking : Utils1.SceneColors.Destination),
                unit.Model.Direction)));
            var label = new Label();
            label.HorizontalAlignment = HorizontalAlignment.Center;
            lt(label, ln(localDisposables, ObservableModule.map(
                FSharpFunc<Direction, string>.FromConverter(p =>
                    PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<string, string>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Unit, string, string, Tuple<string, string>>("%s идёт к точке %s"))
                    .Invoke(unit.Props.Name).Invoke(p.IsB2A ? "A" : "B")),
                unit.Model.Direction)));
            var margin = new Utils1.Margin(10, 4).Wrap(label);
            var panel = new PanelContainer();
            panel.AddThemeStyleboxOverride("panel", style);
            panel.AddChild(margin);
            panels.Add(panel);
        }

        var container = new Godot.VBoxContainer();
        pj(container, localDisposables);
        var game = Godot.Utils.NodeExt.pm<Godot.VBoxContainer, Godot.Node>(container, ListModule.OfSeq(panels));

        slot.AddChild(game);

        return null;
    }
}

}
