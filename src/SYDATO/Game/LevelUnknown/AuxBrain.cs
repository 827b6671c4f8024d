/*
 * A brain that sets up one named trigger event and one cached item, and declines every command.
 * When enabled in play mode, it starts either idle or in InitState. Run consumes the trigger on
 * each call without acting on it. HandleCommand executes every incoming command itself and then
 * passes it to the trigger event.
 */
using UnityEngine;
using System;
using Rewired;
using SYDATO;
using SYDATO.Game.Logic;

namespace SYDATO.Game.LevelUnknown
{
        public class AuxBrain : Logic.BrainScriptBase
        {
                [NonSerialized]
                private Item someItemToCache;

                [NonSerialized]
                protected TriggerEvent someTriggerEvent;

                [NonSerialized]
                private bool someFlag;

                private const string SomeTriggerName = "SomeTriggerName";

                protected override void OnEnable()
                {
                        // The event is created on every enable, even outside play mode, so Run and
                        // HandleCommand find it set.
                        someTriggerEvent = new TriggerEvent(SomeTriggerName);

                        if (Application.isPlaying)
                        {
                                Debug.Log("AuxActor: Brainscript.OnEnable()");
                                
                                if (_startInIdleState)
                                        Initialize(false, new BrainScriptBase.State(IdleState));
                                else
                                        Initialize(false, new BrainScriptBase.State(InitState));
                        }
                }

                public override bool Run(Logic.ActorBrain thisBrain)
                {
                        // The result is discarded, so a pending trigger is cleared on each call
                        // without any state change.
                        someTriggerEvent.CheckAndReset();

                        return base.Run(thisBrain);
                }

                public override void HandleCommand(ActorBrain theBrain, Command cmd)
                {
                        cmd.Execute(theBrain);

                        // The command is executed before the trigger sees it.
                        if (someTriggerEvent != null)
                                someTriggerEvent.Handle(cmd);
                }

                public override HandleAbleTag MayHandleCommand(ActorBrain theBrain, Command cmd)
                {
                        // Always answers No, whatever the command.
                        return HandleAbleTag.No;
                }

                protected override void InitState(Logic.ActorBrain thisBrain)
                {
                        // Grab a reference to the Logic Manager
                        if (logic == null)
                                logic = SYDATO.Game.Logic.LogicController.Instance;

                        AssignCachedItems();

                        // OnEnable always assigns the event first, so this fallback name is used
                        // only if the field is null when InitState runs.
                        if (someTriggerEvent == null)
                                someTriggerEvent = new TriggerEvent("groundsoap");
                }

                private void AssignCachedItems()
                {
                        // Looked up only while the field is null, so repeated InitState calls keep
                        // an earlier result.
                        if (someItemToCache == null)
                                someItemToCache = logic.GetItemByName("SomeItemName");
                }
        }
}
