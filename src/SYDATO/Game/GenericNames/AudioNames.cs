namespace SYDATO.Game.GenericNames
{
    public static class AudioNames
    {
        // jingle / music (from either mom or bob)
        // sfx / short sound effects (from either mom or bob)
        // sfx / AUDIENCE 70% the general effect short sound effect that the playes hears either:

        // Level start: “Applause” – TADA! (from the audience)
        // Level end must dos: “Applause”
        // replay: “Applause” (between 7-15 seconds) NOT – REUSED FROM LVL END
        // Level end woody: “Applause”
        public static readonly string[] JingleDefaults =
            {
            "music/jingle_levelstart.mp3",
            "music/jingle_caught.mp3",
            "music/jingle_failed.mp3",
            "music/jingle_success_normal.mp3",
            "music/jingle_success_perfect.mp3",
            "music/jingle_joke.mp3",
            "sfx/illegal.wav",
            "sfx/verybig1.wav",
            };
        // Replay: “Install” – MAX COMEDIC EFFECT?? (between 7-15 seconds), short applause with a accomplished ending.
        public static readonly string[] InstallApplause =
            {
                "sfx/install1.wav",
                "sfx/install2.wav",
            };

        // Super Goals: “Applause” – MID – in between small and big

        public static readonly string[] SmallApplause =
            {
                "sfx/small1.wav",
                "sfx/small2.wav",
                "sfx/small3.wav",
            };

        public static readonly string[] MediumApplause =
            {
                "sfx/medium1.wav",
                "sfx/medium2.wav",
                "sfx/medium3.wav",
            };

        // Skill Goals / Million Dollar Goals: “Applause” – BIG – short
        public static readonly string[] BigApplause =
            {
                "sfx/big1.wav",
                "sfx/big2.wav",
                "sfx/big3.wav",
            };

        public static readonly string[] VeryBigApplause =
            {
                "sfx/verybig1.wav",
                "sfx/verybig2.wav",
                "sfx/verybig3.wav",
            };

        public static readonly string[] LevelStartApplause =
            {
                "sfx/levelstart.wav",
            };

        public static readonly string[] LevelEndApplause =
            {
                "sfx/applause.wav",
            };

    }
}
