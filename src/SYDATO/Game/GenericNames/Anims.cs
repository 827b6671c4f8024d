namespace SYDATO.Game.GenericNames
{
    public static class Anims
    {

        // The animations need to be split into three categories
        // 1. Oh, shit i am in trouble animation: Woody, Buzz and Bob jumping a little etc. In a normal case, no scary noises
        // 2. Me, realizing my mistake and taking action to avoid trouble
        // 3. New Victim, righ back into Oh, shit i am in trouble

        // Reasons for being afraid:
        // Bob / Mom comes home -> resolve with Bob leaving room
        // Messed up Mom's room -> resolve with Mom leaving room 
        // Messed up Bob’s desk -> resolve with Bob leaving room
        // Did NOT close Cupboards -> resolve with Mom leaving room
        // Tease each other around
        // Interaction with Pet ( Eliminate that now: “Sam falling... ”)

        // MiniGame Success animations
        public const string MG0 = "mg0";
        public const string MG0x = "mg0x";
        public const string MG1 = "mg1";
        public const string MG1x = "mg1x";
        public const string MG2 = "mg2";
        public const string MG2x = "mg2x";
        public const string MG3 = "mg3";
        public const string MG3x = "mg3x";
        public const string Lock = "lock";
        public const string Unlock = "unlock";
        public const string EndGame = "endgame";

        // Mime success animations (afraid mime triggered -> mime successful)
        public const string MS = "ms";
        public const string MS0 = "ms0";
        public const string MS0x = "ms0x";
        public const string MS1 = "ms1";
        public const string MS1x = "ms1x";
        public const string MS2 = "ms2";
        public const string MS2x = "ms2x";
        public const string MS3 = "ms3";
        public const string MS3x = "ms3x";

        // MiniGame Failure animations
        public const string MR0 = "mr0";
        public const string MR0x = "mr0x";
        public const string MR1 = "mr1";
        public const string MR1x = "mr1x";
        public const string MR2 = "mr2";
        public const string MR2x = "mr2x";
        public const string MR3 = "mr3";
        public const string MR3x = "mr3x";
        public const string MRWc0 = "mrwc0";
        public const string MRWc1 = "mrwc1";
        public const string MRWc2 = "mrwc2";
        public const string MRWc3 = "mrwc3";
        public static readonly string[] BeatUpWoodySYDATO1 = { "kill1", "kill2", "kill3", "kill4" };
        public static readonly string[] BeatUpWoodySYDATO2 = { "fight", "fight1", "fight2", "fight3" };

        // Sneak animations
        public const string Sneak0 = "sn0";
        public const string Sneak0x = "sn0x";
        public const string Sneak1 = "sn1";
        public const string Sneak1x = "sn1x";
        public const string Sneak2 = "sn2";
        public const string Sneak2x = "sn2x";
        public const string Sneak3 = "sn3";
        public const string Sneak3x = "sn3x";

        public const string MGBowling1 = "mgbowling1";
        public const string Skate1 = "skate1";

        public const string PieWalk0 = "piewalk0";
        public const string PieWalk1 = "piewalk1";
        public const string PieWalk2 = "piewalk2";
        public const string PieWalk3 = "piewalk3";

        public const string SkiWalk1 = "skiwalk1";
        public const string SkiWalk3 = "skiwalk3";

        public const string MG0Fifi = "mg0_fifi";
        public const string MG1Fifi = "mg1_fifi";
        public const string MG2Fifi = "mg2_fifi";
        public const string MG3Fifi = "mg3_fifi";

        public const string Stair0 = "stair0";
        public const string Stair1 = "stair1";
        public const string Stair2 = "stair2";
        public const string Stair3 = "stair3";

        public const string Slip1 = "slip1";
        public const string Slip3 = "slip3";

        public const string DoubleTake1 = "doubletake1";
        public const string DoubleTake3 = "doubletake3";

        public const string Discover1 = "discover1";
        public const string Discover3 = "discover3";

        public const string Scared1 = "scared1";
        public const string Scared3 = "scared3";

        public const string Startle1 = "startle1";
        public const string Startle3 = "startle3";

        // Same as before, just the Action triggered afterwards (played after the usual afraid animation sequence).
        public const string Hurt = "hurt";
        public const string Spit = "spit";
        public const string Start = "start";
        public const string WoodyBeCool = "start";
        public const string WoodyTriumph = "triumph";

        public const string PetSleep = "sleep";
        public const string PetFallAsleep = "fallasleep";
        public const string PetWakeup = "wakeup";

        // Petting animations
        public const string PetBark1 = "bark1";
        public const string PetBark3 = "bark3";

        public const string PetWait1 = "ms1";
        public const string PetWait3 = "ms3";

        public const string PetWhine1 = "whine1";
        public const string PetWhine3 = "whine3";

        // which shout to play
        public const string Shout0Light = "shout0_light"; // FIFI and BUZZ use lower volume - call 0
        public const string Shout0Medium = "shout0_medium"; // FIFI medium volume - call 0
        public const string Shout0 = "shout0"; // BONZO default volume - call 0

        public const string Shout2 = "shout2";
        public const string Shout2HardSYDATO1 = "shout2_extra";
        public const string Shout2HardSYDATO2 = "shout2_hard"; // BONZO high volume
        public const string Shout2High = "shout2_high"; // FIFI and BUZZ use much higher volume - call2

        // SYDATO2 Animations
        public const string FreakOut1 = "freakout1";
        public const string FreakOut2 = "freakout2";
        public const string FreakOut3 = "freakout3";

        // Grumble animations
        public const string Grumble0Noise = "shout0_light";
        public const string Grumble2Noise = "shout2";

        // Action animations
        public const string Anger = "anger"; // Nachbar kann das Fenster nicht tief genug öffnen, oder sieht etwas im Inventar, was er nicht will, hebt ihr in die Luft.
        public const string Appear = "appear"; // Nachbar langsam auftauchend
        public const string Awake = "awake"; // ZONK
        public const string Beat = "beat"; // Nachbar schlägt zu
        public const string CallNeighbor = "callneighbor"; // Mom-Telefonat den Nachbarn rufen
        public const string Clean = "clean"; // Staubwischen
        public const string Close = "close";
        public const string Crash = "crash"; // Randanimation game_06 Mutter Ausschaltertaster ärgern
        public const string Disappear = "disappear"; // Nachbar langsam verschwindent
        public const string Drink = "drink"; // Bob aus Flasche trinken
        public const string Empty = "empty"; // Mutter - Käfig leeren / Randanimation game_06 Mutter Leeren Käfig
        public const string Enter = "enter"; // Mutter Betritt Raum
        public const string Failed = "failed"; // Nachbar :(
        public const string Fall = "fall"; // ZONK
        public const string Fear = "fear"; // FIFI Angst, dass sie erwischt wird.
        public const string Fear1 = "fear1";
        public const string Fear1Loop = "fear1_loop";
        public const string Fear3 = "fear3";
        public const string Fear3Loop = "fear3_loop";
        public const string Fight = "fight"; // Nachbar ist bereit zu kämpfen
        public const string FlyAwayMother = "fly_away_mother"; // Nachbar fliegt weg (Mutter nahe)
        public const string FlyAwayNeighbor = "fly_away_neighbor"; // Nachbar fliegt weg (vergreift sich im Ton)
        public const string Give = "give"; // Bob Käfig und fang-Minigames Item anbieten
        public const string Give0 = "give0"; // Bob Käfig und fang-Minigames Item anbieten
        public const string Hide = "hide";
        public const string HurtLow = "hurt_low";
        public const string Invisible = "inv"; // FIFI Verschwindend 
        public const string Jump = "jump"; // Nachbar ist zu schnell beim Greifen
        public const string LaughLeft = "laughleft"; // FIFI schadenfroh lachen (von links nach rechts)
        public const string LaughRight = "laughright"; // FIFI schadenfroh lachen (von rechts nach links)
        public const string LayDown = "laydown"; // Mutter hinlegen/schlafen
        public const string Leave = "leave"; // Mutter verlässt Raum
        public const string Look = "look";
        public const string LookAround = "lookaround"; // Mom looks around
        public const string LookAt = "lookat"; // FIFI Blick Richtung wo Nachbar sich hingequetscht hat, sieht aber niemanden (nach setback)
        public const string LookAtInventory = "lookat_inv"; // Nachbar schaut ins Inventar und mag nicht, was er sieht.
        public const string LookFound = "look_found"; // FIFI schau-bad nach Mut antont (wenn Bob begonnen hat vom Käfig weg zu gehen)
        public const string Open = "open";
        public const string Order = "order";
        public const string OrderDrink = "orderdrink";
        public const string OrderLeft = "order_left";
        public const string Put = "put";
        public const string Put1 = "put1"; // Wood
        public const string Put3 = "put3"; // Mom
        public const string Repair = "repair";
        public const string Search = "search";
        public const string Shout = "shout";
        public const string Sleep = "sleep";
        public const string Surprise = "surprise";
        public const string Take = "take";
        public const string Take0 = "take0";
        public const string Take1 = "take1"; // Wood
        public const string Take3 = "take3"; // Mom
        public const string TakeHigh0 = "take_high0";
        public const string TakeHigh1 = "take_high1"; // Wood
        public const string TakeHigh3 = "take_high3"; // Mom
        public const string TakeLow = "take_low";
        public const string TakeLow0 = "take_low0";
        public const string TakeShort = "take_short";
        public const string Unhide = "unhide";
        public const string Use = "use";
        public const string UseLow = "use_low";
        public const string UseMid = "use_mid";
        public const string Wait = "wait";
        public const string WakeUp = "wakeup";
        public const string Wheeze = "wheeze";
        public const string Respawn = "respawn";
    }
}
