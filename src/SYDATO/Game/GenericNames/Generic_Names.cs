/*
 * Shared text keys for the first game: a TextCategory enum and static classes of string constants
 * for actors, commands, head animations, icons, objects, rooms, message strings and triggers. Keys
 * are lowercase strings; object keys put a room key and a slash before the object name, as in
 * toi/toilet, while some, such as toiletpaper, have no prefix. Several constants in different
 * classes hold the same text, so a string on its own does not tell which class it came from.
 */
namespace SYDATO.Game.GenericNames
{
    /// <summary>
    /// String is the zero value, so an unset category reads as String; LockedText, the last member,
    /// is 16.
    /// </summary>
    public enum TextCategory
    {
        String,
        Name,
        Briefing,
        Description,
        With,
        Wrong,
        Camera,
        Loading,
        LevelStart,
        GameOver,
        Caption,
        Content,
        Hide,
        Title,
        HintText,
        PicText,
        LockedText
    }

    /// <summary>
    /// Actor keys; only the two barkeeper keys carry a prefix, bar/, and the drunken one differs
    /// only by its _drunken suffix.
    /// </summary>
    public static class Actors
    {
        public const string Neighbor = "neighbor";
        public const string Woody = "woody";
        public const string Aux = "aux";
        public const string Aux2 = "aux2";
        public const string Mother = "mother";
        public const string Olga = "olga";
        public const string Kid = "kid";
        public const string Barkeeper = "bar/keeper";
        public const string BarkeeperDrunken = "bar/keeper_drunken";
        public const string Fifi = "fifi";
        public const string Dog = "dog";
        public const string Chilli = "chilli";
    }

    /// <summary>
    /// GotoPosition holds goto_pos, which is a separate key from StringNames.Goto (goto) and
    /// Triggers.GotoObject (gotoobj).
    /// </summary>
    public static class Commands
    {
        // generic commands with params (see SYDATO.Game.GenericNames.StringNames)
        public const string UseObject = "use_object";
        public const string GotoPosition = "goto_pos";
        public const string Combine = "combine";
        public const string Stop = "stop";
        public const string ApproachObject = "approachobj";
    }

    /// <summary>
    /// The anger levels run angry1 to angry3, and Active holds normal rather than active.
    /// </summary>
    public static class HeadAnims
    {
        public const string WoodySmile = "smile";
        public const string Active = "normal";
        public const string Inactive = "inactive";
        public const string Sleep = "sleep";
        public const string AngryLight = "angry1";
        public const string AngryMedium = "angry2";
        public const string AngryHeavy = "angry3";
    }

    /// <summary>
    /// Alarm and Noise both hold noise, so both name one icon; StringNames.Noise has the same text
    /// too.
    /// </summary>
    public static class Icons
    {
        public const string HotspotBubble = "bubble";
        public const string Mother = "mother";
        public const string Neighbor = "neighbor";
        public const string MotherHurtNeighbor = "m_hurt_n";
        public const string OlgaHurtNeighbor = "o_hurt_n";
        public const string Fifi = "fifi";
        public const string Alarm = "noise";
        public const string Noise = "noise";
        public const string HitWoody = "hit_woody";
        public const string Shout = "shout";
    }
        
    public static class Objects
    {
        /// <summary>
        /// The two portal keys are each other's reverse, anc/fro and fro/anc, built from the
        /// HallWay and FrontPorch keys in RoomsSYDATO1.
        /// </summary>
        public const string HouseLeavePortal = "anc/fro";
        public const string HouseEnterPortal = "fro/anc";
        public const string Toilet = "toi/toilet";
        /// <summary>
        /// Changed object states are separate keys beside the normal one: toi/toiletstuffed,
        /// kit/microwavedirty, anc/mum_smeared and lir/twistedantenna.
        /// </summary>
        public const string ToiletStuffed = "toi/toiletstuffed";
        public const string ToiletPaperHolder = "toi/paperbracket";
        public const string ToiletPaper = "toiletpaper";
        /// <summary>
        /// The three soap keys share the name groundsoap and differ only in the room prefix before
        /// the slash.
        /// </summary>
        public const string BathRoomSoap = "toi/groundsoap";
        public const string KitchenSoap = "kit/groundsoap";
        public const string LivingRoomSoap = "liv/groundsoap";
        public const string Microwave = "kit/microwave";
        public const string MicrowaveDirty = "kit/microwavedirty";
        public const string Portrait = "anc/mum";
        public const string PortraitSmeared = "anc/mum_smeared";
        public const string Antenna = "lir/tv";
        public const string AntennaTwisted = "lir/twistedantenna";
        public const string Window = "kit/window";
        public const string EndGameExit = "endgame_exit";
    }

