using System;
using System.Collections.Generic;
using System.Linq;
using Godot;
using Godot.Implements;


namespace Quataro.Core;

public static class EntryPoint {

    internal static void UnhandledKeyInput(Implement_UnhandledKeyInput self, InputEvent ev) {
        var key = (InputEventKey)ev;
        if (key.Keycode == Key.Escape && key.Pressed && !key.Echo) {
            self.GetTree().Free();
        }
    }

    internal static Action ShowUnexpectedSample(Node node, string sample) => () => {
        var label = new Label();
        label.Text = $"Unexpected sample id: \"{sample}\"";
        node.AddChild(label);
    };

    internal static Action ShowUnexpectedArgs(Node node, IEnumerable<string> other) => () => {
        var label = new Label();
        label.Text = $"Unexpected cmdline user args: [{string.Join("; ", other.Select(arg => $"\"{arg}\""))}]";
        node.AddChild(label);
    };
}
