/*
 * Implements one node of a data-driven input state machine, stored as a ScriptableObject asset,
 * that turns input and game events into actions and state changes. Each state maps event types to
 * StateEvent entries, each holding a condition, an action and a target state name. Events the
 * state does not handle are looked up along its parent chain. Notify picks the matching entry,
 * tests its condition, runs the action through the static ActionMap against the cached player
 * brain and the current hot entity, and then asks the owning ControlStateMachine to activate the
 * target. The names "THIS" and "PREVSTATE" mean staying put and going back to the state this one
 * was entered from. SetOwner must be called before Notify or ChangeState, because both dereference
 * _owner.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using SYDATO.Core;
using SYDATO.Game.UI;
using SYDATO.Game.MiniGames;
using RotaryHeart.Lib.SerializableDictionary;

namespace SYDATO.Game.Logic
{

    public class ControlState : ScriptableObject
    {
        #region Dependent Types

        public const string HotEntityTag = "HOTOBJECT";

        /// <summary>
        /// Signature shared by every action handler: the player's brain, the LogicController's hot
        /// entity at dispatch time (may be null), and the value passed to Notify, which is 0 unless
        /// the caller supplies an input amount.
        /// </summary>
        public delegate void StateActionDelegate( /* in */ ActorBrain theActor, /* in */ GameEntity hotEntity, /* in */ float Value);

        /// <summary>
        /// Keys of a state's event table, so a state holds at most one StateEvent per event type.
        /// </summary>
        public enum StateEventType : int {
                    Unknown, Start, EnterState, ChangeRoomsUp, ChangeRoomsDown, ChangeRoomsLeft, ChangeRoomsRight, Caught, Panic, Black,
                    ThumbRight, B, Y, A, X, GamePadEast, GamePadNorth, GamePadSouth, GamePadWest,
                    ScrollX, ScrollY, CloseWheel, CloseInventory,
                    RunMiniGameHide, RunMiniGameSearch, RunMiniGameTrick, LeaveHotZone, EnterHotZone, NoPanic,
                    GoLeft, GoRight, GoUp, GoDown, GoDPadLeft, GoDPadRight, GoDPadUp, GoDPadDown,
                    AtDoorLeft, AtDoorRight, AtDoorBack, AtStairsBack, AtStairsFront, AtHideOut, AtHideOutBack, AtHideOutFront,
                    AtHideOutLeft, AtHideOutRight, TriggerLeft, TriggerRight, AtObject, AtObjectMiniGame, AtContainer,
                    AtSingleUse, InHideOut, UnHidden, NotNearObject, InRoom, Respawn, Escape, ChangeRooms, RunMiniGame,
                    StopMiniGame, MiniGameX, MiniGameY, Canceled, NoJob, ThumbRightButton, AtEndGame, GetStartled
        };
        /// <summary>
        /// Counted by reflection when the class is loaded, so adding a member to the enum updates
        /// the count automatically.
        /// </summary>
        public static readonly int StateEventTypeCount = Enum.GetValues(typeof(StateEventType)).Length;

        /// <summary>
        /// Each member except None has a handler in ActionMap, and DoAction dispatches through that
        /// map.
        /// </summary>
        public enum StateAction : int
        {
            None,

            GoLeft, GoRight, GoUp, GoDown, GoX, GoY,
            GoPanicLeft, GoPanicRight, GoPanicUp, GoPanicDown, GoPanicX, GoPanicY,
            ScrollX, ScrollY,

            Use, Combine, Leave,

            CycleInventoryLeft, CycleInventoryRight, CloseInventory, 
            OpenCombineBubble, CloseCombineBubble,

            OpenInventory, ShowScore, Cancel, MarkObject, UnmarkObject,

            MiniGameX, MiniGameY, MiniGameLeft, MiniGameRight, MiniGameUp, MiniGameDown,

            TrickCam, LookAt, LookAtItem, ZoomCamOut, ZoomCamReset,
            OpenWoodyBubble, CloseWoodyBubble,

            EndGame, Startle
        };
        /// <summary>
        /// Used by DoAction as an upper bound. With the 43 members listed here, valid values run
        /// from 0 to 42.
        /// </summary>
        public static readonly int StateActionCount = Enum.GetValues(typeof(StateAction)).Length;

        /// <summary>
        /// Evaluated by CheckCondition. True and False are constants. Every other member needs its
        /// own case there, and a member without a case throws NotImplementedException when
        /// evaluated.
        /// </summary>
        public enum StateCondition : int {
            True, InventoryNotEmpty, AtMiniGame, Panic,
            TrickCamReady, TrickCamActive, NoInvFlagFalse, NoInvFlagTrue,
            InventoryOpen, NewItem, NotWalking, CanCancelMiniGame, WoodyBubbleOpen, ZoomCamActive, False, EndGamePossible,
            AutoTrigger, MiniGameActive, IsHidden
        };
        public static readonly int StateConditionCount = Enum.GetValues(typeof(StateCondition)).Length;

        /// <summary>
        /// Selects which HUD element SetHUDVisibility changes. Several of these elements can only
        /// be hidden through it, not shown.
        /// </summary>
        enum HUDElementID
        {
            InventoryPanel, ScorePanel, CombineBubble, HintIconPanel, WoodyTextBubble, WoodyBubble, InvItemDescription, EntityDescription
        }

        [Serializable]
        public class StateEvent
        {
            [SerializeField]
            private StateEventType _eventType;

            [SerializeField]
            private StateAction _action;

            [SerializeField]
            private StateCondition _condition;

            /// <summary>
            /// The constructor never sets this flag, so events built in code are never inverted.
            /// Only serialized asset data can turn it on.
            /// </summary>
            [SerializeField]
            private bool _invertCondition;

            /// <summary>
            /// Resolved by name through the owner at Notify time. "THIS" and "PREVSTATE" are
            /// matched case-insensitively as the two special marker states.
            /// </summary>
            [SerializeField]
            private string _nextStateName;

            public StateEvent(StateEventType type, StateCondition condition, StateAction action, string nextStateName)
            {
                _eventType = type;
                _nextStateName = nextStateName;
                _condition = condition;
                _action = action;
            }

            public StateEventType EventType
            {
                get
                {
                    return _eventType;
                }
            }

            public StateAction Action
            {
                get
                {
                    return _action;
                }
            }

            public StateCondition Condition
            {
                get
                {
                    return _condition;
                }
            }

            public bool InvertCondition
            {
                get
                {
                    return _invertCondition;
                }
            }

            public string NextStateName
            {
                get
                {
                    return _nextStateName;
                }
            }
        }

        [Serializable]
        public class StateIcon
        {
            [SerializeField]
            private HintIconSlot _hudIconSlot;

            [SerializeField]
            private StateCondition _condition;

            [SerializeField]
            private string _iconName;

            [SerializeField]
            private string _elseName;

            public StateIcon(HintIconSlot slot, StateCondition condition, string name, string elseName)
            {
                _hudIconSlot = slot;
                _iconName = name;
                _elseName = elseName;
                _condition = condition;
            }

            public HintIconSlot HUDIconSlot
            {
                get
                {
                    return _hudIconSlot;
                }
            }

            public StateCondition Condition
            {
                get
                {
                    return _condition;
                }
            }

            public string IconName
            {
                get
                {
                    return _iconName;
                }
            }

            public string ElseName
            {
                get
                {
                    return _elseName;
                }
            }
        }

        [Serializable]
        public class StateEventDictionary : SerializableDictionaryBase<StateEventType, StateEvent> { }

        #endregion

        #region Member Variables

        [ReadOnly]
        [SerializeField]
        protected string _stateName;

        [SerializeField]
        protected ControlState _parentState;

        [SerializeField]
        protected bool _allowDirectMove;

        [SerializeField]
        [ID("_eventType")]
        protected StateEventDictionary _events;

        [SerializeField]
        protected List<StateIcon> icons;

        [Space]
        [SerializeField]
        [TextArea(5,10)]
        protected string _comments;

        [NonSerialized]
        protected ControlStateMachine _owner;

        [NonSerialized]
        protected ControlState _prevState;

        [NonSerialized]
        protected List<StateIcon> allStateIcons;

        [NonSerialized]
        protected static ActorBrain playerBrain;

        [NonSerialized]
        protected static LogicController logicCtrl;

        [NonSerialized]
        private static readonly Dictionary<StateAction, StateActionDelegate> ActionMap = new Dictionary<StateAction, StateActionDelegate>
        {
            { StateAction.None, null },
            { StateAction.GoLeft, GoLeftAction },
            { StateAction.GoRight, GoRightAction },
            { StateAction.GoUp, GoUpAction },
            { StateAction.GoDown, GoDownAction },
            { StateAction.GoX, GoXAction },
            { StateAction.GoY, GoYAction },
            { StateAction.GoPanicLeft, GoPanicLeftAction },
            { StateAction.GoPanicRight, GoPanicRightAction },
            { StateAction.GoPanicUp, GoPanicUpAction },
            { StateAction.GoPanicDown, GoPanicDownAction },
            { StateAction.GoPanicX, GoPanicXAction },
            { StateAction.GoPanicY, GoPanicYAction },
            { StateAction.ScrollX, ScrollXAction },
            { StateAction.ScrollY, ScrollYAction },
            { StateAction.Use, UseAction },
            { StateAction.Combine, CombineAction },
            { StateAction.Leave, LeaveAction },
            { StateAction.CycleInventoryLeft, CycleInventoryLeftAction },
            { StateAction.CycleInventoryRight, CycleInventoryRightAction },
            { StateAction.OpenCombineBubble, OpenCombineBubbleAction },
            { StateAction.CloseCombineBubble, CloseCombineBubbleAction },
            { StateAction.OpenInventory, OpenInventoryAction },
            { StateAction.CloseInventory, CloseInventoryAction },
            { StateAction.ShowScore, ShowScoreAction },
            { StateAction.Cancel, CancelAction },
            { StateAction.MarkObject, MarkObjectAction },
            { StateAction.UnmarkObject, UnmarkObjectAction },
            { StateAction.MiniGameX, MiniGameXAction },
            { StateAction.MiniGameY, MiniGameYAction },
            { StateAction.MiniGameLeft, MiniGameLeftAction },
            { StateAction.MiniGameRight, MiniGameRightAction },
            { StateAction.MiniGameUp, MiniGameUpAction },
            { StateAction.MiniGameDown, MiniGameDownAction },
            { StateAction.TrickCam, TrickCamAction },
            { StateAction.LookAt, LookAtAction },
            { StateAction.LookAtItem, LookAtItemAction },
            { StateAction.ZoomCamOut, ZoomCamOutAction },
            { StateAction.ZoomCamReset, ZoomCamResetAction },
            { StateAction.OpenWoodyBubble, OpenWoodyBubbleAction },
            { StateAction.CloseWoodyBubble, CloseWoodyBubbleAction },
            { StateAction.EndGame, EndGameAction },
            { StateAction.Startle, StartleAction }
        };

        #endregion


        #region Queries

        public ControlStateMachine Owner
        {
            get
            {
                return _owner;
            }
        }
        public string StateName
        {
            get
            {
                return _stateName;
            }
        }

        public bool AllowDirectMove
        {
            get
            {
                return _allowDirectMove;
            }
            set
            {
                _allowDirectMove = value;
            }
        }
        public ControlState ParentState
        {
            get
            {
                return _parentState;
            }
            set
            {
                if (_parentState != value)
                {
                    _parentState = value;
                }
            }
        }
        public ControlState PrevState
        {
            get
            {
                return _prevState;
            }
        }

        #endregion


        public void OnEnable()
        {
            if (logicCtrl == null)
            {
                logicCtrl = LogicController.Instance;
            }
        }

        public static ControlState CreateThePreviousSpecialState()
        {
            ControlState newState = Create("PREVSTATE", null);
            newState._allowDirectMove = false;
            newState.icons = null;
            newState._events = null;

            return newState;
        }

        public static ControlState CreateTheThisSpecialState()
        {
            ControlState newState = Create("THIS", null);
            newState._allowDirectMove = false;
            newState.icons = null;
            newState._events = null;

            return newState;
        }

        public static ControlState Create(string name, ControlState parent)
        {
            ControlState newState = ScriptableObject.CreateInstance<ControlState>() as ControlState;
            newState._owner = null;
            newState._stateName = name;
            newState._allowDirectMove = true;
            newState.icons = new List<StateIcon>();
            newState._events = new StateEventDictionary();
            newState._parentState = parent;

            return newState;
        }

        #region Other Methods

        public void SetOwner(ControlStateMachine newOwner)
        {
            _owner = newOwner;
        }

        public void Activate(ActorBrain theBrain)
        {
            Notify(StateEventType.EnterState);
            theBrain.DeactivateDirectMove();
        }

        public void Notify(StateEventType type, float value = 0.0f)
        {
            // Look for event handling, including eventually inherited handlers

            StateEvent foundEvent;

            // Overwritten in both branches below. The real start of the parent search is set in
            // the else branch.
            ControlState searchState = _parentState;
            bool hasEvent = false;
            // An own handler wins over any inherited one. Its target is resolved by name right
            // away, so "THIS" yields the marker state, which is mapped back further down.
            if (_events.TryGetValue(type, out foundEvent))
            {
                searchState = _owner.GetState(foundEvent.NextStateName);
                hasEvent = true;
            }
            else
            {
                searchState = _parentState;
            }

            // Stops at the first ancestor that handles the type, so a nearer parent hides farther
            // ones for the same event.
            while (!hasEvent && searchState != null)
            {
                if (searchState._events.TryGetValue(type, out foundEvent))
                {
                    // An inherited event that targets its own defining state, or "THIS", keeps the
                    // current child state instead of dropping back to the ancestor.
                    if (foundEvent.NextStateName.EqualsIgnoreCase(searchState.StateName) || foundEvent.NextStateName.EqualsIgnoreCase("THIS"))
                    {
                        searchState = this;
                    }
                    else
                    {
                        searchState = _owner.GetState(foundEvent.NextStateName);
                    }
                    hasEvent = true;
                }
                else
                {
                    searchState = searchState._parentState;
                }
            }


            // If the condition fails, nothing happens: no action runs, no state changes, and no
            // farther ancestor is tried for the same event.
            if (hasEvent && CheckCondition(foundEvent.Condition, foundEvent.InvertCondition))
            {
                if (searchState != null)
                {
                    // Turns the marker states into real ones: "THIS" becomes the current state,
                    // and "PREVSTATE" becomes the state this one was entered from, which may be
                    // null.
                    if (searchState._stateName.EqualsIgnoreCase("THIS"))
                    {
                        searchState = this;
                    }
                    else if (searchState._stateName.EqualsIgnoreCase("PREVSTATE"))
                    {
                        searchState = _prevState;
                    }
                }

                // Logs only when the owner enables it and the event has an action. Hot-zone,
                // proximity, close and directional events are excluded from the log.
                if (_owner.LogNotifications && foundEvent.Action != StateAction.None
                && foundEvent.EventType != StateEventType.CloseWheel && foundEvent.EventType != StateEventType.CloseInventory
                && foundEvent.EventType != StateEventType.NoJob
                && foundEvent.EventType != StateEventType.EnterHotZone && foundEvent.EventType != StateEventType.LeaveHotZone
                && foundEvent.EventType != StateEventType.NotNearObject && foundEvent.EventType != StateEventType.GoUp
                && foundEvent.EventType != StateEventType.GoDown && foundEvent.EventType != StateEventType.GoLeft
                && foundEvent.EventType != StateEventType.GoRight
                )
                {
                    Debug.LogFormat("SM: Notify [{0},{1}] Action:[{2}], Next: [{3}] ( CurrentState:{4} )", foundEvent.EventType, value, foundEvent.Action, searchState != null ? searchState._stateName : "<NULL>", _stateName);
                }

                // The action runs before the transition is requested, with value passed through
                // unchanged.
                DoAction(foundEvent.Action, value);

                if (searchState == null)
                {
                    // A target name the owner could not resolve pauses the editor. ChangeState
                    // then ignores the null target, so the current state stays active.
                    Debug.Break();
                }
                ChangeState(searchState);
            }
        }

        public void ChangeState(ControlState newState)
        {
            // No-op for a null target, for the current state, and for the "THIS" marker.
            if (newState == null || newState == this || newState._stateName.EqualsIgnoreCase("THIS"))
            {
                return;
            }

            if (newState._stateName.EqualsIgnoreCase("PREVSTATE"))
            {
                // Going back does not overwrite the previous state's own _prevState, so repeated
                // "PREVSTATE" hops do not bounce between two states.
                _owner.ActivateState(_prevState);
            }
            else
            {
                _owner.ActivateState(newState);
                // Recorded after ActivateState returns, linking the new state back to this one for
                // a later "PREVSTATE".
                newState._prevState = this;
            }
        }

        public void RefreshMouseModeHUD()
        {
        }


        public void RefreshHintIcons()
        {
            LogicController logicCore = LogicController.Instance;
            var theGameUI = logicCore.TheGameUI;
            var hotEntity = logicCore.HotEntity;

            if (allStateIcons == null)
            {
                allStateIcons = _parentState != null ? new List<StateIcon>(_parentState.icons) : new List<StateIcon>();
                allStateIcons.AddRange(icons);
            }

            theGameUI.HideAllHintIconSlots();

            foreach (var iconSlot in allStateIcons)
            {
                // Evaluated without inversion, since StateIcon has no invert flag.
                string iconToUse = CheckCondition(iconSlot.Condition) ? iconSlot.IconName : iconSlot.ElseName;

                if (string.IsNullOrEmpty(iconToUse))
                {
                    continue;
                }

                switch (iconSlot.HUDIconSlot)
                {
                    case HintIconSlot.LeftShoulder:
                    case HintIconSlot.LeftTrigger:
                    case HintIconSlot.RightShoulder:
                    case HintIconSlot.TrickCamReady:
                        theGameUI.ShowHintIconSlot(iconSlot.HUDIconSlot, iconToUse);
                        break;
                }
            }
        }

        #region Building the state graph

        public void AddEvent(StateEvent newEvent)
        {
            if (_events == null)
            {
                _events = new StateEventDictionary();
            }

            _events.Add(newEvent.EventType, newEvent);
        }

        public void AddEvent(StateEventType type, StateCondition condition, StateAction action, string nextStateName)
        {
            StateEvent newEvent = new StateEvent(type, condition, action, nextStateName);

            AddEvent(newEvent);
        }

        public void AddIcon(StateIcon newIcon)
        {
            if (icons == null)
            {
                icons = new List<StateIcon>();
            }

            icons.Add(newIcon);
        }
        public void AddIcon(HintIconSlot slot, StateCondition condition, string name, string elseName)
        {
            AddIcon(new StateIcon(slot, condition, name, elseName));
        }

        #endregion

        #region Performing conditions and actions

        static private void SetHUDVisibility(ActorBrain theBrain, HUDElementID id, bool visibleFlag)
        {
            switch (id)
            {
                case HUDElementID.InventoryPanel:
                    theBrain.Logic.TheGameUI.IsInventoryPanelVisible = visibleFlag;
                    break;
                case HUDElementID.ScorePanel:
                    theBrain.Logic.TheGameUI.IsScorePanelVisible = visibleFlag;
                    break;
                case HUDElementID.CombineBubble:
                    theBrain.Logic.TheGameUI.IsCombineBubbleVisible = visibleFlag;
                    break;
                case HUDElementID.WoodyTextBubble:
                    if (theBrain.IsWoody && !visibleFlag)
                    {
                        theBrain.Logic.HideTextBubbleOnEntity(theBrain.Entity);
                    }
                    break;
                case HUDElementID.HintIconPanel:
                    theBrain.Logic.TheGameUI.IsHintIconsPanelVisible = visibleFlag;
                    break;
                case HUDElementID.InvItemDescription:
                    if (!visibleFlag)
                    {
                        theBrain.Logic.TheGameUI.HideInventoryDescription();
                    }
                    break;
                case HUDElementID.EntityDescription:
                    if (!visibleFlag)
                    {
                        theBrain.Logic.TheGameUI.HideEntityDescription();
                    }
                    break;
                case HUDElementID.WoodyBubble:
                    theBrain.Logic.TheGameUI.IsWoodyBubbleVisible = visibleFlag;
                    break;
            }
        }

        static private bool CheckCondition(StateCondition cond, bool inverted = false)
        {
            bool result = false;

            if (cond == StateCondition.True)
            {
                result = true;
            }
            else if (cond == StateCondition.False)
            {
                result = false;
            }
            else
            {
                LogicController logicCore = LogicController.Instance;
                GameEntity hotEntity = logicCore.HotEntity;

                switch (cond)
                {
                    case StateCondition.InventoryOpen: result = logicCore.TheGameUI.IsInventoryPanelVisible; break;
                    case StateCondition.TrickCamReady: result = logicCore.IsTrickCamReady; break;
                    case StateCondition.TrickCamActive: result = logicCore.TheGameCam.IsTrickCamActive; break;

                    // A player with a null inventory counts as having an empty one, so the result
                    // is false.
                    case StateCondition.InventoryNotEmpty:
                        {
                            Actor theActor = logicCore.GetPlayer();
                            result = (theActor.Inventory != null && !theActor.Inventory.IsEmpty);
                        }
                        break;

                    case StateCondition.AtMiniGame: result = hotEntity != null && hotEntity.GetFlag(EntityFlag.MiniGame); break;
                    case StateCondition.CanCancelMiniGame: result = logicCore.CurrentMiniGame != null && logicCore.CurrentMiniGame.CanCancel; break;
                    case StateCondition.MiniGameActive: result = logicCore.CurrentMiniGame != null; break;

                    case StateCondition.IsHidden:
                        {
                            Actor theActor = logicCore.GetPlayer();
                            result = theActor.IsHidden;
                        }
                        break;

                    // These two are exact complements. With no hot entity, NoInvFlagTrue gives
                    // false and NoInvFlagFalse gives true; inverting the latter gives false again.
                    case StateCondition.NoInvFlagTrue: result = (hotEntity != null && hotEntity.GetFlag(EntityFlag.NoInv)); break;
                    case StateCondition.NoInvFlagFalse: result = (hotEntity == null || !hotEntity.GetFlag(EntityFlag.NoInv)); break;

                    case StateCondition.WoodyBubbleOpen: result = logicCore.TheGameUI.IsWoodyBubbleVisible; break;
                    case StateCondition.ZoomCamActive: result = logicCore.TheGameCam.IsZoomed; break;
                    case StateCondition.EndGamePossible: result = logicCore.TheGameScore.HasAchievedMinCoins; break;

                    // True only when the hot entity is a LevelExit whose AutoTrigger is set. Any
                    // other entity type, or null, gives false.
                    case StateCondition.AutoTrigger: result = (hotEntity is LevelExit && (hotEntity as LevelExit).AutoTrigger);  break;
                    default:
                        throw new NotImplementedException("StateCondition " + cond);
                }
            }

            return inverted ? !result : result;
        }

        static private void DoAction(StateAction action, float value)
        {
            // None and values of 43 or more are ignored silently. A negative value passes this
            // check, is not in ActionMap, and throws below.
            if (action != StateAction.None && action < (StateAction)StateActionCount)
            {
                StateActionDelegate actionPerformer;

                if (ActionMap.TryGetValue(action, out actionPerformer))
                {
                    if (logicCtrl == null)
                    {
                        logicCtrl = LogicController.Instance;
                    }

                    if (playerBrain == null)
                    {
                        playerBrain = logicCtrl.GetPlayer().Brain;
                    }

                    if (playerBrain != null)
                    {
                        actionPerformer(playerBrain, LogicController.Instance.HotEntity, value);
                    }
                }
                else
                {
                    throw new NotImplementedException("StateAction " + action);
                }
            }
        }


        static private void GoLeftAction(ActorBrain theBrain, GameEntity hotEntity, float value)
        {
            theBrain.Logic.SetMoveDirX(-1);
            SetHUDVisibility(theBrain, HUDElementID.EntityDescription, false);
        }

        static private void GoRightAction(ActorBrain theBrain, GameEntity hotEntity, float value)
        {
            theBrain.Logic.SetMoveDirX(+1);
            SetHUDVisibility(theBrain, HUDElementID.EntityDescription, false);
        }

        static private void GoUpAction(ActorBrain theBrain, GameEntity hotEntity, float value)
        {
            theBrain.Logic.SetMoveDirY(+1);
            SetHUDVisibility(theBrain, HUDElementID.EntityDescription, false);
        }

        static private void GoDownAction(ActorBrain theBrain, GameEntity hotEntity, float value)
        {
            theBrain.Logic.SetMoveDirY(-1);
            SetHUDVisibility(theBrain, HUDElementID.EntityDescription, false);
        }

        static private void GoXAction(ActorBrain theBrain, GameEntity hotEntity, float value)
        {
            if (value < 0.0f)
            {
                GoLeftAction(theBrain, hotEntity, value);
            }
            else if (value > 0.0f)
            {
                GoRightAction(theBrain, hotEntity, value);
            }
        }

        static private void GoYAction(ActorBrain theBrain, GameEntity hotEntity, float value)
        {
            if (value < 0.0f)
            {
                GoDownAction(theBrain, hotEntity, value);
            }
            else if (value > 0.0f)
            {
                GoUpAction(theBrain, hotEntity, value);
            }
        }

        static private void GoPanicLeftAction(ActorBrain theBrain, GameEntity hotEntity, float value)
        {
            throw new System.NotImplementedException("GoPanic*Action handling");
        }

        static private void GoPanicRightAction(ActorBrain theBrain, GameEntity hotEntity, float value)
        {
            throw new System.NotImplementedException("GoPanic*Action handling");
        }

        static private void GoPanicUpAction(ActorBrain theBrain, GameEntity hotEntity, float value)
        {
            throw new System.NotImplementedException("GoPanic*Action handling");
        }

        static private void GoPanicDownAction(ActorBrain theBrain, GameEntity hotEntity, float value)
        {
            throw new System.NotImplementedException("GoPanic*Action handling");
        }

        static private void GoPanicXAction(ActorBrain theBrain, GameEntity hotEntity, float value)
        {
            throw new System.NotImplementedException("GoPanic*Action handling");
        }

        static private void GoPanicYAction(ActorBrain theBrain, GameEntity hotEntity, float value)
        {
            throw new System.NotImplementedException("GoPanic*Action handling");
        }

        static private void ScrollXAction(ActorBrain theBrain, GameEntity hotEntity, float value)
        {
            theBrain.Logic.SetScrollTargetX(value * 0.02f);
        }

        static private void ScrollYAction(ActorBrain theBrain, GameEntity hotEntity, float value)
        {
            theBrain.Logic.SetScrollTargetY(value * 0.02f);
        }


        static private void MarkObjectAction(ActorBrain theBrain, GameEntity hotEntity, float value)
        {
        }

        static private void UnmarkObjectAction(ActorBrain theBrain, GameEntity hotEntity, float value)
        {
        }


        static private void UseAction(ActorBrain theBrain, GameEntity hotEntity, float value)
        {
            if (hotEntity != null)
            {
                UseObjectCommand command = UseObjectCommand.Create(hotEntity, null, theBrain.ShouldSneak);

                theBrain.HandleTriggerCommand(command);
            }
        }

        static private void CancelAction(ActorBrain theBrain, GameEntity hotEntity, float value)
        {
            StopJobCommand command = StopJobCommand.Create();

            theBrain.HandleTriggerCommand(command);
        }

        static private void CombineAction(ActorBrain theBrain, GameEntity hotEntity, float value)
        {
            LogicController logicCore = theBrain.Logic;
            InventoryItem usedItem = logicCore.TheGameUI.GetSelectedInventoryItem();

            if ( logicCore.GetFirstCombination(hotEntity, null) != null )
            {
                usedItem = null;
            }
            else if (logicCore.AutoPickInventory)
            {
                // This is a special Auto-Combine option 
                //  where the first inventory item that can be combined with the HotEntity is picked automatically

                List<InventoryItem> possibleItems = logicCore.GetCombinableInventoryItems(logicCore.TheGameUI.Inventory, hotEntity, true);

                if (possibleItems.Count > 0)
                {
                    usedItem = possibleItems[0];
                    logicCore.TheGameUI.SetSelectedInventoryItem(usedItem.ItemName);
                }
            }

            // Create the Command
            CombineObjectsCommand command = CombineObjectsCommand.Create(hotEntity, usedItem, Vector3.zero);

            theBrain.HandleTriggerCommand(command);
        
            logicCore.TriggerControlStateEvent(StateEventType.LeaveHotZone);
            logicCore.TriggerControlStateEvent(StateEventType.EnterHotZone);
            logicCore.RefreshHotEntity();
        }

        static private void LookAtAction(ActorBrain theBrain, GameEntity hotEntity, float value)
        {
            if (hotEntity != null)
            {
                SetHUDVisibility(theBrain, HUDElementID.WoodyBubble, true);
                theBrain.Logic.TheGameUI.ToggleEntityDescription(hotEntity);
            }
        }

        static private void LookAtItemAction(ActorBrain theBrain, GameEntity hotEntity, float value)
        {
            InventoryItem selectedItem = theBrain.Logic.TheGameUI.GetSelectedInventoryItem();

            if (selectedItem != null)
            {
                theBrain.Logic.TheGameUI.ToggleInventoryDescription(selectedItem);
            }
        }

        static private void LeaveAction(ActorBrain theBrain, GameEntity hotEntity, float value)
        {
            ApproachObjectCommand command = ApproachObjectCommand.Create(hotEntity);

            theBrain.HandleTriggerCommand(command);
        }

        static private void TrickCamAction(ActorBrain theBrain, GameEntity hotEntity, float value)
        {
            SetHUDVisibility(theBrain, HUDElementID.WoodyBubble, false);
            SetHUDVisibility(theBrain, HUDElementID.InvItemDescription, false);
            SetHUDVisibility(theBrain, HUDElementID.EntityDescription, false);
            theBrain.Logic.ToggleTrickCam(true);
        }

        static private void StartleAction(ActorBrain theBrain, GameEntity hotEntity, float value)
        {
            MoveDir currentDir = theBrain.GetMoveDir();
            string animName = "startle1";
            switch (currentDir)
            {
                case MoveDir.Undefined:
                case MoveDir.Left: // Startle Left
                case MoveDir.DownLeft:
                case MoveDir.UpLeft: // Startle relative Right		
                    animName = "startle3";
                    break;
                default:
                    break;
            }

            theBrain.AddAndRunJob(ActionJob.Create(theBrain.Entity, animName, false));
            theBrain.Logic.TriggerControlStateEvent(ControlState.StateEventType.NoPanic);
        }

        static private void ZoomCamOutAction(ActorBrain theBrain, GameEntity hotEntity, float value)
        {
            theBrain.Logic.TheGameCam.ZoomOut(0.1f);
        }

        static private void ZoomCamResetAction(ActorBrain theBrain, GameEntity hotEntity, float value)
        {
            theBrain.Logic.TheGameCam.ZoomReset(0.1f);
        }

        static private void EndGameAction(ActorBrain theBrain, GameEntity hotEntity, float value)
        {
            theBrain.Entity.IsHidden = true;
            theBrain.Logic.CheckGameWon(true, true);
        }

        static private void CycleInventoryLeftAction(ActorBrain theBrain, GameEntity hotEntity, float value)
        {
            LogicController logicCore = theBrain.Logic;

            if (hotEntity != null && !hotEntity.GetFlagAny(EntityFlag.Container, EntityFlag.HideOut, EntityFlag.SingleUse) && CheckCondition(StateCondition.InventoryNotEmpty))
            {
                SetHUDVisibility(theBrain, HUDElementID.CombineBubble, true);
            }
            SetHUDVisibility(theBrain, HUDElementID.EntityDescription, false);

            logicCore.TheGameUI.ScrollInventoryRight();
        }

        static private void CycleInventoryRightAction(ActorBrain theBrain, GameEntity hotEntity, float value)
        {
            if (hotEntity != null && !hotEntity.GetFlagAny(EntityFlag.Container, EntityFlag.HideOut, EntityFlag.SingleUse) && CheckCondition(StateCondition.InventoryNotEmpty))
            {
                SetHUDVisibility(theBrain, HUDElementID.CombineBubble, true);
            }
            SetHUDVisibility(theBrain, HUDElementID.EntityDescription, false);

            theBrain.Logic.TheGameUI.ScrollInventoryLeft();
        }

        static private void OpenInventoryAction(ActorBrain theBrain, GameEntity hotEntity, float value)
        {
            SetHUDVisibility(theBrain, HUDElementID.InventoryPanel, true);
        }

        static private void CloseInventoryAction(ActorBrain theBrain, GameEntity hotEntity, float value)
        {
            SetHUDVisibility(theBrain, HUDElementID.CombineBubble, false);
            SetHUDVisibility(theBrain, HUDElementID.InventoryPanel, false);
        }

        static private void OpenWoodyBubbleAction(ActorBrain theBrain, GameEntity hotEntity, float value)
        {
            Debug.Log("Open");
            if (!theBrain.IsFighting && !theBrain.Entity.IsHidden)
            {
                SetHUDVisibility(theBrain, HUDElementID.WoodyBubble, true);
            }
        }

        static private void CloseWoodyBubbleAction(ActorBrain theBrain, GameEntity hotEntity, float value)
        {
            SetHUDVisibility(theBrain, HUDElementID.WoodyBubble, false);
        }

        static private void OpenCombineBubbleAction(ActorBrain theBrain, GameEntity hotEntity, float value)
        {
            if (CheckCondition(StateCondition.InventoryNotEmpty))
            {
                SetHUDVisibility(theBrain, HUDElementID.WoodyBubble, true);
                SetHUDVisibility(theBrain, HUDElementID.CombineBubble, true);
            }
        }

        static private void CloseCombineBubbleAction(ActorBrain theBrain, GameEntity hotEntity, float value)
        {
            SetHUDVisibility(theBrain, HUDElementID.CombineBubble, false);
        }

        static private void ShowScoreAction(ActorBrain theBrain, GameEntity hotEntity, float value)
        {
            SetHUDVisibility(theBrain, HUDElementID.ScorePanel, true);
        }

        static private void MiniGameXAction(ActorBrain theBrain, GameEntity hotEntity, float value)
        {
            MiniGameBase activeMiniGame = theBrain.Logic.CurrentMiniGame;

            if (activeMiniGame != null)
            {
                theBrain.DeactivateDirectMove();
                activeMiniGame.SetStickX(value * 0.02f);
                theBrain.Logic.SetScrollTargetX(0.0f);
            }
        }

        static private void MiniGameYAction(ActorBrain theBrain, GameEntity hotEntity, float value)
        {
            MiniGameBase activeMiniGame = theBrain.Logic.CurrentMiniGame;

            if (activeMiniGame != null)
            {
                theBrain.DeactivateDirectMove();
                activeMiniGame.SetStickY(value * 0.02f);
                theBrain.Logic.SetScrollTargetY(0.0f);
            }
        }

        static private void MiniGameLeftAction(ActorBrain theBrain, GameEntity hotEntity, float value)
        {
            theBrain.DeactivateDirectMove();
            throw new System.NotImplementedException("MiniGame*Action handling");
        }

        static private void MiniGameRightAction(ActorBrain theBrain, GameEntity hotEntity, float value)
        {
            theBrain.DeactivateDirectMove();
            throw new System.NotImplementedException("MiniGame*Action handling");
        }

        static private void MiniGameUpAction(ActorBrain theBrain, GameEntity hotEntity, float value)
        {
            throw new System.NotImplementedException("MiniGame*Action handling");
        }

        static private void MiniGameDownAction(ActorBrain theBrain, GameEntity hotEntity, float value)
        {
            throw new System.NotImplementedException("MiniGame*Action handling");
        }
        #endregion

        #endregion
    }
}
