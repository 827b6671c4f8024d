/*
 * One test steps the host loop through a GameAudioPlayer's work: music and jingle sources on the
 * mixer, a LevelAudioSet filled by field name, music held back by the start jingle, music
 * switches, applause, volume and cancelling. It then plays an Item's sprite anim events and chain,
 * and finally loads a set whose clip names differ only in case.
 */
using System.Collections.Generic;
using SYDATO.Game;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;
using Game.Tests.Level;

namespace Game.Tests.Game
{
    // Music, jingles, applause and volumes through GameAudioPlayer and a level's LevelAudioSet;
    // a sprite anim's sound event and anim chain.
    public class AudioJobTests
    {
        public AudioJobTests()
        {
            Host.Reset();
        }

        /// <summary>
        /// Silent mono clips at 1000 samples per second, so 0.5 s gives 500 samples.
        /// </summary>
        static AudioClip Clip(string name, float seconds) => AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false);

        static void Frames(float seconds)
        {
            // Steps whole frames until at least the given seconds have passed.
            for (float t = 0f; t < seconds; t += Host.FrameTime) Host.Step();
        }

        [Fact]
        public void StartJingleHoldsTheMusicThenLevelMusicApplauseAndVolumeFollow()
        {
            var mixer = new AudioMixer();
            var player = new GameObject("GameAudioPlayer").AddComponent<GameAudioPlayer>();
            LevelBuilder.Set(player, "gameAudioMixer", mixer);
            // After a frame the player has its audio sources: the first plays music, the second
            // jingles.
            Host.Step();
            AudioSource[] sources = player.GetComponents<AudioSource>();
            AudioSource music = sources[0], jingles = sources[1];
            Assert.Same(mixer.FindMatchingGroups("Music")[0], music.outputAudioMixerGroup);

            AudioClip start = Clip("jingle_start", 0.5f), normal = Clip("level_normal", 60f), slow = Clip("level_slow", 60f);
            var set = ScriptableObject.CreateInstance<LevelAudioSet>();
            LevelBuilder.Set(set, "jingleStart", start);
            LevelBuilder.Set(set, "musicNormal", normal);
            LevelBuilder.Set(set, "musicSlow", slow);
            LevelBuilder.Set(set, "_gameAudioClips", new List<GameAudioClip> { new GameAudioClip { Clip = Clip("install1", 1f) }, new GameAudioClip { Clip = Clip("install2", 1f) } });
            player.LoadAudioSet(set);

            player.PlayStartJingle();
            Assert.Same(start, jingles.lastOneShotClip);
            // Music asked for during the 0.5 s start jingle does not play yet.
            player.PlayMusic(MusicType.Slow);
            Assert.False(music.isPlaying);

            Frames(0.6f);
            // Once the jingle ends the music starts, and it is the normal track, not the Slow one
            // asked for during the jingle.
            Assert.Same(normal, music.clip);
            Assert.True(music.isPlaying && music.loop);

            // With no jingle running, Slow now replaces it within 0.4 s.
            player.PlayMusic(MusicType.Slow);
            Frames(0.4f);
            Assert.Same(slow, music.clip);
            Assert.True(music.isPlaying);

            player.PlayApplause(ApplauseType.Install);
            Assert.StartsWith("install", jingles.lastOneShotClip.name);

            GameAudioPlayer.MasterVolume = 0.5f;
            Frames(0.4f);
            Assert.True(mixer.GetFloat(GameAudioPlayer.MasterVolumeName, out float db));
            // The mixer holds 20 · log10(0.5) ≈ -6.02 dB, and reading MasterVolume back turns it
            // into 0.5 again.
            Assert.Equal(-6.02f, db, 2);
            Assert.Equal(0.5f, GameAudioPlayer.MasterVolume, 3);

            // Cancelling the level music held by the start jingle lets later music play.
            player.PlayStartJingle();
            // Cancelling the held start lets Normal play within 0.4 s, before the 0.5 s jingle is
            // over.
            player.CancelDelayedLevelMusicStart();
            player.PlayMusic(MusicType.Normal);
            Frames(0.4f);
            Assert.Same(normal, music.clip);

            // A sprite-animated entity: its clip's sound event plays the set's sound through the
            // entity's audio source, and at the clip's end its chain goes on to the next anim.
            var open = new AnimationClip { name = "door_open", length = 0.5f };
            open.events = new[]
            {
                new AnimationEvent { functionName = "OnAnimAudioTrigger", stringParameter = "sfx/install1.wav", time = 0.1f },
                new AnimationEvent { functionName = "OnAnimComplete", time = 0.45f },
            };
            var doorObject = new GameObject("door");
            var sprite = LevelBuilder.Child(doorObject, "sprite");
            sprite.AddComponent<SpriteAnimPlayer>();
            var door = doorObject.AddComponent<Item>();
            var anims = ScriptableObject.CreateInstance<EntityAnimSet>();
            anims.Add(new EntityAnimation(open, "open", "door", null, Vector3.zero, Vector3.one, 12));
            anims.Add(new EntityAnimation(null, "opened", "door", null, Vector3.zero, Vector3.one, 1));
            door.AnimSet = anims;
            var chain = sprite.AddComponent<AnimChainHandler>();
            // animChain is private, and its ReorderableArray type is made through its non-public
            // constructor, as Activator's true argument allows.
            var chainField = typeof(AnimChainHandler).GetField("animChain", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            var names = (Malee.ReorderableArray<string>)System.Activator.CreateInstance(chainField.FieldType, true);
            names.AddRange(new[] { "open", "opened" });
            chainField.SetValue(chain, names);
            Host.Step();
            door.PlayAnim(anims.GetAnimByName("open"));
            // At 0.3 s the sound event at 0.1 s has fired, matching sfx/install1.wav to the loaded
            // set's install1 clip, but the 0.45 s completion has not.
            Frames(0.3f);
            Assert.Equal("install1", doorObject.GetComponent<AudioSource>().lastOneShotClip?.name);
            Assert.Equal("open", door.CurrentAnimName);
            // At 0.6 s, past the completion event and the 0.5 s clip end, the chain has moved on
            // to opened.
            Frames(0.3f);
            Assert.Equal("opened", door.CurrentAnimName);

            // A set whose clip names differ only in case still loads, and a clip plays by name.
            var twins = ScriptableObject.CreateInstance<LevelAudioSet>();
            LevelBuilder.Set(twins, "_gameAudioClips", new List<GameAudioClip> { new GameAudioClip { Clip = Clip("Knock", 1f) }, new GameAudioClip { Clip = Clip("knock", 1f) } });
            // Loading these two does not fail, and the clip played matches knock without regard to
            // case.
            player.LoadAudioSet(twins);
            player.PlayJingleByName("knock");
            Assert.Equal("knock", jingles.lastOneShotClip.name, ignoreCase: true);
        }
    }
}
