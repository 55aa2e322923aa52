/*
 * Spawns each sample from AllSamples.samples into a new tree, as the browser does, steps it at 60
 * frames a second and checks what its walkers and summaries show. A walker moves 200 per second
 * between x = -300 and x = 300, so 33 frames (0.55 s) carry it 110 along the way.
 */
using System;
using System.Linq;
using Godot;
using Xunit;

namespace Chapter1.Tests;

/// Jobs 7-16: each sample spawned from the list as the browser does, and what each lesson shows.
public class SampleTests
{
    /// <summary>
    /// Checks one walker's place within 0.5, together with its frame and whether it is flipped.
    /// </summary>
    private static void Walks(Sprite2D sprite, float x, int frame, bool flipH)
    {
        Assert.Equal(x, sprite.X(), 0.5f);
        Assert.Equal(frame, sprite.Frame);
        Assert.Equal(flipH, sprite.FlipH);
    }

    [Fact]
    public void Sample0ShowsBothSpritesheetsOfEachFolkCyclingItsWalk()
    {
        var center = Scene.Spawn(0, out var tree);
        // After 33 frames every one of the four sprites is on frame 11, and six more frames wrap
        // them round to 6.
        tree.Frames(33);
        var sprites = center.Walkers();
        Assert.Equal(new[] { "uid://d4afjvspxy5de", "uid://1xaftj1ltjqy", "uid://dy1hpkquldid", "uid://brg3xcgglh8td" },
            sprites.Select(sprite => sprite.Texture.ResourcePath));
        Assert.All(sprites, sprite => Assert.Equal(11, sprite.Frame));
        Assert.Equal(new[] { "Гудспид\nЛабораторная крыса", "Мэйсон\nШестидесятилетний заключённый" }, center.Captions());
        tree.Frames(6);
        Assert.All(sprites, sprite => Assert.Equal(6, sprite.Frame));
    }

    [Fact]
    public void Sample1WalksMasonToBAndBack()
    {
        var center = Scene.Spawn(1, out var tree);
        // At 33 frames Mason is at -300 + 110 = -190. After 213 frames (3.55 s) he has reached B
        // at 3 s and come back 110, to 190, flipped.
        tree.Frames(33);
        Walks(center.Walkers().Single(), -190f, 11, false);
        tree.Frames(180);
        Walks(center.Walkers().Single(), 190f, 11, true);
    }

    [Fact]
    public void Sample2WalksBothFolksThroughBindings()
    {
        var center = Scene.Spawn(2, out var tree);
        // At 93 frames (1.55 s) Goodspeed, walking from -300, is at -300 + 310 = 10, while Mason
        // is at 190 on his way back from B.
        tree.Frames(93);
        Walks(center.Walkers()[0], 10f, 9, false);
        Walks(center.Walkers()[1], 190f, 11, true);
    }

    [Fact]
    public void Sample3SummarisesWhereEachGoesFromTheStart()
    {
        var center = Scene.Spawn(3, out var tree);
        tree.Frames(93);
        Walks(center.Walkers()[0], 10f, 9, false);
        Walks(center.Walkers()[1], 190f, 11, true);
        Assert.Equal(new[] { "Мэйсон идёт к точке A", "Гудспид идёт к точке B" }, center.Captions());
        // Each summary label's stylebox sits two parents up, and Mason's panel takes colour a
        // while Goodspeed's takes colour b.
        var colours = center.All<Label>()
            .Select(label => ((StyleBoxFlat)((Control)label.GetParent().GetParent()).GetThemeStylebox("panel")).BgColor);
        Assert.Equal(new[] { Utils1.SceneColors.a, Utils1.SceneColors.b }, colours);
    }

    /// A summary turned on after Mason turned at B: on the cold scan of 4 and 5 it starts over and
    /// disagrees with his sprite; on the cached progress of 6 and 7 it agrees.
    [Theory]
    [InlineData(4, "Мэйсон идёт к точке B", double.NaN)]
    [InlineData(5, "Мэйсон идёт к точке B", 196.7)]
    [InlineData(6, "Мэйсон идёт к точке A", 113.3)]
    [InlineData(7, "Мэйсон идёт к точке A", 113.3)]
    public void LateSummaryRestartsAColdScanAndAgreesWithACachedOne(int sample, string masonCaption, double masonBar)
    {
        var center = Scene.Spawn(sample, out var tree);
        tree.Frames(93);
        // The summary is turned on after frame 93, and one more frame is stepped. Mason then
        // stands at 190 - 3.3 = 186.7, so a bar that agrees with his sprite reads 113.3 left of
        // the 600 way.
        center.All<CheckButton>().Single().ButtonPressed = true;
        tree.Frames(1);
        Assert.True(center.Walkers()[1].FlipH);
        Assert.Equal(masonCaption, center.Captions()[0]);
        var bars = center.All<ProgressBar>().ToArray();
        Assert.Equal(double.IsNaN(masonBar) ? 0 : 2, bars.Length);
        if (bars.Length > 0)
        {
            Assert.Equal(600.0, bars[0].MaxValue, 0.01);
            Assert.Equal(masonBar, bars[0].Value, 0.1);
        }
        // Turning the summary off removes all of its labels.
        center.All<CheckButton>().Single().ButtonPressed = false;
        tree.Frames(1);
        Assert.Empty(center.Captions());
    }

    [Fact]
    public void Sample8LateSummaryStaysEmptyUntilTheDirectionChanges()
    {
        var center = Scene.Spawn(8, out var tree);
        tree.Frames(93);
        center.All<CheckButton>().Single().ButtonPressed = true;
        tree.Frames(1);
        // Right after being turned on, both captions are empty while Mason's bar already reads
        // 113.3.
        Assert.Equal(new[] { "", "" }, center.Captions());
        Assert.Equal(113.3, center.All<ProgressBar>().First().Value, 0.1);
        // After 90 more frames Goodspeed has turned at B, so only his caption is filled in.
        tree.Frames(90);
        Assert.Equal(new[] { "", "Гудспид идёт к точке A" }, center.Captions());
        Assert.True(center.Walkers()[0].FlipH);
    }

    [Fact]
    public void Sample9LateSummaryAgreesAtOnce()
    {
        var center = Scene.Spawn(9, out var tree);
        tree.Frames(93);
        center.All<CheckButton>().Single().ButtonPressed = true;
        // No frame is stepped after turning it on, so the summary agrees at frame 93. The bars
        // read the distance to B: 300 - 190 = 110 for Mason and 300 - 10 = 290 for Goodspeed.
        Assert.Equal(new[] { "Мэйсон идёт к точке A", "Гудспид идёт к точке B" }, center.Captions());
        Assert.Equal(new[] { 110.0, 290.0 }, center.All<ProgressBar>().Select(bar => Math.Round(bar.Value)));
        Walks(center.Walkers()[1], 190f, 11, true);
    }
}
