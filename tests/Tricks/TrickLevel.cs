using System.Collections.Generic;
using Game.Tests.Level;
using SYDATO.Game;
using SYDATO.Game.Logic;
using SYDATO.Game.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Game.Tests.Level.LevelBuilder;

namespace Game.Tests.Tricks
{
    // What the trick, mini-game, level-end and tutorial tests add to a LevelBuilder level, as a scene holds it.
    static class TrickLevel
    {
        // An action of the entity for the given actor, playing the tricks while it runs.
        public static EntityAction Action(GameEntity entity, string name, string actor, float duration, params LevelTrick[] tricks)
        {
            var action = new EntityAction(name);
            Set(action, "_actorName", actor);
            action.Duration = duration;
            foreach (var trick in tricks) action.AddTrickReference(trick);
            var handler = entity.GetComponent<EntityActionHandler>() ?? entity.gameObject.AddComponent<EntityActionHandler>();
            var actions = Get<List<EntityAction>>(handler, "_actions") ?? new List<EntityAction>();
            actions.Add(action);
            Set(handler, "_actions", actions);
            return action;
        }

        static TextMeshProUGUI Label(GameObject parent, string name) => Child(parent, name).AddComponent<TextMeshProUGUI>();

        // The master scene's GameUI screen prefabs: the level end screen and the tutorial screen (shown once made).
        public static void Screens(GameUI ui)
        {
            Set(ui, "levelEndScreenPrefab", Host.CreatePrefab("levelend", go =>
            {
                var screen = go.AddComponent<LevelEndScreen>();
                Set(screen, "hideAtStart", false);
                Set(screen, "caption", Label(go, "caption"));
                Set(screen, "resultsPanel", Child(go, "results"));
                Set(screen, "failedPanel", Child(go, "failed"));
                foreach (string field in new[] { "coinsCountLabel", "coinsScoreLabel", "bonusCountLabel", "bonusScoreLabel", "perfectCountLabel",
                    "perfectScoreLabel", "timeValueLabel", "timeScoreLabel", "lifesCountLabel", "lifesScoreLabel", "totalScoreLabel" })
                    Set(screen, field, Label(go, field));
                Set(screen, "continueButton", Child(go, "continue").AddComponent<Button>());
                Set(screen, "restartButton", Child(go, "restart").AddComponent<Button>());
            }).GetComponent<LevelEndScreen>());
            Set(ui, "tutorialScreenPrefab", Host.CreatePrefab("tutorial", go =>
            {
                var screen = go.AddComponent<TutorialScreen>();
                Set(screen, "hideAtStart", false);
                Set(screen, "caption", Label(go, "caption"));
                var content = Label(go, "content");
                content.gameObject.AddComponent<SmartLocalization.LocalizedTextMeshPro>();
                Set(screen, "contentTextLabel", content);
                Set(screen, "continueButton", Child(go, "continue").AddComponent<Button>());
            }).GetComponent<TutorialScreen>());
        }

        // The launch scene's PlatformController and UserDataController, loaded, with the given tutorial level.
        public static UserDataController UserData(string levelName, int tutorialLevel = 1)
        {
            global::Game.Tests.SteamPlatform.ClearSteamStarted();
            var go = new GameObject("userdata");
            go.SetActive(false);
            go.AddComponent<PlatformController>();
            var udc = go.AddComponent<UserDataController>();
            Set(udc, "_levelSetSequence", Flow.FlowWorld.Sequence((new[] { levelName }, 0, 0)));
            go.SetActive(true);
            for (int i = 0; i < 30 && !udc.IsLoadingFinished; i++) Host.Step();
            udc.CurrentOptions.TutorialLevel = tutorialLevel;
            return udc;
        }
    }
}
