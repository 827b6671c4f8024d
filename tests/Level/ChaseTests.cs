using System.Collections.Generic;
using Rewired;
using SYDATO.Game;
using SYDATO.Game.Logic;
using SYDATO.Game.Unknown;
using UnityEngine;
using Xunit;

namespace Game.Tests.Level
{
    // Noise wakes a sleeping neighbour (NoiseManager → "run" trigger → RunToRoomCommand → HunterJob),
    // a caught woody loses a life (fight trigger → FightJob → "die" → DieJob → DecreaseLifesCounter), which his head shows.
    [Collection("Host")]
    public class ChaseTests
    {
        static Player Pad => ReInput.players.GetPlayer(0);

        LevelBuilder level;
        ActorBrain woody, neighbor;

        void Build(bool sleeping, bool catches = false)
        {
            level = new LevelBuilder(InputDevice.GamePad);
            var hall = level.Room("hall");
            woody = level.Woody(hall, 3f);
            neighbor = level.Neighbor(hall, 17f);
            if (catches) neighbor.AddTrigger(ScriptableObject.CreateInstance<ObjectTrigger>().Initialize("fight", null, TriggerFlag.InSameRoom, true, "woody"));
            level.Start(0);
            neighbor.Entity.IsHidden = sleeping;
        }

        // Walking makes more noise a tick than the manager lets decay, sneaking less: only walking
        // reaches the threshold and sends the sleeper hunting.
        [Theory]
        [InlineData(false, true)]
        [InlineData(true, false)]
        public void WalkingPastASleepingNeighbourWakesHimSneakingDoesNot(bool sneak, bool alarmed)
        {
            Build(sleeping: true);
            LevelBuilder.Step(10);
            Pad.SetButton(RewiredConsts.Action.Sneak, sneak);
            Pad.SetAxis(RewiredConsts.Action.MoveWoodyX, 1f);
            LevelBuilder.Step(60);

            Assert.True(woody.Entity.Position.x > 4f, "woody at " + woody.Entity.Position);
            Assert.Equal(alarmed, level.Logic.IsHunterModeActive);
            Assert.True(level.Logic.TheNoiseManager.CurrentNoiseLevel < level.Logic.TheNoiseManager.TriggerThreshold);
        }

        [Fact]
        public void CaughtWoodyLosesALifeAndRespawns()
        {
            Build(sleeping: false, catches: true);
            int lives = level.Logic.TheGameScore.LivesCount;
            LevelBuilder.Step(120);

            Assert.Equal(lives - 1, level.Logic.TheGameScore.LivesCount);
            // The player's head shows the lives left.
            Assert.Equal("lives" + (lives - 1), level.UI.PlayerHeadPanel.GetComponent<Animancer.AnimancerComponent>().States.Current.Clip.name);
            Assert.True(woody.IsRespawning);
            Assert.False(level.UI.IsLevelEndScreenVisible);
        }

        [Fact]
        public void CaughtOnTheLastLifeLosesTheLevel()
        {
            Build(sleeping: false, catches: true);
            level.Logic.TheGameScore.LivesCount = 1;
            LevelBuilder.Step(120);

            Assert.Equal(0, level.Logic.TheGameScore.LivesCount);
            Assert.True(level.UI.IsLevelEndScreenVisible);
        }

        // Woken in a level without a neighbour and away from woody, the pet falls asleep again.
        [Fact]
        public void APetWokenWithoutANeighbourFallsAsleep()
        {
            level = new LevelBuilder(InputDevice.GamePad);
            woody = level.Woody(level.Room("hall"), 3f);
            var pet = level.Actor("pet", level.Room("yard", 30f), 10f, ScriptableObject.CreateInstance<PetBrain>());
            level.Start(0);

            string log = Flow.FlowWorld.Log(() =>
            {
                level.Logic.TheTriggerHandler.CauseTrigger("wakeup", pet, woody.Entity);
                LevelBuilder.Step(120);
            });

            Assert.DoesNotContain("Exception", log);
            Assert.True(pet.Entity.IsHidden);
        }

        // A repeating near-object trigger fires once while its actor stays near; a noise trigger fires.
        [Fact]
        public void NearObjectTriggerFiresOnceAndNoiseTriggerFires()
        {
            level = new LevelBuilder(InputDevice.GamePad);
            var hall = level.Room("hall");
            woody = level.Woody(hall, 3f);
            level.Item(hall, "chair", 12f);
            var script = ScriptableObject.CreateInstance<CountingScript>();
            var aux = level.Actor("aux", hall, 12f, script);
            aux.AddTrigger(ScriptableObject.CreateInstance<ObjectTrigger>().Initialize("near", null, TriggerFlag.NearObject, true, "hall/chair"));
            aux.AddTrigger(ScriptableObject.CreateInstance<NoiseTrigger>().Initialize("noise", null, TriggerFlag.InSameHouse, false, 0));
            level.Start(60);

            Assert.Equal(new[] { "near", "noise" }, script.Got.ToArray());
        }

        // A brain script that takes every command and notes its name.
        class CountingScript : BrainScriptBase
        {
            public readonly List<string> Got = new List<string>();
            protected override void OnEnable() { }
            protected override void InitState(ActorBrain theBrain) { }
            public override HandleAbleTag MayHandleCommand(ActorBrain theBrain, Command cmd) => HandleAbleTag.Yes;
            public override void HandleCommand(ActorBrain theBrain, Command cmd) => Got.Add(cmd.Name);
        }
    }
}
