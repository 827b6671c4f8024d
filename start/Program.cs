using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using System.Threading;
using Rewired;
using SYDATO.Game.UI;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Start
{
    // The host's part of the player: it registers the scenes, runs the frames (first the load hooks
    // and scene 0) and feeds typed lines to the input system, one Rewired action a line.
    public static class Program
    {
        // Frames between two presses, so piped lines meet the screens they are meant for.
        const int PressGap = 30;

        public static int Main()
        {
            Application.productName = "SYDATO";
            // The typed lines are the presses of one pad.
            ReInput.controllers.ConnectJoystick();
            Scenes.Register();
            Host.RealTime = !Console.IsInputRedirected;

            var actions = typeof(RewiredConsts.Action).GetFields(BindingFlags.Public | BindingFlags.Static).Select(f => f.Name).ToArray();
            Console.WriteLine("Type one action a line, an axis with a value (e.g. MenuNavStickY -1); end of input quits: " + string.Join(", ", actions));

            var lines = new ConcurrentQueue<string>();
            bool inputEnded = false;
            new Thread(() =>
            {
                for (string line; (line = Console.ReadLine()) != null;)
                    lines.Enqueue(line);
                inputEnded = true;
            }) { IsBackground = true }.Start();

            Player player = ReInput.players.GetPlayer(0);
            int held = -1, idle = 0, quitTries = 0;
            bool pressed = false;
            while (!Host.QuitRequested)
            {
                if (held >= 0)
                {
                    player.SetAxis(held, 0f);
                    held = -1;
                }
                if (++idle >= PressGap)
                {
                    // Nothing is drawn: after a press, what a player would see is printed instead.
                    if (pressed)
                        Console.WriteLine(Shown());
                    pressed = false;
                    if (lines.TryDequeue(out string line))
                    {
                        if (line.Trim().Length == 0)
                            continue;
                        if (!Parse(line, out int id, out float value))
                            Console.Error.WriteLine("Not an action: " + line);
                        else
                            player.SetAxis(held = id, value);
                        idle = 0;
                        pressed = true;
                    }
                    else if (inputEnded && lines.IsEmpty)
                    {
                        // The game may ask to confirm the quit: the answer is a submit.
                        if (quitTries++ == 0)
                            Application.Quit();
                        else if (quitTries == 2)
                            player.SetAxis(held = RewiredConsts.Action.MenuConfirm, 1f);
                        else
                            break;
                        idle = 0;
                    }
                }
                Host.Run(1);
            }
            return Host.ExitCode;
        }

        // A typed line: an action of RewiredConsts, and for an axis its value (a button is pressed with 1).
        public static bool Parse(string line, out int action, out float value)
        {
            string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            action = words.Length > 0 ? ReInput.mapping.GetActionId(words[0]) : -1;
            value = 1f;
            return action >= 0 && (words.Length < 2 || float.TryParse(words[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value));
        }

        // The visible screens and panels, the selected entry, and a shown message box's title and text.
        static string Shown()
        {
            var panels = UnityEngine.Object.FindObjectsOfType<PanelHandlerBase>().Where(p => p.IsVisible && !(p is SubmitCancelPanel)).Select(p => p.name);
            GameObject selected = EventSystem.current != null ? EventSystem.current.currentSelectedGameObject : null;
            string shown = "  [" + string.Join(" / ", panels) + "] " + (selected != null ? selected.name : "");
            MessageBox box = UIControllerBase.HasInstance ? UIControllerBase.Instance.CurrentMessageBox : null;
            if (box != null)
                shown += " \"" + box.transform.Find("Caption").GetComponent<TextMeshProUGUI>().text + ": "
                    + box.transform.Find("Content").GetComponent<TextMeshProUGUI>().text + "\"";
            return shown;
        }
    }
}
