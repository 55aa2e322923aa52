/*
 * Starts the program from the command-line user args. A child node quits the game on Escape. With
 * no args the sample list opens, one in-range index spawns that sample directly, and anything else
 * shows an error label once the node is ready.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Reactive.Disposables;
using Microsoft.FSharp.Core;
using Godot;
using Godot.Implements;


namespace Quataro.Core;

public static class EntryPoint {

    public static void summonFSharp(Node node) {
        node.AddChild(Utils.GD.Implements._unhandledKeyInput(
            FuncConvert.FromAction<Implement_UnhandledKeyInput, InputEvent>(UnhandledKeyInput)));
        var args = OS.GetCmdlineUserArgs();
        var samples = Chapter1.AllSamples.samples;
        if (args.Length == 0) {
            Chapter1.AllSamples.initWhenReady(node);
        } else if (args.Length > 1) {
            Utils.GD.whenReady(node, FuncConvert.FromAction(ShowUnexpectedArgs(node, args)));
        } else if (int.TryParse(args[0], NumberStyles.None, CultureInfo.InvariantCulture, out var index) && index < samples.Length) {
            FSharpFunc<Node, CompositeDisposable>.InvokeFast(samples[index].Spawn, node, new CompositeDisposable());
        } else {
            Utils.GD.whenReady(node, FuncConvert.FromAction(ShowUnexpectedSample(node, args[0])));
        }
    }

    internal static void UnhandledKeyInput(Implement_UnhandledKeyInput self, InputEvent ev) {
        var key = (InputEventKey)ev;
        // Only the first press of Escape quits; held-key repeats and releases are ignored.
        if (key.Keycode == Key.Escape && key.Pressed && !key.Echo) {
            self.GetTree().Quit();
        }
    }

    internal static Action ShowUnexpectedSample(Node node, string sample) => () => {
        var label = new Label();
        label.Text = $"Unexpected sample id: \"{sample}\"";
        node.AddChild(label);
    };

    internal static Action ShowUnexpectedArgs(Node node, IEnumerable<string> other) => () => {
        var label = new Label();
        // Each arg is quoted and joined with "; ", so a and b give ["a"; "b"].
        label.Text = $"Unexpected cmdline user args: [{string.Join("; ", other.Select(arg => $"\"{arg}\""))}]";
        node.AddChild(label);
    };
}
