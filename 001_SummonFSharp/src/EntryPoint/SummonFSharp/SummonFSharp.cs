/*
 * Godot node that, once ready in the scene tree, passes itself to EntryPoint.summonFSharp.
 */
using Godot;
using GodotPlugins.Game;
using Quataro.Core;

[GlobalClass, Icon("res://FSharpLogo.png")]
public partial class SummonFSharp : Node
{
    public override void _Ready()
    {
        EntryPoint.summonFSharp(this);
    }
}
