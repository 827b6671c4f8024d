/*
 * Abstract neighbour brain that turns incoming commands into latched trigger flags and decides
 * which commands the actor may take now. It also supplies state handlers for slipping on floor
 * traps, and for reaching, reacting to and restoring a damaged microwave, portrait, toilet or
 * antenna. OnEnable builds the TriggerEvent latches and starts the state machine in Idle or Init;
 * InitState then caches scene items by name. Each Go or Discover handler queues a reaction
 * ActionScript that ends in the matching Repair handler, which swaps the broken item for the
 * intact one and then enters the protected postRepair state, which this class only reads.
 * didEnableTrickCam carries the trick-camera choice from the reaction step to the repair step so
 * that begin and end match.
 */
using System;
using UnityEngine;
using SYDATO.Core;
using Object = UnityEngine.Object;

namespace SYDATO.Game.Logic {
public abstract class NeighborSYDATO1 : BrainScriptBase {
    /// <summary>
    /// Inspector settings for the slip reaction, read by PrepareSlipOnGroundState.
    /// </summary>
    [Header("SYDATO1 specific")]
    [SerializeField]
    protected bool playSlipOnGroundJingle;

    /// <summary>
    /// Cast straight to ApplauseType when above None, so its numeric values must line up with the
    /// applause types.
    /// </summary>
    [SerializeField]
    protected LaughLevel slipOnGroundLaughLevel;

    [NonSerialized]
    protected Item theGroundSoap;

    [NonSerialized]
    protected Item theGroundBanana;

    /// <summary>
    /// Items from here to thePaperHolder are filled by name lookups in AssignCachedItems; each
    /// broken and intact pair is what the repair handlers swap with AddSwitchObject.
    /// </summary>
    [NonSerialized]
    protected Item theMicrowave;

    [NonSerialized]
    protected Item theMicrowaveDirty;

    [NonSerialized]
    protected Item theMumPortrait;

    [NonSerialized]
    protected Item theMumPortraitSmeared;

    [NonSerialized]
    protected Item theAntenna;

    [NonSerialized]
    protected Item theAntennaTwisted;

    [NonSerialized]
    protected Item theToilet;

    [NonSerialized]
    protected Item theToiletStuffed;

    [NonSerialized]
    protected Item thePaperHolder;

    /// <summary>
    /// Latches that record that a command with their name reached HandleCommand; created in
    /// OnEnable, and again in AssignCachedItems if missing.
    /// </summary>
    [NonSerialized]
    protected TriggerEvent groundSoapEvent;

    [NonSerialized]
    protected TriggerEvent groundBananaEvent;

    [NonSerialized]
    protected TriggerEvent groundMarblesEvent;

    [NonSerialized]
    protected TriggerEvent microwaveDirtyEvent;

    [NonSerialized]
    protected TriggerEvent portraitSmearedEvent;

    [NonSerialized]
    protected TriggerEvent toiletStuffedEvent;

    [NonSerialized]
    protected TriggerEvent antennaTwistedEvent;

    [NonSerialized]
    protected TriggerEvent electroTrapEvent;

    /// <summary>
    /// Where each repair sequence ends; this class never assigns them, and when the damaged item is
    /// absent a null value makes RunDetectDestroyedObjectActions fall back to InitState.
    /// </summary>
    [NonSerialized]
    protected State postRepairMicroWaveState;

    [NonSerialized]
    protected State postRepairPortraitState;

    [NonSerialized]
    protected State postRepairToiletState;

    [NonSerialized]
    protected State postRepairAntennaState;

    /// <summary>
    /// State to resume after a slip, captured by PrepareSlipOnGroundState.
    /// </summary>
    [NonSerialized]
    private State postRepairSlipOnGroundState;

    /// <summary>
    /// Facing direction at slip time; Right picks slip1, any other direction picks slip3.
    /// </summary>
    [NonSerialized]
    private MoveDir slipDir;

    /// <summary>
    /// Object that caused the slip; null when the source is not a GameEntity.
    /// </summary>
    [NonSerialized]
    private GameEntity slipReason;

