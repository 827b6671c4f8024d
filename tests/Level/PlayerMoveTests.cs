using Rewired;
using SYDATO.Game;
using SYDATO.Game.Logic;
using UnityEngine;
using Xunit;

namespace Game.Tests.Level
{
    // The stick moves woody (Rewired axis → InputController → LogicController → WoodyMovement → body).
    [Collection("Host")]
    public class PlayerMoveTests
    {
        [Fact]
        public void StickMovesWoodyRight()
        {
            var level = new LevelBuilder(InputDevice.GamePad);
            var hall = level.Room("hall");
            var woody = level.Woody(hall, 5f);
            level.Start(30);
            float x = woody.Entity.Position.x;

            ReInput.players.GetPlayer(0).SetAxis(RewiredConsts.Action.MoveWoodyX, 1f);
            LevelBuilder.Step(30);

            Assert.True(woody.Entity.Position.x > x + 1f, "woody at " + woody.Entity.Position);
            Assert.Equal(MoveDir.Right, level.Logic.CalculateMoveDir());

            // Up on the stick is up, alone as in a diagonal.
            ReInput.players.GetPlayer(0).SetAxis(RewiredConsts.Action.MoveWoodyX, 0f);
            ReInput.players.GetPlayer(0).SetAxis(RewiredConsts.Action.MoveWoodyY, 1f);
            LevelBuilder.Step(2);
            Assert.Equal(MoveDir.Up, level.Logic.CalculateMoveDir());
            ReInput.players.GetPlayer(0).SetAxis(RewiredConsts.Action.MoveWoodyX, 1f);
            LevelBuilder.Step(2);
            Assert.Equal(MoveDir.UpRight, level.Logic.CalculateMoveDir());
            ReInput.players.GetPlayer(0).SetAxis(RewiredConsts.Action.MoveWoodyY, 0f);
        }

        // A click on the floor of another room becomes a GotoPositionCommand (as
        // LogicController.HandleMouseClick makes it) → MoveJob → Dijkstra/ChangeRoomJob → MoveInRoomJob.
        [Fact]
        public void ClickInTheNextRoomWalksWoodyThroughTheDoor()
        {
            var level = new LevelBuilder(InputDevice.MouseKeyboard);
            var hall = level.Room("hall");
            var kitchen = level.Room("kitchen", 30f);
            level.Door(hall, 18f, kitchen, 2f);
            var woody = level.Woody(hall, 5f);
            level.Start(30);

            var target = new Vector3(40f, 0f);
            Assert.True(woody.HandleTriggerCommand(GotoPositionCommand.Create(kitchen, target, null, false, false)));
            for (int i = 0; i < 1200 && !woody.Entity.IsAtPosition(target); i++) Host.Step();

            Assert.Same(kitchen, woody.CurrentRoom);
            Assert.True(woody.Entity.IsAtPosition(target), "woody at " + woody.Entity.Position);
        }

        // An open level exit whose door leads to a named room keeps the door's far end in that room.
        [Fact]
        public void AnOpenLevelExitKeepsItsDoorInItsTargetRoom()
        {
            var level = new LevelBuilder(InputDevice.MouseKeyboard);
            var hall = level.Room("hall");
            var kitchen = level.Room("kitchen", 30f);
            var door = level.Door(hall, 18f, kitchen, 2f);
            var exit = LevelBuilder.Put<LevelExit>(hall, "exit", new Vector3(16f, 0f));
            LevelBuilder.HotRegion(exit);
            LevelBuilder.Set(exit, "visualEntities", new System.Collections.Generic.List<GameEntity>());
            LevelBuilder.Set(exit, "targetRoomName", "kitchen");
            exit.ExitPortal = door;
            level.Woody(hall, 5f);
            level.Start(30);

            Assert.Same(kitchen, exit.TargetRoom);
            Assert.Same(kitchen, door.TargetPortal.CurrentRoom);
        }

        // Using a container walks woody there (UseObjectCommand → PlayerActionJob →
        // CommandJob.UseItem → ShowContainerJob → TakeJob) and moves its item into his inventory.
        [Fact]
        public void UsingAContainerPutsItsItemInWoodysInventory()
        {
            var level = new LevelBuilder(InputDevice.MouseKeyboard);
            var hall = level.Room("hall");
            var beer = level.Thing("beer");
            var fridge = level.Item(hall, "fridge", 12f, beer);
            var woody = level.Woody(hall, 5f);
            level.Start(30);

            Assert.True(woody.HandleTriggerCommand(UseObjectCommand.Create(fridge, null, false)));
            for (int i = 0; i < 1200 && woody.Entity.Inventory.GetTotalCount() == 0; i++) Host.Step();

            Assert.Equal(1, woody.Entity.Inventory.GetTotalCount());
            Assert.Equal(0, fridge.Inventory.GetTotalCount());

            // Taking it again while woody holds it is declined without an error, and he goes on.
            LevelBuilder.Step(120);
            fridge.Inventory.Add(beer);
            string log = Flow.FlowWorld.Log(() =>
            {
                Assert.True(woody.HandleTriggerCommand(UseObjectCommand.Create(fridge, null, false)));
                LevelBuilder.Step(600);
            });
            Assert.DoesNotContain("Exception", log);
            Assert.Equal(1, woody.Entity.Inventory.GetTotalCount());
            Assert.Equal(1, fridge.Inventory.GetTotalCount());
            Assert.False(fridge.IsLocked);
        }
    }
}
