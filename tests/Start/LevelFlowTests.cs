/*
 * Each test registers two small level scenes and drives the start's menu to begin a session, with
 * changes to the save data or options applied first. It then follows one level from the level
 * select or loading screen through the intro and HUD to the end screen. Everything is read through
 * the singletons LogicController.Instance, GameUI.Instance and SceneController.Instance, which are
 * shared across the session. StartGame must run before any lookup of the loading screen, because
 * that screen only exists once the master scene has taken over.
 */
using System;
using System.Collections.Generic;
using SYDATO.Game;
using SYDATO.Game.Logic;
using SYDATO.Game.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;
using static Game.Tests.Level.LevelBuilder;

namespace Game.Tests.Start
{
    // Choosing, loading and starting a level, and its end screen, through the start's launch and
    // master scenes, with level scenes registered as the build holds them: the level is chosen on
    // the level select screen, loaded, started, and ended.
    [Collection("Host")]
    public class LevelFlowTests : StartSession
    {
        public LevelFlowTests()
        {
            // This runs after the base constructor's Restart, so the level scenes are registered
            // on top of the start's scenes for each test.
            SceneManager.RegisterScene("level_aboard", () => SmallLevel("level_aboard"));
            SceneManager.RegisterScene("level_overboard", () => SmallLevel("level_overboard"));
        }

        // The smallest level scene: a LevelRoot with its data, one room and the player "woody".
        static void SmallLevel(string name)
        {
            var root = new GameObject(name);
            var level = root.AddComponent<LevelRoot>();
            level.LevelName = name;
            Set(root.AddComponent<DescriptionHandler>(), "_description", new DescriptionRecord(name, name, "", null, null, null));
            root.AddComponent<CombinationHandler>();
            var data = new LevelData();
            // A single trick, so the level data holds exactly one LevelTrick.
            Set(data, "_levelTricks", new List<LevelTrick> { ScriptableObject.CreateInstance<LevelTrick>().Initialize("trick", 1, 1000) });
            Set(data, "_inventoryItems", new List<InventoryItem>());
            Set(level, "_levelData", data);
            var room = Child(root, LevelRoom.NodeNamePrefix + "hall").AddComponent<LevelRoom>();
            room.RoomName = "hall";
            room.Size = new Vector3(20f, 10f);
            // The walk path runs from x 1 to x 19, inside the room's 20-unit width, so the
            // player's start at x 5 lies on it.
            Set(room, "_roomRelativePath", new SimplePath(new Vector3(1f, 0f), new Vector3(19f, 0f)));
            // One region covers the full room width, centred on the path's height.
            Set(room, "_roomRegions", new List<RoomRegion> { new RoomRegion(new Vector3(0f, -2f), new Vector3(20f, 4f)) });
            var woody = Put<Actor>(room, "woody", new Vector3(5f, 0f));
            woody.AnimSet = Anims("woody", "start");
            Child(woody.gameObject, "sprite").AddComponent<SpriteAnimPlayer>();
            // The brain script is set on the private field, because the component has nothing else
            // to take it from.
            Set(woody.gameObject.AddComponent<ActorBrain>(), "brainScript", ScriptableObject.CreateInstance<WoodyBrain>());
            woody.gameObject.AddComponent<Rigidbody2D>();
            Set(woody.gameObject.AddComponent<WoodyMovement>(), "_moveSpeeds", new List<MoveSpeed>());
        }

        // Launch → menu → "Start Game", as the player does; the master scene takes over from there.
        static void StartGame(Action<UserDataController> before)
        {
            OpenMenu();
            // Runs after the menu opens and before "Start Game" is confirmed, so the edited save
            // data and options are the ones the start uses.
            before(UserDataController.Instance);
            Type("MenuConfirm");
            // About 30 frames, enough for the master scene to come up with the loading or level
            // select screen.
            Host.Run(30);
        }