    /// <summary>
    /// Set from the AutoTrickCam option when a reaction begins the trick camera; each repair
    /// handler passes it to AddTrickEnd and then clears it so the next sequence starts unclaimed.
    /// </summary>
    [NonSerialized]
    protected bool didEnableTrickCam;

    protected override void OnEnable()
    {
        // Events are rebuilt on every enable, so any flag left set from an earlier enable is
        // dropped.
        groundSoapEvent = new TriggerEvent("groundsoap");
        groundBananaEvent = new TriggerEvent("banana_on_floor");
        groundMarblesEvent = new TriggerEvent("marbles");
        microwaveDirtyEvent = new TriggerEvent("dirty_microwave");
        portraitSmearedEvent = new TriggerEvent("mum_smeared");
        toiletStuffedEvent = new TriggerEvent("stuffed_toilet");
        antennaTwistedEvent = new TriggerEvent("twisted_antenna");
        electroTrapEvent = new TriggerEvent("electrotrap");
        // Events exist even in edit mode, but the state machine only starts while playing;
        // _startInIdleState picks Idle over Init as the first state.
        if (Application.isPlaying)
        {
            Debug.Log("NeighborSYDATO1: Brainscript.OnEnable()");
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
        // The command runs first; the events only record afterwards that a command with their name
        // arrived, and each ignores other names, so all of them can be offered every command.
        cmd.Execute(theBrain);
        if (electroTrapEvent != null)
        {
            electroTrapEvent.Handle(cmd);
        }
        if (toiletStuffedEvent != null)
        {
            toiletStuffedEvent.Handle(cmd);
        }
        if (groundSoapEvent != null)
        {
            groundSoapEvent.Handle(cmd);
        }
        if (groundBananaEvent != null)
        {
            groundBananaEvent.Handle(cmd);
        }
        if (groundMarblesEvent != null)
        {
            groundMarblesEvent.Handle(cmd);
        }
        if (microwaveDirtyEvent != null)
        {
            microwaveDirtyEvent.Handle(cmd);
        }
        if (portraitSmearedEvent != null)
        {
            portraitSmearedEvent.Handle(cmd);
        }
        if (antennaTwistedEvent != null)
        {
            antennaTwistedEvent.Handle(cmd);
        }
    }

    public override HandleAbleTag MayHandleCommand(ActorBrain theBrain, Command cmd)
    {
        bool isFight = cmd.Name.EqualsIgnoreCase("fight");
        bool isRun = cmd.Name.EqualsIgnoreCase("run");
        bool isElectroTrap = cmd.Name.EqualsIgnoreCase("electrotrap");
        // Soap, banana and marbles share one rule, so any of the three floor traps counts; the ==
        // true comparison turns a null event into false.
        bool isGroundTrap = groundSoapEvent?.MayHandle(cmd) == true || groundBananaEvent?.MayHandle(cmd) == true || groundMarblesEvent?.MayHandle(cmd) == true;
        bool isMicrowaveDirty = microwaveDirtyEvent?.MayHandle(cmd) == true;
        bool isPortraitSmeared = portraitSmearedEvent?.MayHandle(cmd) == true;
        bool isToiletStuffed = toiletStuffedEvent?.MayHandle(cmd) == true;
        bool isAntennaTwisted = antennaTwistedEvent?.MayHandle(cmd) == true;
        State state = GetState();
        // Nothing is accepted while the brain is in Init or Idle; the answer is Later rather than
        // No.
        if (state == new State(InitState) || state == new State(IdleState))
        {
            return HandleAbleTag.Later;
        }
        // electrotrap is accepted without MayExecute or any state check.
        if (isElectroTrap)
        {
            return HandleAbleTag.Yes;
        }
        if (cmd.MayExecute(theBrain))
        {
            if (isFight || isRun)
            {
                // Fight and run only take over when the brain agrees to interrupt its jobs for the
                // destination room; otherwise they answer Later.
                if (!theBrain.ShouldInterruptJobs(cmd.GetDestinationRoom()))
                {
                    return HandleAbleTag.Later;
                }
                return HandleAbleTag.Yes;
            }
            if (isGroundTrap)
            {
                // A further floor trap is refused while already slipping, so one slip is not
                // restarted by another.
                if (state != new State(SlipOnGroundState))
                {
                    return HandleAbleTag.Yes;
                }
                return HandleAbleTag.No;
            }
            if (isMicrowaveDirty)
            {
                // Refused only while the brain is already heading to or repairing this same item;
                // for example dirty_microwave during RepairMicrowaveState gives No, but during
                // GoToStuffedToiletState gives Yes.
                if (state != new State(GoToDirtyMicrowaveState) && state != new State(RepairMicrowaveState))
                {
                    return HandleAbleTag.Yes;
                }
                return HandleAbleTag.No;
            }
            if (isPortraitSmeared)
            {
                if (state != new State(GoToPortraitSmearedState) && state != new State(RepairPortraitState))
                {
                    return HandleAbleTag.Yes;
                }
                return HandleAbleTag.No;
            }
            if (isToiletStuffed)
            {
                if (state != new State(GoToStuffedToiletState) && state != new State(RepairToiletState))
                {
                    return HandleAbleTag.Yes;
                }
                return HandleAbleTag.No;
            }
            if (isAntennaTwisted)
            {
                if (state != new State(DiscoverTwistedAntennaState) && state != new State(RepairAntennaState))
                {
                    return HandleAbleTag.Yes;
                }
                return HandleAbleTag.No;
            }
        }
        else if (isPortraitSmeared || isMicrowaveDirty || isToiletStuffed)
        {
            // Portrait, microwave or toilet damage that cannot execute yet is deferred instead of
            // refused; a twisted antenna in that case falls through to No.
            return HandleAbleTag.Later;
        }
        return HandleAbleTag.No;
    }

    protected override void InitState(ActorBrain theBrain)
    {
        // logic is taken from the brain only if unset, and AssignCachedItems needs it for its
        // lookups, so this order matters.
        if (logic == null)
        {
            logic = theBrain.Logic;
        }
        AssignCachedItems();
        didEnableTrickCam = false;
    }

    /// <summary>
    /// Must run before entering SlipOnGroundState, since that handler reads slipDir, slipReason and
    /// the return state stored here.
    /// </summary>
    protected virtual void PrepareSlipOnGroundState(ActorBrain theBrain, ITriggerSubject slipSource, State postSlipState = null)
    {
        slipDir = theBrain.GetMoveDir();
        slipReason = slipSource as GameEntity;
        if (playSlipOnGroundJingle)
        {
            theBrain.Logic.PlaySoundFx(JingleType.Joke);
        }
        // LaughLevel.None or lower plays no applause.
        if (slipOnGroundLaughLevel > LaughLevel.None)
        {
            theBrain.Logic.PlayApplause((ApplauseType)slipOnGroundLaughLevel);
        }
        // Without an explicit postSlipState the current state is saved, so the brain returns to
        // what it was doing.
        postRepairSlipOnGroundState = ((postSlipState != null) ? postSlipState : GetState());
    }

    protected virtual void SlipOnGroundState(ActorBrain theBrain)
    {
        bool doSlip = true;
        // If the trap object is gone, the slip is skipped and the brain goes straight to the saved
        // state.
        if (IsEntityPresent(slipReason))
        {
            ActionScript actionScript = new ActionScript(theBrain);
            actionScript.IsStoppable = false;
            // Nothing is queued while MovingToObject reports the brain still heading to the trap.
            if (!MovingToObject(theBrain, slipReason))
            {
                if (doSlip)
                {
                    // Right facing plays slip1; Left or any other direction plays slip3.
                    string actionName = (slipDir == MoveDir.Right) ? "slip1" : "slip3";
                    actionScript.AddAction(theBrain.Entity, actionName);
                    if (slipReason.HasAction("anger"))
                    {
                        actionScript.AddAction(slipReason, "anger");
                    }
                    actionScript.AddShout(ShoutCategory.Heavy);
                    actionScript.AddAction(slipReason, "clean");
                }
                else
                {
                    actionScript.AddShout(ShoutCategory.Light);
                    actionScript.AddAction(theBrain.Entity, "take_low");
                }
                // The trap is removed after the cleanup action, then AddMakeTrick is queued and
                // the script ends in the saved return state.
                actionScript.AddRemoveObject(slipReason);
                actionScript.AddMakeTrick();
                actionScript.Execute(postRepairSlipOnGroundState);
            }
        }
        else
        {
            SetState(postRepairSlipOnGroundState);
        }
    }

    protected virtual void GoToDirtyMicrowaveState(ActorBrain theBrain)
    {
        // Its script continues into RepairMicrowaveState; if the dirty item is absent the brain
        // goes to postRepairMicroWaveState, or InitState when that is null.
        RunDetectDestroyedObjectActions(theBrain, theMicrowaveDirty, new State(RepairMicrowaveState), postRepairMicroWaveState);
    }

    protected virtual void RepairMicrowaveState(ActorBrain theBrain)
    {
        // The bubble shows the dirty microwave's icon for as long as the brain travels to it.
        if (IsEntityPresent(theMicrowaveDirty))
        {
            logic.SetActorBubble(theBrain, theMicrowaveDirty.Icon);
            if (!MovingToObject(theBrain, theMicrowaveDirty))
            {
                ActionScript actionScript = new ActionScript(theBrain);
                actionScript.AddAction(theMicrowaveDirty, "clean");
                // Swapping the dirty item for the clean one undoes the damage; AddTrickEnd uses
                // the flag set in the reaction step, which is then cleared.
                actionScript.AddSwitchObject(theMicrowaveDirty, theMicrowave);
                actionScript.AddTrickEnd(didEnableTrickCam);
                didEnableTrickCam = false;
                actionScript.Execute(postRepairMicroWaveState);
            }
        }
        else
        {
            // If the item vanished, the trick camera is closed directly, since no script will run
            // AddTrickEnd.
            if (didEnableTrickCam)
            {
                logic.DeactivateTrickCam();
            }
            SetState(postRepairMicroWaveState);
        }
    }

    protected virtual void GoToPortraitSmearedState(ActorBrain theBrain)
    {
        RunDetectDestroyedObjectActions(theBrain, theMumPortraitSmeared, new State(RepairPortraitState), postRepairPortraitState);
    }

    protected virtual void RepairPortraitState(ActorBrain theBrain)
    {
        // Waits for arrival, then cleans the smeared portrait and swaps it back through
        // RunRepairObjectActions; portrait and toilet use that helper, while microwave and antenna
        // build their scripts inline.
        if (!MovingToObject(theBrain, theMumPortraitSmeared))
        {
            RunRepairObjectActions(theBrain, theMumPortraitSmeared, theMumPortrait, "clean", postRepairPortraitState);
        }
    }

    protected virtual void GoToStuffedToiletState(ActorBrain theBrain)
    {
        RunDetectDestroyedObjectActions(theBrain, theToiletStuffed, new State(RepairToiletState), postRepairToiletState);
    }

    protected virtual void RepairToiletState(ActorBrain theBrain)
    {
        // Same pattern as the portrait: travel, then clean and swap back to the intact toilet.
        if (!MovingToObject(theBrain, theToiletStuffed))
        {
            RunRepairObjectActions(theBrain, theToiletStuffed, theToilet, "clean", postRepairToiletState);
        }
    }

    protected virtual void DiscoverTwistedAntennaState(ActorBrain theBrain)
    {
        // Reacts only when the twisted antenna exists and is in the brain's current room;
        // otherwise the brain goes straight to postRepairAntennaState.
        if (IsEntityPresent(theAntennaTwisted) && theBrain.CurrentRoom == theAntennaTwisted.CurrentRoom)
        {
            ActionScript actionScript = new ActionScript(theBrain);
            didEnableTrickCam = logic.TheGameOptions.AutoTrickCam;
            actionScript.AddTrickBegin(didEnableTrickCam);
            actionScript.AddAction(theBrain.Entity, "discover3");
            // After the discover animation the brain is set to run, and RepairAntennaState sets it
            // back to walk on arrival.
            actionScript.AddJob(CreateSetMoveTypeCBJob(MoveType.Run));
            actionScript.Execute(new State(RepairAntennaState));
        }
        else
        {
            SetState(postRepairAntennaState);
        }
    }

    protected virtual void RepairAntennaState(ActorBrain theBrain)
    {
        if (IsEntityPresent(theAntennaTwisted))
        {
            logic.SetActorBubble(theBrain, theAntennaTwisted.Icon);
            if (!MovingToObject(theBrain, theAntennaTwisted))
            {
                // On arrival the bubble switches to shout, and a queued job restores the antenna
                // icon before the repair animation.
                logic.SetActorBubble(theBrain, "shout");
                theBrain.SetMoveType(MoveType.Walk);
                ActionScript actionScript = new ActionScript(theBrain);
                if (theAntennaTwisted.HasAction("anger"))
                {
                    actionScript.AddAction(theAntennaTwisted, "anger");
                }
                actionScript.AddShout(ShoutCategory.Medium);
                actionScript.AddJob(CreateSetActorBubbleCBJob(theAntennaTwisted.Icon));
                actionScript.AddAction(theAntennaTwisted, "repair");
                actionScript.AddSwitchObject(theAntennaTwisted, theAntenna);
                actionScript.AddTrickEnd(didEnableTrickCam);
                didEnableTrickCam = false;
                actionScript.Execute(postRepairAntennaState);
            }
        }
        else
        {
            SetState(postRepairAntennaState);
        }
    }

    /// <summary>
    /// Shared reaction step: shows the damaged entity's icon, may begin the trick camera, walks
    /// over or plays a double take, adds anger and a shout, and enters repairState when the script
    /// finishes.
    /// </summary>
    protected virtual void RunDetectDestroyedObjectActions(ActorBrain theBrain, GameEntity destroyedEntity, State repairState, State postRepairState, ShoutCategory shoutCategory = ShoutCategory.Medium)
    {
        bool playDoubleTake = true;
        if (IsEntityPresent(destroyedEntity))
        {
            // The anchor is looked up on the damaged entity by the actor's world object name, and
            // serves both as walk target and as proximity test.
            Anchor anchorByTargetName = destroyedEntity.GetAnchorByTargetName(theBrain.Entity.WorldObjectName);
            ActionScript actionScript = new ActionScript(theBrain);
            actionScript.AddJob(CreateSetActorBubbleCBJob(destroyedEntity.Icon));
            didEnableTrickCam = logic.TheGameOptions.AutoTrickCam;
            actionScript.AddTrickBegin(didEnableTrickCam);
            // A double take plays only when the actor is close to the anchor but not at it: at the
            // spot it is skipped, and when far away a GotoObjectJob is queued instead. For
            // example, an actor a step away that faces right plays doubletake1, and otherwise
            // doubletake3.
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
                actionScript.AddAction(theBrain.Entity, actionName);
            }
            // The entity's own anger action, if it has one, is queued after the double take and
            // before the shout.
            if (destroyedEntity.HasAction("anger"))
            {
                actionScript.AddAction(destroyedEntity, "anger");
            }
            actionScript.AddShout(shoutCategory);
            actionScript.Execute(repairState);
        }
        else
        {
            // When the entity is absent, a null postRepairState falls back to InitState.
            if (postRepairState == null)
            {
                postRepairState = new State(InitState);
            }
            SetState(postRepairState);
        }
    }

