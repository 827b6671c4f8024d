/*
 * Abstract neighbour brain for fight, call and order commands. OnEnable creates four TriggerEvent
 * latches and starts the state machine in Idle or Init. HandleCommand executes a command and lets
 * the latches record matching names, and MayHandleCommand decides whether a command is taken now,
 * later or not at all. InitState sets logic and recreates any missing latch. The two helpers run a
 * reaction script that leads into a repair state, and a repair script that swaps a broken entity
 * for its repaired one.
 */
using System;
using UnityEngine;
using SYDATO.Core;

namespace SYDATO.Game.Logic
{
public abstract class NeighborSYDATO2 : BrainScriptBase {
    [NonSerialized]
    protected TriggerEvent olgaFightEvent;

    [NonSerialized]
    protected TriggerEvent motherFightEvent;

    [NonSerialized]
    protected TriggerEvent motherCalledEvent;

    [NonSerialized]
    protected TriggerEvent motherOrderedEvent;

    /// <summary>
    /// Passed to AddTrickEnd and then cleared in RunRepairObjectActions; this class's reaction step
    /// does not set it.
    /// </summary>
    [NonSerialized]
    protected bool didEnableTrickCam;

    protected override void OnEnable()
    {
        olgaFightEvent = new TriggerEvent("olga_fight");
        motherFightEvent = new TriggerEvent("mother_fight");
        // These latches match the plain names call and order, so any command with those names
        // flips them.
        motherCalledEvent = new TriggerEvent("call");
        motherOrderedEvent = new TriggerEvent("order");

        if (Application.isPlaying)
        {
            Debug.Log("NeighborSYDATO2: Brainscript.OnEnable()");
            if (_startInIdleState)
            {
                Initialize(false, new State(IdleState));
            }
            else
            {
                Initialize(false, new State(InitState));
            }
        }
    }

    public override void HandleCommand(ActorBrain theBrain, Command cmd)
    {
        cmd.Execute(theBrain);

        if(olgaFightEvent != null)
        {
            olgaFightEvent.Handle(cmd);
        }

        if (motherFightEvent != null)
        {
            motherFightEvent.Handle(cmd);
        }

        if (motherCalledEvent != null)
        {
            motherCalledEvent.Handle(cmd);
        }

        if (motherOrderedEvent != null)
        {
            motherOrderedEvent.Handle(cmd);
        }
    }

    public override HandleAbleTag MayHandleCommand(ActorBrain theBrain, Command cmd)
    {
        bool isFight = cmd.Name.EqualsIgnoreCase("fight");
        bool isDie = cmd.Name.EqualsIgnoreCase("die");
        bool isRun = cmd.Name.EqualsIgnoreCase("run");
        bool isOlgaFight = cmd.Name.EqualsIgnoreCase("olga_fight");
        bool isMotherFight = cmd.Name.EqualsIgnoreCase("mother_fight");
        bool isCalled = cmd.Name.EqualsIgnoreCase("call");
        bool isOrdered = cmd.Name.EqualsIgnoreCase("order");
        State state = GetState();
        // Init and Idle defer every command.
        if (state == new State(InitState) || state == new State(IdleState))
        {
            return HandleAbleTag.Later;
        }
        if (cmd.MayExecute(theBrain))
        {
            // Fight, run, die, call and order answer Later unless the brain agrees to interrupt
            // jobs for the destination room.
            if (isFight || isRun || isDie || isCalled || isOrdered)
            {
                if (!theBrain.ShouldInterruptJobs(cmd.GetDestinationRoom()))
                {
                    return HandleAbleTag.Later;
                }
                return HandleAbleTag.Yes;
            }
            // olga_fight and mother_fight are taken as soon as they may execute, without the
            // interrupt check.
            if (isOlgaFight || isMotherFight)
            {
                return HandleAbleTag.Yes;
            }
        }
        else if (isOlgaFight || isMotherFight || isCalled || isOrdered)
        {
            // Unexecutable olga_fight, mother_fight, call or order commands are deferred, while
            // unexecutable fight, run and die are refused.
            return HandleAbleTag.Later;
        }
        return HandleAbleTag.No;
    }

