namespace c.i {
    using Chapter1;
    using Godot;
    using Microsoft.FSharp.Core;
    using System;
    
    internal static class Utils0 {
        internal static readonly hj<hn<Folk<FolkLines<Chapter1.Utils0.SpritesheetLine, Chapter1.Utils0.SpritesheetLine, Chapter1.Utils0.SpritesheetLine>, string, string, FolkStyles<Chapter1.Utils0.Spritesheet, Chapter1.Utils0.Spritesheet>>, Folk<FolkLines<Chapter1.Utils0.SpritesheetLine, Chapter1.Utils0.SpritesheetLine, Chapter1.Utils0.SpritesheetLine>, string, string, FolkStyles<Chapter1.Utils0.Spritesheet, Chapter1.Utils0.Spritesheet>>>>
            CharacterPair;
        
        internal static readonly FolkLines<Chapter1.Utils0.SpritesheetLine, Chapter1.Utils0.SpritesheetLine, Chapter1.Utils0.SpritesheetLine> DefaultLines;
        
        internal static readonly FSharpRef<int> Counter = new(0);
        
        internal static readonly Chapter1.Utils0.SpritesheetLine Line4 = Chapter1.Utils0.mq(4), Line6 = Chapter1.Utils0.mq(6);
        
        internal static readonly hm<string, string, FolkStyles<Chapter1.Utils0.Spritesheet, Chapter1.Utils0.Spritesheet>>
            Goodspeed;
        
        internal static readonly hm<string, string, FolkStyles<Chapter1.Utils0.Spritesheet, Chapter1.Utils0.Spritesheet>>
            Mason;
        
        internal static int Index;
        
        static Utils0() {
            DefaultLines = new FolkLines<Chapter1.Utils0.SpritesheetLine, Chapter1.Utils0.SpritesheetLine, Chapter1.Utils0.SpritesheetLine>(Chapter1.Utils0.mq(5), Chapter1.Utils0.si, Chapter1.Utils0.sj);
            Goodspeed = Chapter1.Utils0.mn<string, string>("Гудспид", "Лабораторная крыса", "uid://d4afjvspxy5de", "uid://1xaftj1ltjqy");
            Folk<FolkLines<Chapter1.Utils0.SpritesheetLine, Chapter1.Utils0.SpritesheetLine, Chapter1.Utils0.SpritesheetLine>, string, string, FolkStyles<Chapter1.Utils0.Spritesheet, Chapter1.Utils0.Spritesheet>> first =
                new Folk<FolkLines<Chapter1.Utils0.SpritesheetLine, Chapter1.Utils0.SpritesheetLine, Chapter1.Utils0.SpritesheetLine>, string, string, FolkStyles<Chapter1.Utils0.Spritesheet, Chapter1.Utils0.Spritesheet>>(Chapter1.Utils0.sg, Chapter1.Utils0.sk.Name, Chapter1.Utils0.sk.Nickname, Chapter1.Utils0.sk.Styles);
            Mason = Chapter1.Utils0.mn<string, string>("Мэйсон", "Шестидесятилетний заключённый", "uid://dy1hpkquldid", "uid://brg3xcgglh8td");
            Folk<FolkLines<Chapter1.Utils0.SpritesheetLine, Chapter1.Utils0.SpritesheetLine, Chapter1.Utils0.SpritesheetLine>, string, string, FolkStyles<Chapter1.Utils0.Spritesheet, Chapter1.Utils0.Spritesheet>> second =
                new Folk<FolkLines<Chapter1.Utils0.SpritesheetLine, Chapter1.Utils0.SpritesheetLine, Chapter1.Utils0.SpritesheetLine>, string, string, FolkStyles<Chapter1.Utils0.Spritesheet, Chapter1.Utils0.Spritesheet>>(Chapter1.Utils0.sg, Chapter1.Utils0.sl.Name, Chapter1.Utils0.sl.Nickname, Chapter1.Utils0.sl.Styles);
            CharacterPair = new hj<hn<Folk<FolkLines<Chapter1.Utils0.SpritesheetLine, Chapter1.Utils0.SpritesheetLine, Chapter1.Utils0.SpritesheetLine>, string, string, FolkStyles<Chapter1.Utils0.Spritesheet, Chapter1.Utils0.Spritesheet>>, Folk<FolkLines<Chapter1.Utils0.SpritesheetLine, Chapter1.Utils0.SpritesheetLine, Chapter1.Utils0.SpritesheetLine>, string, string, FolkStyles<Chapter1.Utils0.Spritesheet, Chapter1.Utils0.Spritesheet>>>>(
                new hn<Folk<FolkLines<Chapter1.Utils0.SpritesheetLine, Chapter1.Utils0.SpritesheetLine, Chapter1.Utils0.SpritesheetLine>, string, string, FolkStyles<Chapter1.Utils0.Spritesheet, Chapter1.Utils0.Spritesheet>>, Folk<FolkLines<Chapter1.Utils0.SpritesheetLine, Chapter1.Utils0.SpritesheetLine, Chapter1.Utils0.SpritesheetLine>, string, string, FolkStyles<Chapter1.Utils0.Spritesheet, Chapter1.Utils0.Spritesheet>>>(first, second));
        }
    }
}