    /// <summary>
    /// Shared repair step: once the actor reaches brokenEntity, it plays an action or a take
    /// animation, swaps brokenEntity for repairedEntity and optionally ends the trick camera.
    /// </summary>
    protected virtual void RunRepairObjectActions(ActorBrain theBrain, GameEntity brokenEntity, GameEntity repairedEntity, string actionName = "repair", State stateWhenFinished = null, bool endTrickCam = true, bool runAngerAction = true)
    {
        if (IsEntityPresent(brokenEntity))
        {
            if (!MovingToObject(theBrain, brokenEntity))
            {
                logic.SetActorBubble(theBrain, brokenEntity.Icon);
                ActionScript actionScript = new ActionScript(theBrain);
                // The named action on the broken entity is used only when runAngerAction is true
                // and the entity has that action; otherwise the actor plays take_short, else take,
                // else nothing.
                if (runAngerAction && brokenEntity.HasAction(actionName))
                {
                    actionScript.AddAction(brokenEntity, actionName);
                }
                else
                {
                    EntityAnimation animByName = theBrain.Entity.GetAnimByName("take_short");
                    if (animByName == null)
                    {
                        animByName = theBrain.Entity.GetAnimByName("take");
                    }
                    if (animByName != null)
                    {
                        actionScript.AddPlayAnim(theBrain.Entity, animByName.Name, isBlocking: true);
                    }
                }
                actionScript.AddSwitchObject(brokenEntity, repairedEntity);
                if (endTrickCam)
                {
                    actionScript.AddTrickEnd(didEnableTrickCam);
                    didEnableTrickCam = false;
                }
                // Without a target state the script runs with switchStateAtStart set and no
                // follow-up state.
                if (stateWhenFinished != null)
                {
                    actionScript.Execute(stateWhenFinished);
                }
                else
                {
                    actionScript.Execute(null, switchStateAtStart: true);
                }
            }
        }
        else
        {
            // An absent broken entity with no target state sends the brain back to InitState.
            if (stateWhenFinished == null)
            {
                stateWhenFinished = new State(InitState);
            }
            if (stateWhenFinished != null)
            {
                SetState(stateWhenFinished);
            }
        }
    }

