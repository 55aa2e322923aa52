namespace c.i {
    using Godot;
    using Microsoft.FSharp.Core;
    using System;
    
    internal static class Utils0 {
        internal static readonly hj<hn<hk<hl<Chapter1.Utils0.SpritesheetLine, Chapter1.Utils0.SpritesheetLine, Chapter1.Utils0.SpritesheetLine>, string, string, hq<Chapter1.Utils0.Spritesheet, Chapter1.Utils0.Spritesheet>>, hk<hl<Chapter1.Utils0.SpritesheetLine, Chapter1.Utils0.SpritesheetLine, Chapter1.Utils0.SpritesheetLine>, string, string, hq<Chapter1.Utils0.Spritesheet, Chapter1.Utils0.Spritesheet>>>>
            CharacterPair;
        
        internal static readonly hl<Chapter1.Utils0.SpritesheetLine, Chapter1.Utils0.SpritesheetLine, Chapter1.Utils0.SpritesheetLine> DefaultLines;
        
        internal static readonly FSharpRef<int> Counter = new(0);
        
        internal static readonly Chapter1.Utils0.SpritesheetLine Line4 = Chapter1.Utils0.mq(4), Line6 = Chapter1.Utils0.mq(6);
        
        internal static readonly hm<string, string, hq<Chapter1.Utils0.Spritesheet, Chapter1.Utils0.Spritesheet>>
            Goodspeed;
        
        internal static readonly hm<string, string, hq<Chapter1.Utils0.Spritesheet, Chapter1.Utils0.Spritesheet>>
            Mason;
        
        internal static int Index;
        
        static Utils0() {
            DefaultLines = new hl<Chapter1.Utils0.SpritesheetLine, Chapter1.Utils0.SpritesheetLine, Chapter1.Utils0.SpritesheetLine>(Chapter1.Utils0.mq(5), Chapter1.Utils0.si, Chapter1.Utils0.sj);
            Goodspeed = Chapter1.Utils0.mn<string, string>("Гудспид", "Лабораторная крыса", "uid://d4afjvspxy5de", "uid://1xaftj1ltjqy");
            hk<hl<Chapter1.Utils0.SpritesheetLine, Chapter1.Utils0.SpritesheetLine, Chapter1.Utils0.SpritesheetLine>, string, string, hq<Chapter1.Utils0.Spritesheet, Chapter1.Utils0.Spritesheet>> first =
                new hk<hl<Chapter1.Utils0.SpritesheetLine, Chapter1.Utils0.SpritesheetLine, Chapter1.Utils0.SpritesheetLine>, string, string, hq<Chapter1.Utils0.Spritesheet, Chapter1.Utils0.Spritesheet>>(Chapter1.Utils0.sg, Chapter1.Utils0.sk.Name, Chapter1.Utils0.sk.Nickname, Chapter1.Utils0.sk.Styles);
            Mason = Chapter1.Utils0.mn<string, string>("Мэйсон", "Шестидесятилетний заключённый", "uid://dy1hpkquldid", "uid://brg3xcgglh8td");
            hk<hl<Chapter1.Utils0.SpritesheetLine, Chapter1.Utils0.SpritesheetLine, Chapter1.Utils0.SpritesheetLine>, string, string, hq<Chapter1.Utils0.Spritesheet, Chapter1.Utils0.Spritesheet>> second =
                new hk<hl<Chapter1.Utils0.SpritesheetLine, Chapter1.Utils0.SpritesheetLine, Chapter1.Utils0.SpritesheetLine>, string, string, hq<Chapter1.Utils0.Spritesheet, Chapter1.Utils0.Spritesheet>>(Chapter1.Utils0.sg, Chapter1.Utils0.sl.Name, Chapter1.Utils0.sl.Nickname, Chapter1.Utils0.sl.Styles);
            CharacterPair = new hj<hn<hk<hl<Chapter1.Utils0.SpritesheetLine, Chapter1.Utils0.SpritesheetLine, Chapter1.Utils0.SpritesheetLine>, string, string, hq<Chapter1.Utils0.Spritesheet, Chapter1.Utils0.Spritesheet>>, hk<hl<Chapter1.Utils0.SpritesheetLine, Chapter1.Utils0.SpritesheetLine, Chapter1.Utils0.SpritesheetLine>, string, string, hq<Chapter1.Utils0.Spritesheet, Chapter1.Utils0.Spritesheet>>>>(
                new hn<hk<hl<Chapter1.Utils0.SpritesheetLine, Chapter1.Utils0.SpritesheetLine, Chapter1.Utils0.SpritesheetLine>, string, string, hq<Chapter1.Utils0.Spritesheet, Chapter1.Utils0.Spritesheet>>, hk<hl<Chapter1.Utils0.SpritesheetLine, Chapter1.Utils0.SpritesheetLine, Chapter1.Utils0.SpritesheetLine>, string, string, hq<Chapter1.Utils0.Spritesheet, Chapter1.Utils0.Spritesheet>>>(first, second));
        }
    }
}