    protected override void InitState(ActorBrain theBrain)
    {
        if (logic == null)
        {
            logic = theBrain.Logic;
        }

        // Recreated only if missing, so a flag already set before InitState is kept.
        if (olgaFightEvent == null)
        {
            olgaFightEvent = new TriggerEvent("olga_fight");
        }

        if (motherFightEvent == null)
        {
            motherFightEvent = new TriggerEvent("mother_fight");
        }

        if (motherCalledEvent == null)
        {
            motherCalledEvent = new TriggerEvent("call");
        }

        if (motherOrderedEvent == null)
        {
            motherOrderedEvent = new TriggerEvent("order");
        }
    }

    protected virtual void RunDetectDestroyedObjectActions(ActorBrain theBrain, GameEntity destroyedEntity, State repairState, State postRepairState, ShoutCategory shoutCategory = ShoutCategory.Medium)
    {
        bool playDoubleTake = true;
        if (IsEntityPresent(destroyedEntity))
        {
            Anchor anchorByTargetName = destroyedEntity.GetAnchorByTargetName(theBrain.Entity.WorldObjectName);
            ActionScript actionScript = new ActionScript(theBrain);
            actionScript.AddJob(CreateSetActorBubbleCBJob(destroyedEntity.Icon));

            // As in NeighborSYDATO1, a double take plays only when the actor is near the anchor
            // but not at it.
            if (IsAtPosition(theBrain.Entity, destroyedEntity, anchorByTargetName))
            {
                playDoubleTake = false;
            }
            if (!IsCloseToPosition(theBrain.Entity, anchorByTargetName.Position))
            {
                playDoubleTake = false;
                GotoObjectJob job = GotoObjectJob.Create(destroyedEntity, anchorByTargetName);
                actionScript.AddJob(job);
            }

            if (playDoubleTake)
            {
                string actionName = (theBrain.GetMoveDir() == MoveDir.Right) ? "doubletake1" : "doubletake3";
                actionScript.AddAction(theBrain.Entity, actionName, false);
            }
            actionScript.AddShout(shoutCategory);
            // Unlike NeighborSYDATO1, this reaction queues AddMakeTrick and no trick-camera begin
            // or anger action.
            actionScript.AddMakeTrick();
            // The script is built on each call but only executed once MovingToObject reports the
            // actor is no longer heading to the anchor.
            if (!MovingToObject(theBrain, destroyedEntity, anchorByTargetName))
            {
                actionScript.Execute(repairState, true);
            }
        }
        else
        {
            // No InitState fallback here: postRepairState is passed to SetState as given.
            SetState(postRepairState);
        }
    }

    protected virtual void RunRepairObjectActions(ActorBrain theBrain, GameEntity brokenEntity, GameEntity repairedEntity, string actionName = "repair", State stateWhenFinished = null, bool endTrickCam = true)
    {
        if (IsEntityPresent(brokenEntity))
        {
            if (!MovingToObject(theBrain, brokenEntity))
            {
                logic.SetActorBubble(theBrain, brokenEntity.Icon);
                ActionScript actionScript = new ActionScript(theBrain);
                // The named action is always queued, with no check that brokenEntity has it.
                actionScript.AddAction(brokenEntity, actionName);
                actionScript.AddSwitchObject(brokenEntity, repairedEntity);
                if (endTrickCam)
                {
                    actionScript.AddTrickEnd(didEnableTrickCam);
                    didEnableTrickCam = false;
                }
                if (stateWhenFinished != null)
                {
                    actionScript.Execute(stateWhenFinished, true);
                }
                else
                {
                    actionScript.Execute(null, true);
                }
            }
        }
        else if (stateWhenFinished != null)
        {
            // When the broken entity is gone and no target state is given, the current state is
            // left unchanged.
            SetState(stateWhenFinished);
        }
    }
}
}
