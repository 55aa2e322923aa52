/*
 * Spritesheets are described as grids with Columns frames per row, and each animation line takes
 * one row. NextLine hands out rows in call order from the shared counter Startup.Utils0.Counter.
 * LoadCharacter sizes both of a character's sheets from that counter's current value, so it counts
 * only the lines taken before it runs. The remaining values re-export ones held in Startup.Utils0.
 */
using System;
using Godot;
using Microsoft.FSharp.Core;

namespace Chapter1;

[CompilationMapping(SourceConstructFlags.Module), AutoOpen]
public static class Utils0
{
    /// Columns of every spritesheet's frame grid: as many as the longest line has frames.
    internal const int Columns = 6;

    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class SpritesheetLine(int row, int length)
    {
        public int Row { get; } = row;
        /// <summary>
        /// Length must be positive, since Circled takes a modulo by it. The double modulo keeps
        /// negative steps inside the row: Row 1, Length 4, step -1 gives 6 + 3 = 9.
        /// </summary>
        public int Length { get; } = length;

        /// Frame number of step i: the steps go round the frames of this line.
        public int Circled(int i) => Row * Columns + (i % Length + Length) % Length;
    }

    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class Spritesheet(Texture2D texture, Vector2I frames)
    {
        public Texture2D Texture { get; } = texture;
        /// <summary>
        /// Columns by rows; ApplySpritesheet copies these into Hframes and Vframes, so
        /// Sprite2D.Frame counts across the grid row by row.
        /// </summary>
        public Vector2I Frames { get; } = frames;
    }

    public static void ApplySpritesheet(Sprite2D sprite, Spritesheet spritesheet)
    {
        sprite.Texture = spritesheet.Texture;
        sprite.Hframes = spritesheet.Frames.X;
        sprite.Vframes = spritesheet.Frames.Y;
    }

    /// A line of the given number of frames on the next free row of the spritesheets.
    public static SpritesheetLine NextLine(int length)
    {
        // Each call reads and then advances the shared counter, so a line's row is the number of
        // NextLine calls made before it.
        FSharpRef<int> counter = Startup.Utils0.Counter;
        var line = new SpritesheetLine(counter.contents, length);
        counter.contents = counter.contents + 1;
        return line;
    }

    public static Character<TName, TNickname, FolkStyles<Spritesheet, Spritesheet>> LoadCharacter<TName, TNickname>(
        TName name, TNickname nickname, string normalUid, string outlinedUid)
    {
        // The row count is the counter's value now, that is, the number of lines taken so far.
        var frames = new Vector2I(Columns, Startup.Utils0.Counter.contents);
        return new Character<TName, TNickname, FolkStyles<Spritesheet, Spritesheet>>(name, nickname,
            new FolkStyles<Spritesheet, Spritesheet>(
                new Spritesheet(ResourceLoader.Load<Texture2D>(normalUid), frames),
                new Spritesheet(ResourceLoader.Load<Texture2D>(outlinedUid), frames)));
    }

    [CompilationMapping(SourceConstructFlags.Value)]
    public static FolkLines<SpritesheetLine, SpritesheetLine, SpritesheetLine> DefaultLines => Startup.Utils0.DefaultLines;

    [CompilationMapping(SourceConstructFlags.Value)]
    public static SpritesheetLine Line4 => Startup.Utils0.Line4;

    [CompilationMapping(SourceConstructFlags.Value)]
    public static SpritesheetLine Line6 => Startup.Utils0.Line6;

    [CompilationMapping(SourceConstructFlags.Value)]
    public static Character<string, string, FolkStyles<Spritesheet, Spritesheet>> Goodspeed => Startup.Utils0.Goodspeed;

    [CompilationMapping(SourceConstructFlags.Value)]
    public static Character<string, string, FolkStyles<Spritesheet, Spritesheet>> Mason => Startup.Utils0.Mason;

    [CompilationMapping(SourceConstructFlags.Module)]
    public static class MiniFolks
    {
        [CompilationMapping(SourceConstructFlags.Module)]
        public static class Rock
        {
            [CompilationMapping(SourceConstructFlags.Value)]
            public static Folk<FolkLines<SpritesheetLine, SpritesheetLine, SpritesheetLine>, string, string, FolkStyles<Spritesheet, Spritesheet>> Goodspeed =>
                Startup.Utils0.CharacterPair.Rock.Goodspeed;

            [CompilationMapping(SourceConstructFlags.Value)]
            public static Folk<FolkLines<SpritesheetLine, SpritesheetLine, SpritesheetLine>, string, string, FolkStyles<Spritesheet, Spritesheet>> Mason =>
                Startup.Utils0.CharacterPair.Rock.Mason;
        }
    }
}