    /// <summary>
    /// Each lookup runs only while its field is null, so items found on one InitState are kept on
    /// later ones, and a failed lookup is retried next time.
    /// </summary>
    private void AssignCachedItems()
    {
        if (theMicrowave == null)
        {
            theMicrowave = logic.GetItemByName("kit/microwave");
        }
        if (theMicrowaveDirty == null)
        {
            theMicrowaveDirty = logic.GetItemByName("kit/microwavedirty");
        }
        if (theMumPortrait == null)
        {
            theMumPortrait = logic.GetItemByName("anc/mum");
        }
        if (theMumPortraitSmeared == null)
        {
            theMumPortraitSmeared = logic.GetItemByName("anc/mum_smeared");
        }
        if (theToilet == null)
        {
            theToilet = logic.GetItemByName("toi/toilet");
        }
        if (theToiletStuffed == null)
        {
            theToiletStuffed = logic.GetItemByName("toi/toiletstuffed");
        }
        if (thePaperHolder == null)
        {
            thePaperHolder = logic.GetItemByName("toi/paperbracket");
        }
        if (theAntenna == null)
        {
            theAntenna = logic.GetItemByName("lir/tv");
        }
        if (theAntennaTwisted == null)
        {
            theAntennaTwisted = logic.GetItemByName("lir/twistedantenna");
        }
        // Floor-trap and electrotrap events are recreated whenever missing, regardless of which
        // items were found.
        if (electroTrapEvent == null)
        {
            electroTrapEvent = new TriggerEvent("electrotrap");
        }
        if (groundSoapEvent == null)
        {
            groundSoapEvent = new TriggerEvent("groundsoap");
        }
        if (groundBananaEvent == null)
        {
            groundBananaEvent = new TriggerEvent("banana_on_floor");
        }
        if (groundMarblesEvent == null)
        {
            groundMarblesEvent = new TriggerEvent("marbles");
        }
        // Object-specific events are only created when their damaged item was found; while such an
        // event stays null, HandleCommand and MayHandleCommand skip it.
        if (theMicrowaveDirty != null && microwaveDirtyEvent == null)
        {
            microwaveDirtyEvent = new TriggerEvent("dirty_microwave");
        }
        if (theMumPortraitSmeared != null && portraitSmearedEvent == null)
        {
            portraitSmearedEvent = new TriggerEvent("mum_smeared");
        }
        if (theToiletStuffed != null && toiletStuffedEvent == null)
        {
            toiletStuffedEvent = new TriggerEvent("stuffed_toilet");
        }
        if (theAntennaTwisted != null && antennaTwistedEvent == null)
        {
            antennaTwistedEvent = new TriggerEvent("twisted_antenna");
        }
    }
}
}
