using SmartLocalization;
using SYDATO.Game.Localization;
using SYDATO.Game.UI;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.Flow.FlowWorld;
using static Game.Tests.Level.LevelBuilder;

namespace Game.Tests.Flow
{
    // J28 (a language picked on the options panel reaches the panel texts) and the debug tools.
    public class LanguageAndDebugTests
    {
        public LanguageAndDebugTests()
        {
            Host.Reset();
        }

        [Fact]
        public void PickingALanguageOnTheButtonRelabelsThePanelTexts()
        {
            var lm = LanguageManager.Instance;
            var go = new GameObject("OptionsPanel");
            go.SetActive(false);
            Set(go.AddComponent<SubMenuPanel>(), "hideAtStart", false);
            var okLabel = Child(go, "ok").AddComponent<TextMeshProUGUI>();
            okLabel.text = "?";
            okLabel.gameObject.AddComponent<LocalizedKeyProvider>().LocalizedKey = "TRC|GENERIC|Ok";
            Set(go.AddComponent<UIPanelResolver>(), "localizedKeys", new System.Collections.Generic.List<LocalizedKeyProvider>());
            var langGo = Child(go, "language");
            langGo.AddComponent<Button>();
            var langLabel = langGo.AddComponent<TextMeshProUGUI>();
            var langButton = langGo.AddComponent<LanguageButtonHandler>();
            go.SetActive(true);
            Host.Step();
            okLabel.text = "?";

            langButton.OnMove(new AxisEventData(EventSystem.current) { moveDir = MoveDirection.Right });

            Assert.Equal(lm.GetTextValue("TRC|GENERIC|Ok"), okLabel.text);
            Assert.Equal(lm.CurrentlyLoadedCulture.nativeName, langLabel.text);
        }

        [Fact]
        public void TheMessageBoxDebuggerRemovesItselfInARelease()
        {
            var go = new GameObject("debug");
            go.AddComponent<MessageBoxDebugger>();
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
            Assert.Equal(Time.deltaTime, Get<System.Collections.Generic.List<float>>(fps, "listDeltaTime")[255]);
        }
    }
}
