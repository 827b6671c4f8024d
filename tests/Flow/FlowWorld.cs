using System;
using System.IO;
using SYDATO.Game;
using UnityEngine;
using static Game.Tests.Level.LevelBuilder;

namespace Game.Tests.Flow
{
    // Builds what the save and progress rule tests need as a scene would: serialized fields set by
    // reflection, level sets as data, and the launch scene's PlatformController + InputController + UserDataController.
    static class FlowWorld
    {
        // Level sets chained in order; each set after the first needs (minCoins, minScore) of the set before it.
        public static LevelSetSequence Sequence(params (string[] levels, int minCoins, int minScore)[] sets)
        {
            var levelSets = new LevelSet[sets.Length];
            for (int i = sets.Length - 1; i >= 0; i--)
            {
                var ls = ScriptableObject.CreateInstance<LevelSet>();
                foreach (string level in sets[i].levels)
                    ls.Add(new DescriptionRecord(level, level.ToUpperInvariant(), "briefing " + level) { IntegerData = 10 });
                Set(ls, "minCoinsToUnlock", sets[i].minCoins);
                Set(ls, "minScoreToUnlock", sets[i].minScore);
                if (i + 1 < sets.Length) Set(ls, "_nextLevelSet", levelSets[i + 1]);
                levelSets[i] = ls;
            }
            var seq = ScriptableObject.CreateInstance<LevelSetSequence>();
            Set(seq, "_levelSets", levelSets);
            return seq;
        }

        public static LevelSetSequence TwoSeasons() => Sequence((new[] { "level_a", "level_b" }, 0, 0), (new[] { "level_c" }, 15, 100));

        // The launch scene's data controllers, started and stepped until UserDataController has loaded.
        public static UserDataController Launch(LevelSetSequence sequence)
        {
            SteamPlatform.ClearSteamStarted();
            var go = new GameObject("launch");
            go.SetActive(false);
            var input = go.AddComponent<InputController>();
            Set(input, "eventSystemPrefab", Host.CreatePrefab("events", e => e.AddComponent<UnityEngine.EventSystems.EventSystem>()).GetComponent<UnityEngine.EventSystems.EventSystem>());
            Set(input, "cursorPrefab", Host.CreatePrefab("cursor", c => Set(c.AddComponent<SYDATO.Game.UI.GameCursor>(), "cursorAnimSet", AnimSet())).GetComponent<SYDATO.Game.UI.GameCursor>());
            Set(input, "rewiredInitializerPrefab", Host.CreatePrefab("rewired", e => e.AddComponent<Rewired.Initializer>()).GetComponent<Rewired.Initializer>());
            go.AddComponent<PlatformController>();
            var udc = go.AddComponent<UserDataController>();
            Set(udc, "_levelSetSequence", sequence);
            go.SetActive(true);
            for (int i = 0; i < 30 && !udc.IsLoadingFinished; i++) Host.Step();
            return udc;
        }

        static EntityAnimSet AnimSet()
        {
            var set = ScriptableObject.CreateInstance<EntityAnimSet>();
            Set(set, "_animations", new EntityAnimSet.AnimationArray());
            return set;
        }

        public static string SaveDir => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Application.productName);

        // The game's log (Debug writes to standard output) while the action runs.
        public static string Log(Action action)
        {
            var old = Console.Out;
            var w = new StringWriter();
            Console.SetOut(w);
            try { action(); }
            finally { Console.SetOut(old); }
            return w.ToString();
        }
    }
}
