using System.Collections.Generic;
using UnityEngine;
using SYDATO.Core;

namespace SYDATO.Game.Logic
{
    /// <summary>
    /// Aggregate the available and executable actions for a game entity.
    /// An action is a non-interruptible process in the game that any entity may execute.
    /// We use it to call the CommandHandlers function 'execute'.
    /// 
    /// An action consists of:
    /// = e.g. object shuffles some cards
    /// * an optional player animation group (e.g. Shuffle + Idle)
    /// * an entity animation group (e.g. Shuffle + Idle)
    /// * an optional unlimited number of tricks to be called after the action has finished (e.g. play "Shuffle" joke).
    /// </summary>
    public sealed class EntityActionHandler : MonoBehaviour
    {
        [SerializeField]
        private List<EntityAction> _actions = null;

        private GameEntity _entity = null;

        void Awake()
        {
            if (_entity == null)
            {
                _entity = gameObject.GetComponent<GameEntity>();
            }
            
            if (_actions == null)
            {
                _actions = new List<EntityAction>();
            }
        }

        private void Start()
        {
            if (_entity != null)
            {
                SetRuntimeReferencesForActions();
            }
        }

        public List<EntityAction> Actions
        {
            get
            {
                return _actions;
            }
        }

        public GameEntity Entity
        {
            get
            {
                return _entity;
            }
        }

        public int Count
        {
            get
            {
                if (_actions == null)
                {
                    return 0;
                }
                return _actions.Count;
            }
        }

        public EntityAction GetActionByName(string actionName)
        {
            if (_actions == null)
            {
                return null;
            }

            foreach (EntityAction act in _actions)
            {
                if (!string.IsNullOrEmpty(act.ActionName) && act.ActionName.EqualsIgnoreCase(actionName))
                {
                    return act;
                }
            }
            return null;
        }

        public EntityAction GetActionByNameForActor(string actionName, ActorBrain actorBrain)
        {
            if (_actions == null)
            {
                return null;
            }

            foreach (EntityAction act in _actions)
            {
                if (!string.IsNullOrEmpty(act.ActionName) && act.ActorBrain == actorBrain && act.ActionName.EqualsIgnoreCase(actionName))
                {
                    return act;
                }
            }
            return null;
        }

        /// <summary>
        /// Get the entity action for a certain animation.
        /// </summary>
        /// <param name="animName">the animation name we want the action for.</param>
        /// <returns>null if there is no entity action for the passed animation name.</returns>
        public EntityAction GetActionByObjectAnimName(string animName)
        {
            if (_actions != null)
            {
                for (int i = 0; i < _actions.Count; i++)
                {
                    if (_actions[i] != null && _actions[i].ObjectAnimName.EqualsIgnoreCase(animName))
                    {
                        return _actions[i];
                    }
                }
            }
            return null;
        }

        public void Add(EntityAction newAction)
        {
            if (newAction == null)
            {
                return;
            }

            if (_actions == null)
            {
                _actions = new List<EntityAction>();
            }

            EntityAction existingAction = GetActionByNameForActor(newAction.ActionName, newAction.ActorBrain);

            if (existingAction != null)
            {
                _actions.Remove(existingAction);
            }
            _actions.Add(newAction);
        }

        public void Clear()
        {
            if (_actions != null)
            {
                _actions.Clear();
            }
        }

        public void SetRuntimeReferencesForActions()
        {
            if (_entity != null && _actions != null)
            {
                LogicController logic = LogicController.Instance;
                if (logic == null || logic.CurrentLevel == null)
                {
                    return;
                }

                for (int i = 0; i < _actions.Count; i++)
                {
                    EntityAction act = _actions[i];
                    if (act == null)
                    {
                        continue;
                    }

                    EntityAnimation objectAnim = null;
                    EntityAnimation actorAnim = null;
                    EntityAnimation objectNextAnim = null;
                    EntityAnimation actorNextAnim = null;

                    if (_entity.AnimSet != null)
                    {
                        if (!string.IsNullOrEmpty(act.ObjectAnimName))
                        {
                            objectAnim = _entity.AnimSet.GetAnimByName(act.ObjectAnimName);
                        }
                        if (!string.IsNullOrEmpty(act.ObjectNextAnimName))
                        {
                            objectNextAnim = _entity.AnimSet.GetAnimByName(act.ObjectNextAnimName);
                        }
                    }

                    Actor playerActor = logic.GetActorByName(act.ActorName);

                    if (playerActor != null && playerActor.AnimSet != null)
                    {
                        if (!string.IsNullOrEmpty(act.ActorAnimName))
                        {
                            actorAnim = playerActor.AnimSet.GetAnimByName(act.ActorAnimName);
                        }
                        if (!string.IsNullOrEmpty(act.ActorNextAnimName))
                        {
                            actorNextAnim = playerActor.AnimSet.GetAnimByName(act.ActorNextAnimName);
                        }
                    }

                    ActorBrain actBrain = playerActor == null ? null : playerActor.Brain;
                    ActorBrain behActBrain = string.IsNullOrEmpty(act.BehaviorActorName) ? null : logic.GetActorBrainByName(act.BehaviorActorName);

                    act.SetRuntimeReferences(actBrain, objectAnim, objectNextAnim, actorAnim, actorNextAnim, behActBrain, this);
                }
            }
        }

        /// <summary>
        /// Get the first level trick for an action which is tied into the level action-trick-pool and not just a dummy.
        /// </summary>
        /// <param name="action">The action we want to get the first none-dummy trick for.</param>
        /// <returns>the first tied-in level trick which the action references, null if there is none</returns>
        public LevelTrick GetFirstTrickForAction(EntityAction action)
        {
            if (action._levelTricks == null)
            {
                return null;
            }

            foreach (LevelTrick trick in action._levelTricks)
            {
                if (!trick.IsDummy)
                {
                    // we found a real nontempory level trick which is tied into the actions-trick-pool
                    return trick;
                }
            }
            return null;
        }

        public List<LevelTrick> GetAllTrickReferences()
        {
            List<LevelTrick> mergedList = new List<LevelTrick>();
            if (_actions != null)
            {
                foreach (EntityAction act in _actions)
                {
                    if (act.Tricks != null)
                    {
                        mergedList.AddRange(act.Tricks);
                    }
                }
            }
            return mergedList;
        }

        public List<ActionTranslation> GetAllActionTranslations()
        {
            List<ActionTranslation> mergedList = new List<ActionTranslation>();
            if (_actions != null)
            {
                foreach (EntityAction act in _actions)
                {
                    if (act.Translations != null)
                    {
                        mergedList.AddRange(act.Translations);
                    }
                }
            }
            return mergedList;
        }
    }
}
