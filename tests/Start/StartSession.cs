using System;
using SYDATO.Game;
using SYDATO.Game.UI;
using UnityEngine;
using Xunit;

namespace Game.Tests.Start
{
    // A session of the game as the start runs it: the start's scenes, the host's pad, presses typed
    // as the start types them, and a save folder of the test's own that stays across restarts.
    public abstract class StartSession : IDisposable
    {
        protected readonly SaveFolder Folder = new SaveFolder();

        protected StartSession()
        {
            Folder.Use();
            Restart();
        }

        public void Dispose()
        {
            Host.Reset();
            Application.productName = null;
            Folder.Dispose();
        }

        // A fresh session as the player starts one, with the start's scenes; the save folder stays.
        protected static void Restart()
        {
            Host.Reset();
            PersistentData.Reset();
            SteamPlatform.ClearSteamStarted();
            VideoScreen.OnVideoFinished = null;
            Application.productName = "SYDATO";
            Rewired.ReInput.controllers.ConnectJoystick();
            global::Start.Scenes.Register();
        }

        // Scene 0 runs until the launch screen is up; a submit there opens the menu.
        protected static MenuScreen OpenMenu()
        {
            Host.Run(60);
            Type("MenuConfirm");
            return UnityEngine.Object.FindObjectOfType<MenuScreen>();
        }

        // Each line pressed for one frame as the start presses it: an action, or an axis and its value.
        protected static void Type(params string[] lines)
        {
            var pad = Rewired.ReInput.players.GetPlayer(0);
            foreach (string line in lines)
            {
                Assert.True(global::Start.Program.Parse(line, out int action, out float value), line);
                pad.SetAxis(action, value);
                Host.Run(1);
                pad.SetAxis(action, 0f);
                Host.Run(30);
            }
        }

        // The open prompt shows this title and question on its labels.
        protected static void AssertPrompt(string title, string question)
        {
            var box = UIControllerBase.Instance.CurrentMessageBox;
            Assert.NotNull(box);
            Assert.Equal(title, box.transform.Find("Caption").GetComponent<TMPro.TextMeshProUGUI>().text);
            Assert.Equal(question, box.transform.Find("Content").GetComponent<TMPro.TextMeshProUGUI>().text);
        }

        protected static void Down(int entries)
        {
            for (int i = 0; i < entries; i++)
                Type("MenuNavStickY -1");
        }
    }
}
