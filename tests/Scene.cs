using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using Godot;
using Microsoft.FSharp.Core;
using Xunit;

// The stand-in's scene tree and the user args are one per process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Chapter1.Tests;

/// Runs the game, or one sample, in the stand-in's scene tree as the player does.
internal static class Scene
{
    /// <summary>
    /// OS.CmdlineUserArgs is process-wide, which is why tests run one at a time. It is set first,
    /// before the game node joins the tree.
    /// </summary>
    internal static SceneTree Start(params string[] args)
    {
        OS.CmdlineUserArgs = args;
        var tree = new SceneTree();
        tree.Root.AddChild(new SummonFSharp());
        return tree;
    }

    /// Sample `index` of the list spawned into a node of a new tree; returns the sample's centre.
    internal static Control Spawn(int index, out SceneTree tree)
    {
        tree = new SceneTree();
        var node = new Node();
        tree.Root.AddChild(node);
        // The sample's first child must be a Control, or the cast below throws.
        FSharpFunc<Node, CompositeDisposable>.InvokeFast(AllSamples.samples[index].Spawn, node, new CompositeDisposable());
        return (Control)node.GetChild(0);
    }

    internal static void Frames(this SceneTree tree, int count)
    {
        for (int i = 0; i < count; i++)
        {
            // Fixed steps of 1/60 s, so 60 frames are one second of game time.
            tree.Step(1.0 / 60.0);
        }
    }

    internal static void Press(this SceneTree tree, Key key)
    {
        // A press then a release, both pushed straight into the root.
        tree.Root.PushInput(new InputEventKey { Keycode = key, Pressed = true });
        tree.Root.PushInput(new InputEventKey { Keycode = key, Pressed = false });
    }

    internal static IEnumerable<T> All<T>(this Node node) where T : Node
    {
        // Depth-first, each node before its children, in child order; Walkers and Captions indices
        // rely on this.
        foreach (Node child in node.GetChildren())
        {
            if (child is T found)
            {
                yield return found;
            }
            foreach (T inner in child.All<T>())
            {
                yield return inner;
            }
        }
    }

    /// The sprites of the folks that walk, in the order they were made: (Goodspeed, Mason).
    internal static Sprite2D[] Walkers(this Control center) =>
        center.All<Sprite2D>().ToArray();

    /// Where a sprite is in the centre: its own position, or its unit's.
    internal static float X(this Sprite2D sprite) =>
        sprite.Position.X + (sprite.GetParent() is Node2D unit ? unit.Position.X : 0f);

    internal static string[] Captions(this Node node) =>
        node.All<Label>().Select(label => label.Text).ToArray();
}
