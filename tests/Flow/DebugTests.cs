/*
 * Each test resets the host, puts one debug component on a new GameObject and drives frames with
 * Host.Step or Host.Run, then checks the component's removal, its graph texture or the log from
 * FlowWorld.Log; private fields are read and set by name through LevelBuilder's Get and Set.
 */
using System;
using Animancer;
using SYDATO;
using SYDATO.Game;
using SYDATO.Game.UI;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;
using static Game.Tests.Flow.FlowWorld;
using static Game.Tests.Level.LevelBuilder;

namespace Game.Tests.Flow
{
    // The debug tools: MessageBoxDebugger, JitterFPS, and AnimationTester under AnimTestLoader.
    public class DebugTests
    {
        public DebugTests()
        {
            Host.Reset();
        }

        [Fact]
        public void TheMessageBoxDebuggerRemovesItselfInARelease()
        {
            var go = new GameObject("debug");
            go.AddComponent<MessageBoxDebugger>();
            // No frame is stepped, so the removal is already visible when AddComponent returns.
            Assert.Null(go.GetComponent<MessageBoxDebugger>());
        }

        [Fact]
        public void JitterFpsDrawsEachFrameTimeIntoItsGraph()
        {
            var fps = new GameObject("fps").AddComponent<JitterFPS>();
            var texture = Get<Texture2D>(fps, "texture2D");
            var before = texture.GetPixels();
            Time.timeScale = 2.5f;
            for (int i = 0; i < 5; i++) Host.Step();
            Assert.NotEqual(before, texture.GetPixels());
            // Index 255 of listDeltaTime holds this frame's Time.deltaTime, so the newest frame
            // time sits at the end of the list.
            Assert.Equal(Time.deltaTime, Get<System.Collections.Generic.List<float>>(fps, "listDeltaTime")[255]);
        }

        [Fact]
        public void AnimTestLoaderPlaysEachTestersClipsInTurnAndLogsThemCompleted()
        {
            Set(new GameObject("GameAudioPlayer").AddComponent<GameAudioPlayer>(), "gameAudioMixer", new AudioMixer());
            var loader = new GameObject("AnimTestLoader");
            Tester(loader, "wave", "jump");
            Tester(loader, "bow");
            // Added after its testers, so they start (and make their states) before it starts their sequences.
            loader.AddComponent<AnimTestLoader>();

            // After 90 frames each tester has completed its first clip, while the first tester has
            // not yet reached jump.
            string log = Log(() => Host.Run(90));
            Assert.Contains("Anim Completed: wave (0.9)", log);
            Assert.Contains("Anim Completed: bow (0.9)", log);
            Assert.DoesNotContain("jump", log);

            // 120 more frames carry the first tester on to its second clip.
            log = Log(() => Host.Run(120));
            Assert.Contains("Anim Completed: jump (0.9)", log);
        }

        // A tester with its clips of 1 s, each sending OnAnimComplete at 0.9 s.
        static void Tester(GameObject loader, params string[] clips)
        {
            // The tester sits on a child of the loader named after its first clip, with its
            // NamedAnimancerComponent added before it.
            var go = Child(loader, clips[0]);
            go.AddComponent<NamedAnimancerComponent>();
            Set(go.AddComponent<AnimationTester>(), "clips", Array.ConvertAll(clips, name => new AnimationClip
            {
                name = name,
                length = 1f,
                events = new[] { new AnimationEvent { functionName = "OnAnimComplete", time = 0.9f } }
            }));
        }
    }
}
