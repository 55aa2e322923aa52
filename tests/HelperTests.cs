/*
 * Checks the public helpers one at a time on small Godot nodes, F# functions and Rx subjects, with
 * no sample running. Most facts build their own disposables, dispose them part way, and then check
 * that later signals or values no longer get through. The numbers checked in the patrol and
 * spritesheet facts are traced in the comments next to them, so a change to a speed, a frame line
 * or a track shows up there first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Subjects;
using Godot;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Xunit;

namespace Chapter1.Tests;

/// Jobs 17-21: the public helpers, and the rules the samples rest on.
public class HelperTests
{
    /// <summary>
    /// Builds a patrol track from x = -300 to x = 300 on one row, so the way is 600 long and its
    /// middle is at x = 0.
    /// </summary>
    private static Utils1.PatrolTrack.Main Track() =>
        new Utils1.PatrolTrack.Main(new Marker2D { Position = new Vector2(-300f, 0f) }, new Marker2D { Position = new Vector2(300f, 0f) });

    [Fact]
    public void NodeHelpersAddChildrenWaitForReadyAndLookUpNodes()
    {
        var tree = new SceneTree();
        // WithChildren adds the children in the order given, so child 0 is the Label named
        // "Caption" that the lookups below rely on.
        var parent = Godot.Utils.NodeExt.WithChildren(new Control(), new Node[] { new Label { Name = "Caption" }, new Node2D() });
        Assert.Equal(2, parent.GetChildCount());
        var calls = 0;
        // The parent is not in a tree yet, so whenReady holds the callback instead of running it.
        Godot.Utils.GD.whenReady(parent, FuncConvert.FromAction(() => calls++));
        Assert.Equal(0, calls);
        // Adding the parent, removing it and adding it again still gives one call, so the held
        // callback runs on the first ready only.
        tree.Root.AddChild(parent);
        tree.Root.RemoveChild(parent);
        tree.Root.AddChild(parent);
        Assert.Equal(1, calls);
        // Once the node has been ready, whenReady runs the callback at once, which brings the
        // count to 2.
        Godot.Utils.GD.whenReady(parent, FuncConvert.FromAction(() => calls++));
        Assert.Equal(2, calls);

        // verbose returns an F# Result: the node when the name and type match, NotExists when
        // nothing has that name, and UnexpectedType carrying the found node when the type differs.
        Assert.Same(parent.GetChild(0), Godot.Utils.GetNode.verbose<Label>(parent, "Caption").ResultValue);
        Assert.Equal(Godot.Utils.GetNode.Error.NotExists, Godot.Utils.GetNode.verbose<Label>(parent, "Missing").ErrorValue);
        var wrongType = Godot.Utils.GetNode.verbose<Button>(parent, "Caption").ErrorValue;
        Assert.Equal(Godot.Utils.GetNode.Error.NewUnexpectedType(parent.GetChild(0)), wrongType);
        // safe gives null for a failed lookup, while unsafe throws GetNode.Exception.
        Assert.Null(Godot.Utils.GetNode.safe<Button>(parent, "Caption"));
        Assert.Throws<Godot.Utils.GetNode.Exception>(() => Godot.Utils.GetNode.@unsafe<Label>(parent, "Missing"));

        // GrowToCenter puts the anchors at 0.5 and lets the control grow both ways; only the left
        // anchor, the bottom anchor and the vertical grow are checked.
        var centered = Godot.Utils.ControlExts.GrowToCenter(new PanelContainer());
        Assert.Equal((0.5f, 0.5f, Control.GrowDirection.Both), (centered.AnchorLeft, centered.AnchorBottom, centered.GrowVertical));
        // Vector2.Right is (1, 0), so SetExpand sets Expand on the horizontal size flags only.
        Godot.Utils.SetExpand(centered, Vector2.Right);
        Assert.True(centered.SizeFlagsHorizontal.HasFlag(Control.SizeFlags.Expand));
        Assert.False(centered.SizeFlagsVertical.HasFlag(Control.SizeFlags.Expand));
        // DisposeWith ties the texture to the composite, so disposing the composite frees the
        // texture and IsInstanceValid turns false.
        var resources = new CompositeDisposable();
        var texture = new Texture2D();
        Godot.Utils.DisposeWith(texture, resources);
        resources.Dispose();
        Assert.False(GodotObject.IsInstanceValid(texture));
        // A 2 by 2 grid has 3 by 3 = 9 corner points, while Cells of (2, 1) lists its two cells,
        // (0, 0) then (1, 0).
        Assert.Equal(9, Godot.Utils.Vertices(new Vector2I(2, 2)).Count());
        Assert.Equal(new[] { Vector2I.Zero, Vector2I.Right }, Godot.Utils.Cells(new Vector2I(2, 1)));
    }

    [Fact]
    public void SignalHandlersFollowTheSignalUntilTheirDisposablesGo()
    {
        var button = new CheckButton();
        var disposables = new CompositeDisposable();
        var seen = new List<bool>();
        // HandleSignal keeps the handler connected only while the composite lives; turning the
        // button on adds true.
        Signals.OnToggled(button, Signals.HandleSignal<BaseButton, Unit>(disposables,
            FuncConvert.FromAction<BaseButton, Unit>((btn, _) => seen.Add(btn.ButtonPressed))));
        var list = new ItemList();
        Signals.OnItemSelected(list, Signals.HandleSignal<ItemList, long>(disposables,
            FuncConvert.FromAction<ItemList, long>((_, index) => seen.Add(index == 2))));
        button.ButtonPressed = true;
        list.EmitSignal("item_selected", 2L);
        disposables.Dispose();
        button.ButtonPressed = false;
        list.EmitSignal("item_selected", 2L);
        Assert.Equal(new[] { true, true }, seen);
    }

    [Fact]
    public void OneTimeHandlersEndAfterTheFirstSignal()
    {
        var button = new Button();
        var disposables = new CompositeDisposable();
        var presses = 0;
        var count = FuncConvert.FromAction<BaseButton, Unit>((_, _) => presses++);
        // HandleSignalOnce puts its disposable in the composite, which is why it holds one entry;
        // handleSignalOneTime puts nothing there.
        Signals.OnPressed(button, Signals.HandleSignalOnce<BaseButton, Unit>(disposables, count));
        Signals.OnPressed(button, Signals.IDisposable.handleSignalOneTime<BaseButton, Unit>(count));
        Assert.Single(disposables);
        // The first press runs both handlers, giving 2, and the second press runs neither; the
        // once-handler also leaves the composite empty.
        button.EmitSignal("pressed");
        button.EmitSignal("pressed");
        Assert.Equal(2, presses);
        Assert.Empty(disposables);
    }

    [Fact]
    public void ChildDisposableLeavesItsParentAndGoesWithIt()
    {
        var parent = new CompositeDisposable();
        // Each child disposable is added to the parent, and disposing a child takes it out again,
        // so one child is left.
        var first = Signals.CreateChildDisposable(parent);
        var second = Signals.CreateChildDisposable(parent);
        first.Dispose();
        Assert.Single(parent);
        // Disposing the parent disposes the children still in it.
        parent.Dispose();
        Assert.True(second.IsDisposed);
    }

    [Fact]
    public void DisposablesRunTheirActionOnceAndListHelpersWorkOnTheEnd()
    {
        var runs = 0;
        // The action runs on the first Dispose only, so two calls leave runs at 1.
        var once = AutoUtils.IDisposable.create(FuncConvert.FromAction(() => runs++));
        once.Dispose();
        once.Dispose();
        Assert.Equal(1, runs);

        var inner = new BooleanDisposable();
        var other = new BooleanDisposable();
        // unite disposes every member it was given.
        AutoUtils.IDisposable.unite(new IDisposable[] { inner, other }).Dispose();
        Assert.True(inner.IsDisposed && other.IsDisposed);
        // Wrapped by paranoid, a created disposable still runs its action once across two Dispose
        // calls, so runs goes from 1 to 2.
        var counted = AutoUtils.IDisposable.paranoid(AutoUtils.IDisposable.create(FuncConvert.FromAction(() => runs++)));
        counted.Dispose();
        counted.Dispose();
        Assert.Equal(2, runs);

        var items = new List<int> { 1, 2, 3 };
        // Pop removes and returns the last item (3), Last only reads the new end (2), and two
        // RemoveLast calls empty the list.
        Assert.Equal(3, AutoUtils.Pop(items));
        Assert.Equal(2, AutoUtils.Last(items));
        AutoUtils.RemoveLast(items);
        AutoUtils.RemoveLast(items);
        Assert.True(AutoUtils.IsEmpty(items));
    }

    [Fact]
    public void BindingsSetOnlyChangedValuesUntilTheirDisposablesGo()
    {
        var disposables = new CompositeDisposable();
        var frames = new Subject<int>();
        // A 6 by 3 grid gives 18 frames, so every frame sent below fits the sprite.
        var sprite = new Sprite2D { Hframes = 6, Vframes = 3 };
        var set = new List<int>();
        // The setter is called only when the value changes: 4, 4, 7 sets 4 and 7, and the 9 sent
        // after disposal is never set.
        Utils2.BindTo<int>(disposables, frames).ConsumeSetter.Invoke(FuncConvert.FromAction<int>(set.Add));
        Utils2.BindFrame(sprite, Utils2.BindTo<int>(disposables, frames));
        var bar = new ProgressBar();
        // Observable.Return sends 42 once as soon as it is subscribed, and the bar keeps that
        // value after disposal.
        Utils5.BindValue(bar, Utils2.BindTo<double>(disposables, System.Reactive.Linq.Observable.Return(42.0)));
        frames.OnNext(4);
        frames.OnNext(4);
        frames.OnNext(7);
        disposables.Dispose();
        frames.OnNext(9);
        Assert.Equal(new[] { 4, 7 }, set);
        Assert.Equal(7, sprite.Frame);
        Assert.Equal(42.0, bar.Value);
    }

    /// A late subscriber to a subject sees nothing until the next value; to a cache, the latest at once.
    [Fact]
    public void SubjectsForwardOnlyNewValuesAndCachesReplayTheLatest()
    {
        var disposables = new CompositeDisposable();
        var source = new Subject<float>();
        // The forwarded subject passes on only values that come after a subscription, while the
        // cache starts at 1 and its doubled map starts at 2.
        var forwarded = Utils6.subject(disposables, source);
        var cached = Utils9.Cache(disposables, 1f, source);
        var doubled = Utils9.CacheMap(disposables, FuncConvert.FromFunc<float, float>(x => 2f * x), cached);
        Assert.Equal(2f, doubled.Previous);
        source.OnNext(5f);
        var late = new List<float>();
        // Subscribing after 5 was sent gives nothing from forwarded, 5 from the cache and 10 from
        // the doubled map.
        forwarded.Subscribe(late.Add);
        ((IObservable<float>)cached).Subscribe(late.Add);
        ((IObservable<float>)doubled).Subscribe(late.Add);
        Assert.Equal(new[] { 5f, 10f }, late);
        // The 6 reaches all three subscriptions: 6 from forwarded, 12 from doubled and 6 from the
        // cache.
        source.OnNext(6f);
        Assert.Equal(new[] { 5f, 10f, 6f, 12f, 6f }, late);
        Assert.Equal(6f, cached.Previous);
        // After disposal the 7 reaches none of them, so the count stays at 5.
        disposables.Dispose();
        source.OnNext(7f);
        Assert.Equal(5, late.Count);
    }

    [Fact]
    public void MarginAndBottomPanelWrapTheirChildren()
    {
        var label = new Label();
        // Margin(10, 4) puts 10 on the left and right and 4 on the top and bottom; wrapping makes
        // the margin the label's parent.
        var margin = new Utils1.Margin(10, 4).Wrap(label);
        Assert.Same(margin, label.GetParent());
        Assert.Equal(new[] { 10, 4, 10, 4 },
            new[] { "margin_left", "margin_top", "margin_right", "margin_bottom" }.Select(name => margin.GetThemeConstant(name)));
        // A single value gives every side the same margin, so the bottom margin is 7.
        Assert.Equal(7, new Utils1.Margin(7).AsContainer().GetThemeConstant("margin_bottom"));

        var first = new Label();
        var second = new Button();
        // The panel is placed at (0, 240), and its controls sit in order in a VBoxContainer three
        // levels below it.
        var panel = Utils3.BottomPanel.create(new Control[] { first, second });
        Assert.Equal(new Vector2(0f, 240f), panel.Position);
        var box = first.GetParent();
        Assert.IsType<VBoxContainer>(box);
        Assert.Same(second, box.GetChild(1));
        Assert.Same(panel, box.GetParent().GetParent().GetParent());
    }

    [Fact]
    public void PatrolTrackTurnsAtBAndAtAWithTheSignOfTheWay()
    {
        var track = Track();
        // The signed distance falls at 200 per second: 600 at 0 s, 300 at 1.5 s and 0 at 3 s, when
        // the walker reaches B.
        Assert.Equal(600f, track.Distance);
        Assert.Equal(600f, track.DistanceToB(0f));
        Assert.Equal(300f, track.DistanceToB(1.5f));
        Assert.Equal(0f, track.DistanceToB(3f));
        // Past B the sign turns negative while the walker goes back: 0.5 s gives -100 and 5.95 s
        // gives -590.
        Assert.Equal(-100f, track.DistanceToB(3.5f));
        Assert.Equal(-590f, track.DistanceToB(5.95f), 0.01f);
        // At 6 s the walker is back at A, so the cycle starts again at 600, and 6.5 s gives 500.
        Assert.Equal(600f, track.DistanceToB(6f));
        Assert.Equal(500f, track.DistanceToB(6.5f));
        // PositionOf uses only the size of the distance, so -100 and 100 both give x = 200, which
        // is 100 before B.
        Assert.Equal(new Vector2(200f, 0f), track.PositionOf(-100f));
        Assert.Equal(new Vector2(200f, 0f), track.PositionOf(100f));
        Assert.Equal(Utils1.SceneColors.b, Utils1.PatrolTrack.stylebox(Utils1.SceneColors.b).BgColor);
    }

    [Fact]
    public void CircledStepsStayWithinTheirLineAndTheFrameGrid()
    {
        var line = new Utils0.SpritesheetLine(1, 6);
        // SpritesheetLine(1, 6) covers frames 6 to 11: a step is taken modulo 6 and added to 6, so
        // 13 gives 7 and -1 wraps to 11.
        Assert.Equal(new[] { 6, 11, 6, 7, 11 }, new[] { 0, 5, 6, 13, -1 }.Select(line.Circled));
        var folk = Utils0.MiniFolks.Rock.Mason;
        var grid = folk.Styles.Outlined.Frames;
        var lines = new[] { folk.Lines.Attack, folk.Lines.Idle, folk.Lines.Walk };
        Assert.Equal(new[] { 5, 4, 6 }, lines.Select(l => l.Length));
        foreach (var each in lines)
        {
            // Circling 24 steps reaches exactly Length different frames on each line, and all of
            // them fall inside the style's frame grid.
            var frames = Enumerable.Range(0, 24).Select(each.Circled).Distinct().ToArray();
            Assert.Equal(each.Length, frames.Length);
            Assert.All(frames, frame => Assert.InRange(frame, 0, grid.X * grid.Y - 1));
        }
        var sprite = new Sprite2D();
        // ApplySpritesheet sets Hframes and Vframes to the grid of the chosen style.
        Utils0.ApplySpritesheet(sprite, folk.Styles.Outlined);
        Assert.Equal((grid.X, grid.Y), (sprite.Hframes, sprite.Vframes));
    }

    [Fact]
    public void SceneColorBTakesRedsHueAndDirectionsCompareByTag()
    {
        // Colour b takes DarkRed's hue and DarkBlue's brightness, while colour a is DarkBlue
        // itself.
        Assert.Equal(Colors.DarkRed.H, Utils1.SceneColors.b.H, 0.001f);
        Assert.Equal(Colors.DarkBlue.V, Utils1.SceneColors.b.V, 0.001f);
        Assert.Equal(Colors.DarkBlue, Utils1.SceneColors.a);

        // Directions compare by their tag, so a direction built from 0 equals A2B, A2B sorts
        // before B2A, and any direction is greater than null.
        Assert.Equal(Utils3.Direction.A2B, new Utils3.Direction(0));
        Assert.NotEqual(Utils3.Direction.A2B, Utils3.Direction.B2A);
        Assert.False(Utils3.Direction.B2A.Equals((object)null));
        Assert.True(Utils3.Direction.A2B.CompareTo(Utils3.Direction.B2A) < 0);
        Assert.Equal(1, Utils3.Direction.B2A.CompareTo((Utils3.Direction)null));
        Assert.Equal(new[] { Utils3.Direction.A2B, Utils3.Direction.B2A },
            new[] { Utils3.Direction.B2A, Utils3.Direction.A2B }.OrderBy(direction => direction));
        Assert.True(Utils3.Direction.B2A.IsB2A && !Utils3.Direction.B2A.IsA2B);
    }
}
