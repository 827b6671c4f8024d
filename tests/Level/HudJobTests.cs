using Rewired;
using SYDATO.Game;
using SYDATO.Game.Logic;
using SYDATO.Game.UI;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Level
{
    // In-level jobs driven through the pad as a player would, with the shipped control states: the
    // door, the mapped buttons, the pause.
    [Collection("Host")]
    public class HudJobTests
    {
        static Player Pad => ReInput.players.GetPlayer(0);

        // Pushing the stick at a door makes it hot (AtDoorRight), the next push uses it → ChangeRoomJob.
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

        // The pad's buttons at an object, through the shipped control states: standing at it makes it
        // hot, west looks at the world, north at the selected item, south uses the object, which
        // woody looks at in a text bubble, the triggers cycle the items, east turns the
        // trick cam on and off.
        [Fact]
        public void PadButtonsAtAnObjectDoTheirJobs()
        {
            var level = new LevelBuilder(InputDevice.GamePad);
            var hall = level.Room("hall");
            var lamp = level.Item(hall, "lamp", 6f);
            LevelBuilder.Set(lamp.gameObject.AddComponent<DescriptionHandler>(), "_description", new DescriptionRecord("lamp", "Lamp", "An old lamp", null, null, null));
            LevelBuilder.HotRegion(lamp);
            var woody = level.Woody(hall, 6f);
            level.Actor("neighbor", level.Room("yard", 40f), 10f);
            var beer = level.Thing("beer");
            var soap = level.Thing("soap");
            level.Start(30);
            var inventory = woody.Entity.Inventory ?? woody.Entity.AddInventory();
            inventory.Add(beer);
            inventory.Add(soap);
            LevelBuilder.Step(2);
            Assert.Same(lamp, level.Logic.HotEntity);

            // The hint slots show the pad buttons of the state: with no items yet, the zoom alone.
            Assert.Equal(new[] { "LeftShoulder" }, Hints());

            LevelBuilder.Press(RewiredConsts.Action.InspectWorld);
            var description = LevelBuilder.Get<TextBubble>(level.UI.PlayerHeadPanel, "descriptionBubble");
            Assert.True(description.IsVisible);
            Assert.Equal(new[] { "Lamp", "An old lamp" }, Texts(description));
            LevelBuilder.Press(RewiredConsts.Action.InspectInventory);
            description = LevelBuilder.Get<TextBubble>(level.UI.InventoryPanel, "descriptionBubble");
            Assert.True(description.IsVisible);
            Assert.Contains(Texts(description)[0], new[] { "beer", "soap" });

            LevelBuilder.Press(RewiredConsts.Action.Action0);
            LevelBuilder.Step(5);
            Assert.Equal("An old lamp", LevelBuilder.Get<TMPro.TextMeshProUGUI>(woody.Entity.TextBubble, "textField").text);
            Assert.True(woody.Entity.TextBubble.IsVisible);

            var first = level.UI.GetSelectedInventoryItem();
            LevelBuilder.Press(RewiredConsts.Action.InventoryRight);
            // The trigger goes to the combine state, whose hints add the inventory's buttons.
            Assert.Equal(new[] { "LeftShoulder", "LeftTrigger", "RightShoulder" }, Hints());
            var second = level.UI.GetSelectedInventoryItem();
            LevelBuilder.Press(RewiredConsts.Action.InventoryLeft);
            Assert.NotSame(first, second);
            Assert.Contains(second, new[] { beer, soap });
            Assert.Same(first, level.UI.GetSelectedInventoryItem());

            var cam = level.Logic.TheGameCam;
            LevelBuilder.Press(RewiredConsts.Action.ActionCam);
            Assert.True(cam.IsTrickCamActive);
            LevelBuilder.Press(RewiredConsts.Action.ActionCam);
            LevelBuilder.Step(120);
            Assert.False(cam.IsTrickCamActive);
        }

        // The hint slots shown, and what a bubble's caption and text say.
        static string[] Hints() => GameUI.Instance.GetComponentsInChildren<HintIconSlotHandler>().Select(slot => slot.name).ToArray();

        static string[] Texts(TextBubble bubble) => new[] { "caption", "textField" }.Select(field => LevelBuilder.Get<TMPro.TextMeshProUGUI>(bubble, field).text).ToArray();

        // The hideout on the pad: south at a hideout hides woody in it (HideJob), south again leaves it.
        [Fact]
        public void SouthHidesWoodyInAHideoutAndLeavesIt()
        {
            var level = new LevelBuilder(InputDevice.GamePad);
            var hall = level.Room("hall");
            var wardrobe = level.Item(hall, "wardrobe", 6f);
            LevelBuilder.Set(wardrobe, "_flags", EntityFlag.HideOut);
            LevelBuilder.HotRegion(wardrobe);
            var woody = level.Woody(hall, 6f);
            level.Start(30);

            LevelBuilder.Press(RewiredConsts.Action.Action0);
            for (int i = 0; i < 600 && !woody.Entity.IsHidden; i++) Host.Step();
            Assert.True(woody.Entity.IsHidden);
            Assert.Same(wardrobe, woody.Entity.ParentEntity);

            LevelBuilder.Step(10);
            LevelBuilder.Press(RewiredConsts.Action.Action0);
            for (int i = 0; i < 600 && woody.Entity.ParentEntity != null; i++) Host.Step();
            Assert.Null(woody.Entity.ParentEntity);
            Assert.False(woody.Entity.IsHidden);
        }

        // A HUD panel faded out and shown again is opaque; a box opened over another gives the
        // focus back to the pause screen's button once it closes.
        [Fact]
        public void HiddenPanelsAndReplacedBoxesComeBackAsBefore()
        {
            var level = new LevelBuilder(InputDevice.GamePad);
            level.Woody(level.Room("hall"), 5f);
            level.Start(30);

            var inventory = level.UI.InventoryPanel;
            level.UI.IsInventoryPanelVisible = true;
            inventory.FadeOut(0.3f);
            LevelBuilder.Step(30);
            level.UI.IsInventoryPanelVisible = true;
            Assert.Equal(1f, inventory.PanelCanvasGroup.alpha);

            LevelBuilder.Press(RewiredConsts.Action.GamePause);
            level.UI.OpenMessageBox("A", "a", "OK");
            level.UI.OpenMessageBox("B", "b", "OK");
            level.UI.CloseMessageBox();
            LevelBuilder.Step(2);
            Assert.Equal("Resume", InputController.CurrentEventSystem.currentSelectedGameObject.name);
        }

        // A heads panel without a mother head, and a HUD without a game time label, still set up the
        // HUD and follow the score: a level with no neighbour hides his head.
        [Fact]
        public void HudSetsUpWithoutAMotherHeadOrAGameTimeLabel()
        {
            var level = new LevelBuilder(InputDevice.GamePad);
            level.Woody(level.Room("hall"), 5f);
            SceneManager.sceneLoaded += (scene, mode) =>
            {
                if (!GameUI.HasInstance) return;
                LevelBuilder.Set(GameUI.Instance.GetComponentInChildren<EnemyHeadsPanel>(true), "_motherHeadPanel", null);
                LevelBuilder.Set(GameUI.Instance, "gameTimeLabel", null);
            };
            Assert.DoesNotContain("Exception", Flow.FlowWorld.Log(() => level.Start()));
            Assert.False(level.UI.IsNeighborHeadVisible);
            Assert.True(level.Logic.IsCurrentLevelInitialized);
        }

        // The pause button shows the pause screen and stops time; its resume button goes back.
        // The pad moves through its buttons (Finish is there, as the test level asks for no coins);
        // Quit asks (Yes / No) and its OK goes back to the menu, on the pad by submit and with the
        // pointer by clicks.
        [Theory]
        [InlineData(InputDevice.GamePad)]
        [InlineData(InputDevice.MouseKeyboard)]
        public void PauseStopsTimeAndQuitGoesBackToTheMenu(InputDevice device)
        {
            var level = new LevelBuilder(device);
            var hall = level.Room("hall");
            level.Woody(hall, 5f);
            level.Start(30);

            LevelBuilder.Press(RewiredConsts.Action.GamePause);
            Assert.True(level.UI.IsLevelPauseScreenVisible);
            Assert.Equal(0f, Time.timeScale);

            var screen = level.UI.GetComponentInChildren<LevelPauseScreen>();
            LevelBuilder.Get<Button>(screen, "resumeButton").onClick.Invoke();
            LevelBuilder.Step(5);
            Assert.False(level.UI.IsLevelPauseScreenVisible);
            Assert.Equal(1f, Time.timeScale);

            LevelBuilder.Press(RewiredConsts.Action.GamePause);
            var quit = LevelBuilder.Get<Button>(screen, "quitButton");
            if (device == InputDevice.GamePad)
            {
                // Finish stays out of reach until the level's coins are collected.
                foreach (string button in new[] { "Resume", "Options", "Restart", "Finish", "Quit" })
                {
                    Assert.Equal(button, InputController.CurrentEventSystem.currentSelectedGameObject.name);
                    if (button == "Quit") break;
                    Pad.SetAxis(RewiredConsts.Action.MenuNavStickY, -1f);
                    LevelBuilder.Step(1);
                    Pad.SetAxis(RewiredConsts.Action.MenuNavStickY, 0f);
                    LevelBuilder.Step(2);
                }
                LevelBuilder.Press(RewiredConsts.Action.MenuConfirm);
            }
            else
            {
                quit.onClick.Invoke();
                LevelBuilder.Step(2);
            }
            var box = level.UI.CurrentMessageBox;
            Assert.NotNull(box);
            Assert.Equal("Quit", box.transform.Find("Caption").GetComponent<TMPro.TextMeshProUGUI>().text);
            var nav = box.GetComponentInChildren<SubmitCancelPanel>();
            Assert.Equal(new[] { "Yes", "No" }, new[] { nav.SubmitNode, nav.CancelNode }.Select(n => n.GetComponentInChildren<TMPro.TextMeshProUGUI>().text));
            if (device == InputDevice.GamePad)
                LevelBuilder.Press(RewiredConsts.Action.MenuConfirm);
            else
                nav.SubmitNode.GetComponent<Button>().onClick.Invoke();
            for (int i = 0; i < 300 && Object.FindObjectOfType<LaunchUI>() == null; i++) Host.Step();
            Assert.NotNull(Object.FindObjectOfType<LaunchUI>());
        }
    }
}
