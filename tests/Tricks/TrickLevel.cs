using System.Collections.Generic;
using SYDATO.Game;
using SYDATO.Game.Logic;
using UnityEngine;
using static Game.Tests.Level.LevelBuilder;

namespace Game.Tests.Tricks
{
    // What the trick and mini-game tests add to a LevelBuilder level, as a scene holds it.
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
    }
}