    /// <summary>
    /// These three-letter keys are the prefixes in object keys, e.g. toi, the BathRoom, in
    /// toi/toilet, and kit, the Kitchen, in kit/microwave.
    /// </summary>
    public static class RoomsSYDATO1
    {
        // The room names from assetbundle
        public const string LivingRoom = "lir";
        public const string Kitchen = "kit";
        public const string Basement = "bas";
        public const string BedRoom = "bed";
        public const string Balcony = "bal";
        public const string Workshop = "wor";
        public const string HallWay = "anc";
        public const string FrontPorch = "fro";
        public const string BathRoom = "toi";

    }

    /// <summary>
    /// Keys grouped by the comments below into bubbles, message boxes, animated texts and buttons;
    /// Continue and Restart carry a gameover_ prefix, the other button keys do not.
    /// </summary>
    public static class StringNames
    {
        // bubbles
        public const string AlreadyInInventory = "alreadyininv";

        // Messageboxes
        public const string MessageBoxNo = "mb_no";
        public const string MessageBoxOk = "mb_ok";
        public const string MessageBoxYes = "mb_yes";
        public const string Noise = "noise";
        public const string NoiseMulti = "noise_mult";

        // Animated Texts
        public const string Tricks = "tricks";
        public const string Examine = "examine";
        public const string Goto = "goto";
        public const string Hide = "hide";
        public const string Look = "look";
        public const string Open = "open";
        public const string Take = "take";
        public const string Use = "use";
        public const string With = "with";
        public const string UnHide = "unhide";

        // button
        public const string Continue = "gameover_continue";
        public const string Decline = "decline";
        public const string DeclineText = "declinetext";
        public const string End = "end";
        public const string Restart = "gameover_restart";        
    }

    /// <summary>
    /// Alarm and GroundSoap match text used elsewhere: alarm, and groundsoap, the name inside the
    /// three soap object keys.
    /// </summary>
    public static class Triggers
    {
        // State changing Triggers. Needed to distingiush which animation needs to be played an which state needs to be memorized
        public const string DirtyMicrowave = "dirty_microwave";
        /// <summary>
        /// The four state triggers are named after the changed objects in Objects: dirty_microwave
        /// for kit/microwavedirty, mum_smeared for anc/mum_smeared, stuffed_toilet for
        /// toi/toiletstuffed, twisted_antenna for lir/twistedantenna.
        /// </summary>
        public const string SmearedMum = "mum_smeared";
        public const string StuffedToilet = "stuffed_toilet";
        public const string TwistedAntenna = "twisted_antenna";
        public const string Alarm = "alarm";
        public const string GroundSoap = "groundsoap";
        public const string GroundBanana = "banana_on_floor";
        public const string GroundMarbles = "marbles";
        public const string PetStartle = "startle_woody";
        public const string Call = "call";
        /// <summary>
        /// Crash holds crash, the same text as the crash animation keys in the Aboard level.
        /// </summary>
        public const string Crash = "crash";
        /// <summary>
        /// used to trigger the photo animation
        /// </summary>
        public const string Die = "die";
        public const string Fight = "fight";
        public const string GameWon = "won";
        public const string GotoObject = "gotoobj";
        public const string KidCry = "kid_cry";
        public const string MotherFight = "mother_fight";
        public const string OlgaFight = "olga_fight";
        public const string RunToRoom = "run";
        public const string Shower = "shower";
        public const string Skate = "skate";
        public const string Phone = "phone";
        /// <summary>
        /// used to trigger the electrotrap animation
        /// </summary>
        public const string ElectroTrap = "electrotrap";
        public const string WakeUp = "wakeup";
        public const string Revenge = "revenge";
        public const string Order = "order";
        public const string DoAction = "action";
        public const string EndGame = "endgame";
    }
        
}
