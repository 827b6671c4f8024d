using Rewired;
using SYDATO.Game;
using SYDATO.Game.Logic;
using UnityEngine;
using Xunit;

namespace Game.Tests.Level
{
    // In-level HUD jobs driven through the pad as a player would: J9's door, J11 hot entity, J14 cycling, J20 pause.
    [Collection("Host")]
    public class HudJobTests
    {
        static Player Pad => ReInput.players.GetPlayer(0);

        // J9: pushing the stick at a door makes it hot (AtDoorRight), the next push uses it → ChangeRoomJob.
        [Fact]
        public void StickAtADoorTakesWoodyIntoTheNextRoom()
        {
            var level = new LevelBuilder(InputDevice.GamePad);
            var hall = level.Room("hall");
            var kitchen = level.Room("kitchen", 30f);
            level.Door(hall, 18f, kitchen, 2f);
            var woody = level.Woody(hall, 14f);
            level.Start(30);

            Pad.SetAxis(RewiredConsts.Action.MoveWoodyX, 1f);
            for (int i = 0; i < 1200 && woody.CurrentRoom != kitchen; i++) Host.Step();

            Assert.Same(kitchen, woody.CurrentRoom);
        }

        // J11: standing at an object makes it the hot entity (RegionHandler hot region → LC.RefreshHotEntity).
        [Fact]
        public void StandingAtAnObjectMakesItHot()
        {
            var level = new LevelBuilder(InputDevice.GamePad);
            var hall = level.Room("hall");
            var lamp = level.Item(hall, "lamp", 6f);
            LevelBuilder.HotRegion(lamp);
            level.Woody(hall, 6f);
            level.Start(30);

            Assert.Same(lamp, level.Logic.HotEntity);
        }

        // J14: the triggers cycle the selected inventory slot both ways, wrapping at the ends.
        [Fact]
        public void TriggersCycleTheSelectedItem()
        {
            var level = new LevelBuilder(InputDevice.GamePad);
            var hall = level.Room("hall");
            var woody = level.Woody(hall, 5f);
            var beer = level.Thing("beer");
            var soap = level.Thing("soap");
            var inventory = woody.gameObject.AddComponent<InventoryHandler>();
            level.Start(30);
            inventory.Add(beer);
            inventory.Add(soap);
            LevelBuilder.Step(2);
            var first = level.UI.GetSelectedInventoryItem();

            Press(RewiredConsts.Action.InventoryRight);
            var second = level.UI.GetSelectedInventoryItem();
            Press(RewiredConsts.Action.InventoryLeft);

            Assert.NotNull(first);
            Assert.NotSame(first, second);
            Assert.Contains(second, new[] { beer, soap });
            Assert.Same(first, level.UI.GetSelectedInventoryItem());
        }

        // J20: the pause button shows the pause screen and stops time; its resume button goes back.
        [Fact]
        public void PauseStopsTimeAndResumeRestartsIt()
        {
            var level = new LevelBuilder(InputDevice.GamePad);
            var hall = level.Room("hall");
            level.Woody(hall, 5f);
            level.Start(30);

            Press(RewiredConsts.Action.GamePause);
            Assert.True(level.UI.IsLevelPauseScreenVisible);
            Assert.Equal(0f, Time.timeScale);

            var screen = level.UI.GetComponentInChildren<SYDATO.Game.UI.LevelPauseScreen>();
            LevelBuilder.Get<UnityEngine.UI.Button>(screen, "resumeButton").onClick.Invoke();
            LevelBuilder.Step(5);
            Assert.False(level.UI.IsLevelPauseScreenVisible);
            Assert.Equal(1f, Time.timeScale);
        }

        static void Press(int action)
        {
            Pad.SetButton(action, true);
            LevelBuilder.Step(2);
            Pad.SetButton(action, false);
            LevelBuilder.Step(2);
        }
    }
}
