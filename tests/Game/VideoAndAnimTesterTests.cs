using System;
using System.Linq;
using SYDATO;
using SYDATO.Game;
using SYDATO.Game.UI;
using Animancer;
using Game.Tests.Flow;
using Game.Tests.Level;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests.Game
{
    // #14: the VideoScreen's player runs its clip for the clip's length; AnimationTester's clips play
    // under AnimTestLoader, and their events reach the loader's log.
    [Collection("Host")]
    public class VideoAndAnimTesterTests : IDisposable
    {
        readonly SaveFolder folder = new SaveFolder();

        public VideoAndAnimTesterTests()
        {
            folder.Use();
            Restart();
        }

        // A fresh session as the player starts one; the save folder stays.
        static void Restart()
        {
            Host.Reset();
            PersistentData.Reset();
            SteamPlatform.ClearSteamStarted();
            VideoScreen.OnVideoFinished = null;
            Application.productName = "SYDATO";
        }

        public void Dispose()
        {
            Host.Reset();
            Application.productName = null;
            folder.Dispose();
        }

        [Fact]
        public void TheFirstLevelsIntroTakesItsClipsLengthAndIsSavedAsWatched()
        {
            global::Start.Scenes.Register();
            SceneManager.RegisterScene("level_aboard", () => new GameObject("level_aboard").AddComponent<LevelRoot>().LevelName = "level_aboard");
            var pad = Rewired.ReInput.players.GetPlayer(0);
            Host.Run(60);
            pad.SetButton(RewiredConsts.Action.MenuConfirm, true);
            Host.Run(1);
            pad.SetButton(RewiredConsts.Action.MenuConfirm, false);
            Host.Run(30);
            EventSystem.current.SendPointerClick(UnityEngine.Object.FindObjectsOfType<MenuEventTrigger>().Single(b => b.name == "StartGame").gameObject);
            Host.Run(60);

            // The intro's clip runs 3 s; then the level starts (this bare level scene logs its gaps).
            UnityEngine.Object.FindObjectOfType<LevelLoadingScreen>().OnStartGameButtonPressed();
            Host.Run(170);
            Assert.True(VideoScreen.IsPlaying);
            string log = FlowWorld.Log(() => Host.Run(20));
            Assert.False(VideoScreen.IsVisible);
            Assert.Contains("SceneController: Player started Level level_aboard", log);

            Restart();
            global::Start.Scenes.Register();
            Host.Run(60);
            Assert.True(UserDataController.Instance.CurrentSaveGameData.HasWatchedIntro);
        }

        [Fact]
        public void AnimTestLoaderPlaysEachTestersClipsInTurnAndLogsThemCompleted()
        {
            LevelBuilder.Set(new GameObject("GameAudioPlayer").AddComponent<GameAudioPlayer>(), "gameAudioMixer", new AudioMixer());
            var loader = new GameObject("AnimTestLoader");
            Tester(loader, "wave", "jump");
            Tester(loader, "bow");
            // Added after its testers, so they start (and make their states) before it starts their sequences.
            loader.AddComponent<AnimTestLoader>();

            string log = FlowWorld.Log(() => Host.Run(90));
            Assert.Contains("Anim Completed: wave (0.9)", log);
            Assert.Contains("Anim Completed: bow (0.9)", log);
            Assert.DoesNotContain("jump", log);

            log = FlowWorld.Log(() => Host.Run(120));
            Assert.Contains("Anim Completed: jump (0.9)", log);
        }

        // A tester with its clips of 1 s, each sending OnAnimComplete at 0.9 s.
        static void Tester(GameObject loader, params string[] clips)
        {
            var go = new GameObject(clips[0]);
            go.transform.SetParent(loader.transform);
            go.AddComponent<NamedAnimancerComponent>();
            LevelBuilder.Set(go.AddComponent<AnimationTester>(), "clips", Array.ConvertAll(clips, name => new AnimationClip
            {
                name = name,
                length = 1f,
                events = new[] { new AnimationEvent { functionName = "OnAnimComplete", time = 0.9f } }
            }));
        }
    }
}
