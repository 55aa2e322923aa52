/*
 * Runs the whole game through Scene.Start, with or without user args, and drives it by list
 * signals, key presses and the restart button, as a player would. It checks the sample browser,
 * the sample chosen, restarting, hiding the control panel, quitting, and the message shown for bad
 * args.
 */
using System.Linq;
using Godot;
using Xunit;

namespace Chapter1.Tests;

/// Jobs 1-6: the game as the player starts it.
public class StartTests
{
    /// <summary>
    /// The control panel's title label is the only label whose text starts with this heading.
    /// </summary>
    private static string ShownTitle(SceneTree tree) =>
        tree.Root.All<Label>().Single(label => label.Text.StartsWith("Управление примером")).Text;

    /// <summary>
    /// The panel is found three parents above its title label.
    /// </summary>
    private static PanelContainer ControlPanel(SceneTree tree) =>
        (PanelContainer)tree.Root.All<Label>().Single(label => label.Text.StartsWith("Управление примером"))
            .GetParent().GetParent().GetParent();

    [Fact]
    public void StartsWithTheBrowserListingTheTenSamplesAndRunsTheFirst()
    {
        var tree = Scene.Start();
        tree.Frames(33);
        var list = tree.Root.All<ItemList>().Single();
        Assert.Equal(10, list.ItemCount);
        Assert.Equal("0. Спрайтшиты", list.GetItemText(0));
        Assert.Equal("4. Проецируем по требованию", list.GetItemText(4));
        Assert.Equal("9. Оптимизируем правильно", list.GetItemText(9));
        Assert.NotNull(list.GetItemIcon(9));
        // Sample 0 is selected and running at the start, so after 33 frames its four sprites show
        // frame 11, as in its own sample test.
        Assert.Equal(new[] { 0 }, list.GetSelectedItems());
        Assert.Equal("Управление примером:\n0. Спрайтшиты", ShownTitle(tree));
        Assert.Equal(new[] { 11, 11, 11, 11 }, tree.Root.All<Sprite2D>().Select(sprite => sprite.Frame));
    }

    [Fact]
    public void ChoosesASampleFromTheListOrByItsNumberKey()
    {
        var tree = Scene.Start();
        var list = tree.Root.All<ItemList>().Single();
        // Selecting item 5 by signal changes the title, and the number key 3 both runs sample 3
        // and moves the list selection to it.
        list.EmitSignal("item_selected", 5L);
        Assert.Equal("Управление примером:\n5. Изучаем проекцию детально", ShownTitle(tree));
        tree.Press(Key.Key3);
        Assert.Equal("Управление примером:\n3. Проецируем вовне", ShownTitle(tree));
        Assert.Equal(new[] { 3 }, list.GetSelectedItems());
        tree.Frames(1);
        // Sample 3 has its two walkers after one frame.
        Assert.Equal(2, tree.Root.All<Sprite2D>().Count());
    }

    [Fact]
    public void RestartsTheShownSampleByF5OrItsButton()
    {
        var tree = Scene.Start();
        tree.Press(Key.Key1);
        tree.Frames(33);
        Assert.Equal(-190f, tree.Root.All<Sprite2D>().Single().X(), 0.5f);
        // After F5 and one frame the walker is back near A: -300 + 200 / 60 = -296.7. The restart
        // button gives the same result.
        tree.Press(Key.F5);
        tree.Frames(1);
        Assert.Equal(-296.7f, tree.Root.All<Sprite2D>().Single().X(), 0.5f);
        tree.Frames(32);
        tree.Root.All<Button>().Single(button => button.Text == "Перезапустить (F5)").EmitSignal("pressed");
        tree.Frames(1);
        Assert.Equal(-296.7f, tree.Root.All<Sprite2D>().Single().X(), 0.5f);
    }

    [Fact]
    public void HidesAndShowsTheSamplesControlPanelByH()
    {
        var tree = Scene.Start();
        Assert.True(ControlPanel(tree).Visible);
        tree.Press(Key.H);
        Assert.False(ControlPanel(tree).Visible);
        // Choosing another sample while the panel is hidden keeps it hidden.
        tree.Press(Key.Key2);
        Assert.False(ControlPanel(tree).Visible);
        tree.Press(Key.H);
        Assert.True(ControlPanel(tree).Visible);
    }

    [Fact]
    public void QuitsByEscape()
    {
        var tree = Scene.Start();
        tree.Frames(1);
        tree.Press(Key.Escape);
        // Escape asks the tree to quit, but the tree object stays valid.
        Assert.True(tree.QuitRequested);
        Assert.True(GodotObject.IsInstanceValid(tree));
    }

    [Fact]
    public void StartsOneSampleByItsNumber()
    {
        // With the single arg 3 only sample 3 runs, with no browser list, and at 33 frames both
        // walkers are still heading for B.
        var tree = Scene.Start("3");
        tree.Frames(33);
        Assert.Empty(tree.Root.All<ItemList>());
        Assert.Equal(new[] { "Мэйсон идёт к точке B", "Гудспид идёт к точке B" }, tree.Root.Captions());
    }

    [Theory]
    [InlineData(new[] { "42" }, "Unexpected sample id: \"42\"")]
    [InlineData(new[] { "-1" }, "Unexpected sample id: \"-1\"")]
    [InlineData(new[] { "1", "2" }, "Unexpected cmdline user args: [\"1\"; \"2\"]")]
    public void ShowsWhatIsWrongWithTheArgs(string[] args, string message)
    {
        var tree = Scene.Start(args);
        // A bad arg, including 42 beyond the ten samples, -1 or more than one arg, shows a single
        // label with the message and no sprites.
        Assert.Equal(message, tree.Root.All<Label>().Single().Text);
        Assert.Empty(tree.Root.All<Sprite2D>());
    }
}
