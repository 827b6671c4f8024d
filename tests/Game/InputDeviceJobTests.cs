using Rewired.Integration.UnityUI;
using SYDATO.Game;
using SYDATO.Game.UI;
using Game.Tests.Level;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Game
{
    // J29: switching the input device reconfigures the UI input and tells its listeners; the zoom and trick cams.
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

        [Fact]
        public void ZoomAndTrickCamToggleOnTheGameCamera()
        {
            var level = new LevelBuilder();
            var hall = level.Room("hall");
            level.Woody(hall, 5f);
            var neighbor = level.Actor("neighbor", hall, 15f);
            level.Start();
            var cam = level.Logic.TheGameCam;

            level.Logic.ToggleZoomCam();
            LevelBuilder.Step(10);
            Assert.True(cam.IsZoomed);
            level.Logic.ToggleZoomCam();
            LevelBuilder.Step(10);
            Assert.False(cam.IsZoomed);

            level.Logic.ToggleTrickCam(true);
            LevelBuilder.Step(5);
            Assert.True(cam.IsTrickCamActive);
            Assert.True(cam.IsUserInitiatedTrickCam);
            level.Logic.ToggleTrickCam(true);
            LevelBuilder.Step(120);
            Assert.False(cam.IsTrickCamActive);
            Assert.False(level.Player.IsPaused);
        }
    }
}
