using Rewired.Integration.UnityUI;
using SYDATO.Game;
using SYDATO.Game.UI;
using Game.Tests.Level;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Game
{
    // Switching the input device reconfigures the UI input and tells its listeners; the zoom cam.
    public class InputDeviceJobTests
    {
        [Fact]
        public void SwitchingDeviceReconfiguresInputAndShowsTheHintOverlay()
        {
            var level = new LevelBuilder(InputDevice.MouseKeyboard);
            level.Woody(level.Room("hall"), 5f);
            level.Start();
            // The start's overlay in the master scene, hidden until the device changes.
            var overlay = level.UI.GetComponentInChildren<InputDeviceHintOverlay>(true);
            var overlayPanel = overlay.GetComponentInChildren<PanelHandlerBase>(true);
            var image = overlay.GetComponentInChildren<Image>(true);
            Sprite pad = LevelBuilder.Get<Sprite>(overlay, "gamepadInputSprite"), mouse = LevelBuilder.Get<Sprite>(overlay, "mouseInputSprite");
            Assert.False(overlayPanel.IsVisible);

            Assert.True(InputController.SetCurrentInputDevice(InputDevice.GamePad));
            Assert.Equal(InputDevice.GamePad, InputController.CurrentInputDevice);
            Assert.False(Cursor.visible);
            var module = InputController.CurrentEventSystem.GetComponent<RewiredStandaloneInputModule>();
            Assert.False(module.allowMouseInput);
            Assert.Same(pad, image.sprite);
            LevelBuilder.Step(5);
            Assert.True(overlayPanel.IsVisible);
            Assert.False(InputController.SetCurrentInputDevice(InputDevice.GamePad));

            LevelBuilder.Step(200);
            Assert.False(overlayPanel.IsVisible);

            Assert.True(InputController.SetCurrentInputDevice(InputDevice.MouseKeyboard));
            Assert.True(module.allowMouseInput);
            Assert.Same(mouse, image.sprite);
        }

        // A level begun on the pad has no mouse panel; switched to the mouse, its HUD takes the pointer.
        [Fact]
        public void APadLevelSwitchedToTheMouseTakesThePointer()
        {
            var level = new LevelBuilder(InputDevice.GamePad);
            level.Woody(level.Room("hall"), 5f);
            level.Start();
            Assert.True(InputController.SetCurrentInputDevice(InputDevice.MouseKeyboard));
            Assert.True(level.UI.HUDReceivesPointerInput);
        }

        // The pad's zoom button zooms the game camera out and back (the trick cam is in the pad test of tests/Level).
        [Fact]
        public void ZoomButtonTogglesTheZoomCam()
        {
            var level = new LevelBuilder();
            level.Woody(level.Room("hall"), 5f);
            level.Start();
            foreach (bool zoomed in new[] { true, false })
            {
                LevelBuilder.Press(RewiredConsts.Action.ZoomCamera, after: 10);
                Assert.Equal(zoomed, level.Logic.TheGameCam.IsZoomed);
            }
        }
    }
}
