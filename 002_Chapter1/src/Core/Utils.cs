/*
 * Builds a fixed pair of characters once, when this type is initialized. The field initializers
 * run first and fetch two spritesheet lines through Chapter1.Utils0.NextLine. The static
 * constructor then loads two characters with Chapter1.Utils0.LoadCharacter and wraps each into a
 * Folk with a set of default lines. Finally it stores both Folk values as one FolkPair inside a
 * MiniFolkSet.
 */
namespace Chapter1.Startup {
    using Chapter1;
    using Godot;
    using Microsoft.FSharp.Core;
    using System;
    
    internal static class Utils0 {
        /// <summary>
        /// Holds the single pair built in the static constructor: first the Folk for Goodspeed,
        /// then the Folk for Mason.
        /// </summary>
        internal static readonly MiniFolkSet<FolkPair<Folk<FolkLines<Chapter1.Utils0.SpritesheetLine, Chapter1.Utils0.SpritesheetLine, Chapter1.Utils0.SpritesheetLine>, string, string, FolkStyles<Chapter1.Utils0.Spritesheet, Chapter1.Utils0.Spritesheet>>, Folk<FolkLines<Chapter1.Utils0.SpritesheetLine, Chapter1.Utils0.SpritesheetLine, Chapter1.Utils0.SpritesheetLine>, string, string, FolkStyles<Chapter1.Utils0.Spritesheet, Chapter1.Utils0.Spritesheet>>>>
            CharacterPair;
        
        /// <summary>
        /// Three spritesheet lines: the result of NextLine(5) followed by Chapter1.Utils0's Line4
        /// and Line6.
        /// </summary>
        internal static readonly FolkLines<Chapter1.Utils0.SpritesheetLine, Chapter1.Utils0.SpritesheetLine, Chapter1.Utils0.SpritesheetLine> DefaultLines;
        
        /// <summary>
        /// The field is readonly, but the F# ref cell it holds stays mutable, so the int inside can
        /// change after initialization; it starts at 0.
        /// </summary>
        internal static readonly FSharpRef<int> Counter = new(0);
        
        /// <summary>
        /// Field initializers run before the static constructor body, so NextLine is called with 4
        /// and then 6 here before the constructor calls it with 5.
        /// </summary>
        internal static readonly Chapter1.Utils0.SpritesheetLine Line4 = Chapter1.Utils0.NextLine(4), Line6 = Chapter1.Utils0.NextLine(6);
        
        internal static readonly Character<string, string, FolkStyles<Chapter1.Utils0.Spritesheet, Chapter1.Utils0.Spritesheet>>
            Goodspeed;
        
        internal static readonly Character<string, string, FolkStyles<Chapter1.Utils0.Spritesheet, Chapter1.Utils0.Spritesheet>>
            Mason;
        
        internal static int Index;
        
        static Utils0() {
            DefaultLines = new FolkLines<Chapter1.Utils0.SpritesheetLine, Chapter1.Utils0.SpritesheetLine, Chapter1.Utils0.SpritesheetLine>(Chapter1.Utils0.NextLine(5), Chapter1.Utils0.Line4, Chapter1.Utils0.Line6);
            Goodspeed = Chapter1.Utils0.LoadCharacter<string, string>("Гудспид", "Лабораторная крыса", "uid://d4afjvspxy5de", "uid://1xaftj1ltjqy");
            // Each Folk copies name, nickname and styles from Chapter1.Utils0's character member
            // and uses Chapter1.Utils0.DefaultLines, so both Folk values get the same line triple.
            Folk<FolkLines<Chapter1.Utils0.SpritesheetLine, Chapter1.Utils0.SpritesheetLine, Chapter1.Utils0.SpritesheetLine>, string, string, FolkStyles<Chapter1.Utils0.Spritesheet, Chapter1.Utils0.Spritesheet>> first =
                new Folk<FolkLines<Chapter1.Utils0.SpritesheetLine, Chapter1.Utils0.SpritesheetLine, Chapter1.Utils0.SpritesheetLine>, string, string, FolkStyles<Chapter1.Utils0.Spritesheet, Chapter1.Utils0.Spritesheet>>(Chapter1.Utils0.DefaultLines, Chapter1.Utils0.Goodspeed.Name, Chapter1.Utils0.Goodspeed.Nickname, Chapter1.Utils0.Goodspeed.Styles);
            Mason = Chapter1.Utils0.LoadCharacter<string, string>("Мэйсон", "Шестидесятилетний заключённый", "uid://dy1hpkquldid", "uid://brg3xcgglh8td");
            Folk<FolkLines<Chapter1.Utils0.SpritesheetLine, Chapter1.Utils0.SpritesheetLine, Chapter1.Utils0.SpritesheetLine>, string, string, FolkStyles<Chapter1.Utils0.Spritesheet, Chapter1.Utils0.Spritesheet>> second =
                new Folk<FolkLines<Chapter1.Utils0.SpritesheetLine, Chapter1.Utils0.SpritesheetLine, Chapter1.Utils0.SpritesheetLine>, string, string, FolkStyles<Chapter1.Utils0.Spritesheet, Chapter1.Utils0.Spritesheet>>(Chapter1.Utils0.DefaultLines, Chapter1.Utils0.Mason.Name, Chapter1.Utils0.Mason.Nickname, Chapter1.Utils0.Mason.Styles);
            // The set is created with exactly one element, the pair ordered first then second.
            CharacterPair = new MiniFolkSet<FolkPair<Folk<FolkLines<Chapter1.Utils0.SpritesheetLine, Chapter1.Utils0.SpritesheetLine, Chapter1.Utils0.SpritesheetLine>, string, string, FolkStyles<Chapter1.Utils0.Spritesheet, Chapter1.Utils0.Spritesheet>>, Folk<FolkLines<Chapter1.Utils0.SpritesheetLine, Chapter1.Utils0.SpritesheetLine, Chapter1.Utils0.SpritesheetLine>, string, string, FolkStyles<Chapter1.Utils0.Spritesheet, Chapter1.Utils0.Spritesheet>>>>(
                new FolkPair<Folk<FolkLines<Chapter1.Utils0.SpritesheetLine, Chapter1.Utils0.SpritesheetLine, Chapter1.Utils0.SpritesheetLine>, string, string, FolkStyles<Chapter1.Utils0.Spritesheet, Chapter1.Utils0.Spritesheet>>, Folk<FolkLines<Chapter1.Utils0.SpritesheetLine, Chapter1.Utils0.SpritesheetLine, Chapter1.Utils0.SpritesheetLine>, string, string, FolkStyles<Chapter1.Utils0.Spritesheet, Chapter1.Utils0.Spritesheet>>>(first, second));
        }
    }
}