        [Fact]
        public void J7_ALoadedLevelStartsAfterItsIntroAndItsLogicRuns()
        {
            StartGame(udc =>
            {
                udc.CurrentSaveGameData.HasWatchedIntro = true;
                // With the intro video marked as watched, confirming the loading screen goes
                // straight to the level.
                udc.CurrentOptions.TutorialLevel = 0;
            });
            var loading = UnityEngine.Object.FindObjectOfType<LevelLoadingScreen>();
            Assert.True(loading.IsVisible);
            var logic = LogicController.Instance;
            // The level is loaded but not yet initialised; only confirming the loading screen
            // starts it.
            Assert.False(logic.IsCurrentLevelInitialized);

            string log = Flow.FlowWorld.Log(() => Type("MenuConfirm"));
            Assert.Contains("SceneController: Player started Level level_aboard", log);
            Assert.Contains("LogicController: initializing level 'level_aboard'", log);
            Assert.True(logic.IsCurrentLevelInitialized);
            Assert.Equal("level_aboard", logic.CurrentLevel.LevelName);
            Assert.True(GameUI.Instance.IsLevelIntroScreenVisible);
            // No logic ticks while the level intro screen is up.
            Assert.Equal(0, logic.LogicTicks);

            // The intro's clip runs 2 s; then the logic starts ticking.
            Host.Run(150);
            Assert.False(GameUI.Instance.IsLevelIntroScreenVisible);
            Assert.True(GameUI.Instance.IsHUDVisible);
            // The wide range tolerates however many of the 150 frames remain after the intro's
            // clip.
            Assert.InRange(logic.LogicTicks, 1, 200);
            // Game time counts exactly one tick per logic tick.
            Assert.Equal(logic.LogicTicks, logic.TheGameScore.GameTimeTicks);
        }

        [Fact]
        public void J6_ALevelChosenOnTheSelectScreenLoadsWithItsBestResults()
        {
            StartGame(udc =>
            {
                // With level_aboard solved once, level_overboard becomes the next level to solve,
                // so it is the one selected.
                udc.CurrentSaveGameData.GetPlayedLevelData("level_aboard").IncreaseTimesSolved();
                udc.CurrentSaveGameData.GetPlayedLevelData("level_overboard").MaxScoreAchieved = 1234;
            });
            Assert.True(GameUI.Instance.IsLevelSelectScreenVisible);
            // Nothing is loaded while the select screen shows; loading only begins after a choice
            // is made.
            Assert.Null(UnityEngine.Object.FindObjectOfType<LevelRoot>());

            // The next level to solve is selected; a move reaches the other, and back.
            Assert.Equal("level_overboard", EventSystem.current.currentSelectedGameObject.name);
            // A stick value of +1 moves up the list; -1 moves back down.
            Type("MenuNavStickY 1");
            Assert.Equal("level_aboard", EventSystem.current.currentSelectedGameObject.name);
            Type("MenuNavStickY -1", "MenuConfirm");

            Assert.False(GameUI.Instance.IsLevelSelectScreenVisible);
            var loading = UnityEngine.Object.FindObjectOfType<LevelLoadingScreen>();
            Assert.True(loading.IsVisible);
            Assert.Equal("level_overboard", loading.GetLevelName());
            Assert.Equal("1234", Get<TMPro.TextMeshProUGUI>(loading, "highScoreLabel").text);
            // Read from SceneController's private field, to prove the chosen scene is the one
            // actually loaded.
            Assert.Equal("level_overboard", Get<LevelRoot>(SceneController.Instance, "loadedLevelRoot").LevelName);
        }

        // The end screen: a click on Restart plays the level again from its scene (as cancel does),
        // a click on Continue opens the level select screen (as submit does).
        [Fact]
        public void J19_EndScreenClicksRestartTheLevelAndContinueToLevelSelect()
        {
            StartGame(udc =>
            {
                udc.CurrentSaveGameData.HasWatchedIntro = true;
                udc.CurrentOptions.TutorialLevel = 0;
            });
            // The submit is raised on the screen directly rather than typed as a press.
            UnityEngine.Object.FindObjectOfType<LevelLoadingScreen>().HandleSubmitEvent();
            Host.Run(150);
            var logic = LogicController.Instance;
            // Kept so that, after the restart, Unity's overloaded null check can show the old root
            // was destroyed.
            var played = logic.CurrentLevel;
            // Each call ends the current game, waits two frames for the end screen, and returns
            // the named button from the screen's private field.
            GameObject EndScreenButton(string name)
            {
                logic.EndGame(false);
                Host.Run(2);
                Assert.True(GameUI.Instance.IsLevelEndScreenVisible);
                return Get<UnityEngine.UI.Button>(UnityEngine.Object.FindObjectOfType<LevelEndScreen>(), name).gameObject;
            }

            EventSystem.current.SendPointerClick(EndScreenButton("restartButton"));
            Host.Run(150);
            Assert.False(GameUI.Instance.IsLevelEndScreenVisible);
            Assert.True(played == null, "the played level is unloaded");
            // A fresh instance of the same level, already ticking.
            Assert.Equal("level_aboard", logic.CurrentLevel.LevelName);
            Assert.InRange(logic.LogicTicks, 1, 200);

            EventSystem.current.SendPointerClick(EndScreenButton("continueButton"));
            Host.Run(30);
            Assert.False(GameUI.Instance.IsLevelEndScreenVisible);
            Assert.True(GameUI.Instance.IsLevelSelectScreenVisible);
        }
    }
}
