using Rewired.Integration.UnityUI;
using SYDATO.Game;
using SYDATO.Game.UI;
using Game.Tests.Level;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Game
{
    // J29: switching the input device reconfigures the UI input and tells its listeners; the zoom cam.
    public class InputDeviceJobTests
    {
        [Fact]
        public void SwitchingDeviceReconfiguresInputAndShowsTheHintOverlay()
        {
            var level = new LevelBuilder(InputDevice.MouseKeyboard);
            level.Woody(level.Room("hall"), 5f);
            level.Start();
            var hint = new GameObject("DeviceHint");
            hint.SetActive(false);
            var panel = LevelBuilder.Child(hint, "panel");
            panel.AddComponent<CanvasGroup>();
            var overlayPanel = panel.AddComponent<PanelHandlerBase>();
            var image = LevelBuilder.Child(panel, "icon").AddComponent<Image>();
            var overlay = hint.AddComponent<InputDeviceHintOverlay>();
            Sprite pad = Sprite.Create(null, new Rect(0, 0, 1, 1), Vector2.zero), mouse = Sprite.Create(null, new Rect(0, 0, 1, 1), Vector2.zero);
            LevelBuilder.Set(overlay, "gamepadInputSprite", pad);
            LevelBuilder.Set(overlay, "mouseInputSprite", mouse);
            LevelBuilder.Set(overlay, "stayDuration", 1f);
            hint.SetActive(true);
            Host.Step();

            Assert.True(InputController.SetCurrentInputDevice(InputDevice.GamePad));
            Assert.Equal(InputDevice.GamePad, InputController.CurrentInputDevice);
            Assert.False(Cursor.visible);
            var module = InputController.CurrentEventSystem.GetComponent<RewiredStandaloneInputModule>();
            Assert.False(module.allowMouseInput);
            Assert.Same(pad, image.sprite);
            Assert.True(overlayPanel.IsVisible);
            Assert.False(InputController.SetCurrentInputDevice(InputDevice.GamePad));

            LevelBuilder.Step(90);
            Assert.False(overlayPanel.IsVisible);

            Assert.True(InputController.SetCurrentInputDevice(InputDevice.MouseKeyboard));
            Assert.True(module.allowMouseInput);
            Assert.Same(mouse, image.sprite);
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
