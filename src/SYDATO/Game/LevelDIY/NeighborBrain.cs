/*
 * Drives the actor through a repeating chain of chores on level items: chair kit, grinder, basin
 * valve, heater, basin, fuse, ladder, and then putting the fuse back. At each chore it checks
 * which variant of an item is present and plays either a plain routine or a trick reaction with a
 * shout before naming the next state. Every chore state has the same shape: it shows the target's
 * icon in the bubble and walks there while stoppable. Once MovingToObject returns false, it builds
 * an ActionScript and calls Execute with the follow-up state. All item references are looked up by
 * name once, during InitState, and are shared by every state. Run can interrupt any chore when the
 * electro trap fires, saving the current state so the shock and trap repair can resume it, and it
 * switches to the slip routine when the marbles event fires.
 */
using UnityEngine;
using System;
using SYDATO;
using SYDATO.Game.Logic;

namespace SYDATO.Game.LevelDIY
{
        public class NeighborBrain : NeighborSYDATO1
        {
                /// <summary>
                /// Open, closed and fixed variants of the basin valve. States tell them apart with
                /// IsEntityPresent and GetFirstExistingEntity, and replace one with another through
                /// AddSwitchObject.
                /// </summary>
                [NonSerialized]
                private Item theBasinValveOpen;
                [NonSerialized]
                private Item theBasinValveClosed;
                [NonSerialized]
                private Item theBasinValveFixed;

                /// <summary>
                /// Normal and flooded basin. The variant GoToBasinState gets back on arrival
                /// decides whether the flood trick plays and whether isBasinFlooded is set.
                /// </summary>
                [NonSerialized]
                private Item theBasin;
                [NonSerialized]
                private Item theBasinFlooded;

                /// <summary>
                /// Heater and heat valve variants. A hot heater sends the actor running to the heat
                /// valve, and the valve variant found there is then switched to the fixed one.
                /// </summary>
                [NonSerialized]
                private Item theHeater;
                [NonSerialized]
                private Item theHeaterHot;
                [NonSerialized]
                private Item theHeatValveOpen;
                [NonSerialized]
                private Item theHeatValveClosed;            
                [NonSerialized]
                private Item theHeatValveFixed;

                /// <summary>
                /// Fuse and empty fuse box. GoGetFuseState swaps theFuse for theNoFuse and
                /// GoPutFuseState swaps it back, while GoToLadderState checks theFuse to choose
                /// between the safe sequence and the shock sequence.
                /// </summary>
                [NonSerialized]
                private Item theNoFuse;
                [NonSerialized]
                private Item theFuse;

                /// <summary>
                /// Intact and cut ladder. The cut one leads to RepairLadderState, which loops back
                /// to GoToLadderState.
                /// </summary>
                [NonSerialized]
                private Item theLadder;
                [NonSerialized]
                private Item theLadderCut;

                /// <summary>
                /// Chair kit variants. In both cases the assemble actions are played on thePieces
                /// rather than on the kit itself.
                /// </summary>
                [NonSerialized]
                private Item theChairkit;
                [NonSerialized]
                private Item theBadChairkit;
                [NonSerialized]
                private Item thePieces;

                /// <summary>
                /// Grinder variants. The one found is taken out of the scene for use and added back
                /// to room "bal" afterwards.
                /// </summary>
                [NonSerialized]
                private Item thePowertool;
                [NonSerialized]
                private Item theBadPowertool;

                [NonSerialized]
                private Item theOutletNoWater;
                [NonSerialized]
                private Item theOutlet;
                [NonSerialized]
                private Item theWater;
                /// <summary>
                /// The trap that GetElectrocutedState walks to. It is later passed with theOutlet
                /// to RunRepairObjectActions.
                /// </summary>
                [NonSerialized]
                private Item theElectroTrap;

                /// <summary>
                /// Set to true in GoToBasinState when the flooded basin is found, and set back to
                /// false only in InitState. Once a flood has been seen, RunToBasinValveState takes
                /// its flooded branch (running, then switching the valve to fixed) on every later
                /// pass until the brain is initialised again.
                /// </summary>
                [NonSerialized]
                private bool isBasinFlooded;
                /// <summary>
                /// The state that was active when the electro trap fired. GetElectrocutedState and
                /// RepairElectroTrapState both hand control back to it.
                /// </summary>
                [NonSerialized]
                private BrainScriptBase.State postElectroTrapState;

                public override bool Run(ActorBrain theBrain)
                {
                        // The trap check comes first and returns at once. If both events are
                        // pending in the same call, the marbles event is not checked in that call.
                        if (electroTrapEvent.CheckAndReset())
                        {
                                // Saved before the switch so the interrupted chore can be resumed
                                // after the shock and the trap repair.
                                postElectroTrapState = GetState();
                                SetState(new BrainScriptBase.State(GetElectrocutedState));
                                return base.Run(theBrain);
                        }

                        if (groundMarblesEvent.CheckAndReset())
                        {
                                // Unlike the trap branch, no state is saved here before switching
                                // to the slip routine. The subject passed is whatever the trigger
                                // handler last reported.
                                PrepareSlipOnGroundState(theBrain, logic.TheTriggerHandler.MostRecentTriggeredSubject);
                                SetState(new BrainScriptBase.State(SlipOnGroundState));
                        }

                        return base.Run(theBrain);
                }

                protected override void InitState(ActorBrain theBrain)
                {
                        base.InitState(theBrain);
                        // Items must be cached before any state runs, because every state reads
                        // their icons and checks their presence.
                        AssignCachedItems();

                        // Clears the flood memory, so after a restart RunToBasinValveState walks
                        // and reopens a closed valve instead of fixing it.
                        isBasinFlooded = false;

                        // The loop starts at the chair kit. GoPutFuseState returns here at the end
                        // of each pass.
                        SetState(new BrainScriptBase.State(GoToChairkitState));
                }

                private void GoToBasinValveState(ActorBrain theBrain)
                {
                        logic.SetActorBubble(theBrain, theBasinValveOpen.Icon);
                        // IsStoppable is true only during the walk and is set to false on arrival,
                        // before the actions are queued. Every chore state repeats this pattern.
                        IsStoppable = true;

                        // While MovingToObject returns true, this method does nothing more and the
                        // state stays the same. The actions below are built only on the call where
                        // it returns false.
                        if (!MovingToObject(theBrain, theBasinValveOpen))
                        {
                                IsStoppable = false;
                                ActionScript action = new ActionScript(theBrain);

                                // If the open valve is gone (already closed or fixed), the actor
                                // only shows surprise, but it still moves on to the heater.
                                if (IsEntityPresent(theBasinValveOpen))
                                {
                                        action.AddAction(theBasinValveOpen, "switch_off");
                                        action.AddSwitchObject(theBasinValveOpen, theBasinValveClosed);
                                }
                                else
                                {
                                        action.AddAction(theBrain.Entity, "surprise");
                                }

                                action.Execute(new BrainScriptBase.State(GoToHeaterState));
                        }
                }

                private void GoToHeaterState(ActorBrain theBrain)
                {
                        logic.SetActorBubble(theBrain, theHeater.Icon);
                        IsStoppable = true;

                        if (!MovingToObject(theBrain, theHeater))
                        {
                                IsStoppable = false;
                                // The heater variant is looked up on arrival, not when the walk
                                // starts, so a change made during the walk still decides the
                                // branch.
                                Item theObject = GetFirstExistingEntity(theHeater, theHeaterHot) as Item;
                                ActionScript action = new ActionScript(theBrain);

                                // A hot heater plays the trick (vent, optional anger, medium
                                // shout) and then sends the actor running to the heat valve. A
                                // normal heater is vented and the actor goes straight to the
                                // basin.
                                if (theObject == theHeaterHot)
                                {
                                        action.AddAction(theHeaterHot, "vent");
                                        // Anger is queued only if the item defines that action, so
                                        // items without it skip straight to the shout.
                                        if (theHeaterHot.HasAction("anger")) action.AddAction(theHeaterHot, "anger");
                                        action.AddShout(ShoutCategory.Medium);
                                        action.AddMakeTrick();

                                        action.Execute(new BrainScriptBase.State(RunToHeatValveState));
                                }
                                else
                                {
                                        action.AddAction(theHeater, "vent");

                                        action.Execute(new BrainScriptBase.State(GoToBasinState));
                                }
                        }
                }

                private void RunToHeatValveState(ActorBrain theBrain)
                {
                        logic.SetActorBubble(theBrain, theHeatValveClosed.Icon);
                        // The actor runs on the way to the valve and is set back to walking on
                        // arrival, so later states start at walking pace.
                        theBrain.SetMoveType(MoveType.Run);
                        IsStoppable = true;

                        if (!MovingToObject(theBrain, theHeatValveClosed))
                        {
                                IsStoppable = false;
                                theBrain.SetMoveType(MoveType.Walk);
                                ActionScript action = new ActionScript(theBrain);

                                // Lookup order is closed, open, fixed. Surprise plays unless the
                                // open valve is found, and whichever variant is found is switched
                                // off and replaced by the fixed valve.
                                Item theObject = GetFirstExistingEntity(theHeatValveClosed, theHeatValveOpen, theHeatValveFixed) as Item;

                                if (theObject != theHeatValveOpen)
                                        action.AddAction(theBrain.Entity, "surprise");

                                action.AddAction(theObject, "switch_off");
                                action.AddSwitchObject(theObject, theHeatValveFixed);

                                action.Execute(new BrainScriptBase.State(GoToBasinState));
                        }
                }

                private void GoToBasinState(ActorBrain theBrain)
                {
                        logic.SetActorBubble(theBrain, theBasin.Icon);
                        IsStoppable = true;

                        if (!MovingToObject(theBrain, theBasin))
                        {
                                IsStoppable = false;
                                Item theObject = GetFirstExistingEntity(theBasin, theBasinFlooded) as Item;
                                ActionScript action = new ActionScript(theBrain);

                                // Finding the flooded basin plays a trick and records the flood
                                // for RunToBasinValveState.
                                if (theObject == theBasinFlooded)
                                {
                                        isBasinFlooded = true;
                                        action.AddAction(theBasinFlooded, "repair");
                                        if (theBasinFlooded.HasAction("anger")) action.AddAction(theBasinFlooded, "anger");
                                        action.AddShout(ShoutCategory.Medium);
                                        action.AddMakeTrick();
                                }
                                else
                                        action.AddAction(theBasin, "repair");

                                // When the fixed basin valve is present, the valve visit is
                                // skipped and the actor goes for the fuse directly. Otherwise it
                                // heads to the valve first.
                                if (IsEntityPresent(theBasinValveFixed))
                                        action.Execute(new BrainScriptBase.State(GoGetFuseState));
                                else
                                        action.Execute(new BrainScriptBase.State(RunToBasinValveState));
                        }
                }

                private void RunToBasinValveState(ActorBrain theBrain)
                {
                        logic.SetActorBubble(theBrain, theBasinValveOpen.Icon);

                        // The actor runs only after a flood has been recorded, and walks
                        // otherwise.
                        if (isBasinFlooded)
                                theBrain.SetMoveType(MoveType.Run);

                        IsStoppable = true;

                        if (!MovingToObject(theBrain, theBasinValveOpen))
                        {
                                IsStoppable = false;
                                theBrain.SetMoveType(MoveType.Walk);
                                ActionScript action = new ActionScript(theBrain);

                                Item theObject = GetFirstExistingEntity(theBasinValveOpen, theBasinValveClosed) as Item;

                                // After a flood, the valve variant found is switched off and
                                // replaced by the fixed valve, with surprise unless it was still
                                // open. The null check skips the switch when the lookup yields
                                // nothing.
                                if (isBasinFlooded)
                                {
                                        if (theObject != theBasinValveOpen)
                                                action.AddAction(theBrain.Entity, "surprise");

                                        if (theObject != null)
                                        {
                                                action.AddAction(theObject, "switch_off");
                                                action.AddSwitchObject(theObject, theBasinValveFixed);
                                        }
                                }
                                else
                                {
                                        // Without a flood, a closed valve is reopened, undoing the
                                        // close done in GoToBasinValveState. An open or missing
                                        // valve only draws surprise.
                                        if (theObject == theBasinValveClosed)
                                        {
                                                action.AddAction(theBasinValveClosed, "switch_on");
                                                action.AddSwitchObject(theBasinValveClosed, theBasinValveOpen);
                                        }
                                        else
                                                action.AddAction(theBrain.Entity, "surprise");
                                }

                                action.Execute(new BrainScriptBase.State(GoGetFuseState));
                        }
                }

                private void GoGetFuseState(ActorBrain theBrain)
                {
                        logic.SetActorBubble(theBrain, theFuse.Icon);
                        IsStoppable = true;

                        if (!MovingToObject(theBrain, theFuse))
                        {
                                IsStoppable = false;
                                ActionScript action = new ActionScript(theBrain);

                                // Taking the fuse swaps theFuse for theNoFuse. GoToLadderState
                                // later checks theFuse again to pick its sequence.
                                if (IsEntityPresent(theFuse))
                                {
                                        action.AddAction(theFuse, "get_fuse");
                                        action.AddSwitchObject(theFuse, theNoFuse);
                                }
                                else
                                {
                                        action.AddAction(theBrain.Entity, "surprise");
                                }

                                action.Execute(new BrainScriptBase.State(GoToLadderState));
                        }
                }

                private void GoToLadderState(ActorBrain theBrain)
                {
                        logic.SetActorBubble(theBrain, theLadder.Icon);
                        IsStoppable = true;

                        if (!MovingToObject(theBrain, theLadder))
                        {
                                IsStoppable = false;
                                
                                // The ladder variant is looked up on arrival and is also the
                                // object the actor enters below.
                                Item theObject = GetFirstExistingEntity(theLadder, theLadderCut) as Item;

                                // Either trick case, a cut ladder or a fuse still in place, starts
                                // the trick camera job right on arrival, before the actor enters
                                // the ladder. didEnableTrickCam records whether the auto option
                                // was on.
                                if (theObject == theLadderCut || IsEntityPresent(theFuse))
                                {
                                        didEnableTrickCam = logic.TheGameOptions.AutoTrickCam;
                                        theBrain.AddAndRunJob(CreateTrickBeginCBJob(didEnableTrickCam));
                                }

                                // As with MovingToObject, while EnteringObject returns true no
                                // actions are built in this call.
                                if (!EnteringObject(theBrain, theObject))
                                {
                                        ActionScript action = new ActionScript(theBrain);

                                        if (theObject == theLadderCut)
                                        {
                                                // AddLeave is queued only when the actor already has
                                                // a parent entity.
                                                if (theBrain.Entity.ParentEntity != null)
                                                        action.AddLeave(theLadderCut);

                                                if (theLadderCut.HasAction("anger")) action.AddAction(theLadderCut, "anger");
                                                action.AddShout(ShoutCategory.Standard);

                                                // After the repair, the actor returns to
                                                // GoToLadderState, so it enters the ladder again.
                                                action.Execute(new BrainScriptBase.State(RepairLadderState));
                                        }
                                        else
                                        {
                                                // With the fuse in place, the drilling ends with an
                                                // electric touch, wheezing and a shout, wrapped in
                                                // AddTrickBegin and AddTrickEnd. Without it, the
                                                // drill, touch and climb-down play with no trick.
                                                // Both cases continue to GoPutFuseState.
                                                if (IsEntityPresent(theFuse))
                                                {
                                                        didEnableTrickCam = logic.TheGameOptions.AutoTrickCam;
                                                        action.AddTrickBegin(didEnableTrickCam);
                                                        action.AddAction(theLadder, "drill");
                                                        action.AddAction(theLadder, "touch_electricity");
                                                        action.AddAction(theLadder, "climb_down");
                                                        action.AddAction(theBrain.Entity, "wheeze");
                                                        if (theLadder.HasAction("anger")) action.AddAction(theLadder, "anger");
                                                        action.AddShout(ShoutCategory.Medium);
                                                        action.AddTrickEnd(didEnableTrickCam);
                                                        
                                                        // Cleared once the trick end is queued, so the flag
                                                        // is false when the next state starts.
                                                        didEnableTrickCam = false;
                                                }
                                                else
                                                {
                                                        action.AddAction(theLadder, "drill");
                                                        action.AddAction(theLadder, "touch");
                                                        action.AddAction(theLadder, "climb_down");
                                                }

                                                action.Execute(new BrainScriptBase.State(GoPutFuseState));
                                        }
                                }
                        }
                }

                private void RepairLadderState(ActorBrain theBrain)
                {
                        // The last argument is true only when the fuse is absent. After the
                        // repair, control goes back to GoToLadderState, where the fuse check runs
                        // again.
                        RunRepairObjectActions(theBrain, theLadderCut, theLadder, "repair", new BrainScriptBase.State(GoToLadderState), !IsEntityPresent(theFuse));
                }

                private void GoPutFuseState(ActorBrain theBrain)
                {
                        logic.SetActorBubble(theBrain, theNoFuse.Icon);
                        IsStoppable = true;

                        if (!MovingToObject(theBrain, theFuse))
                        {
                                IsStoppable = false;
                                ActionScript action = new ActionScript(theBrain);

                                // Putting the fuse back swaps theNoFuse for theFuse. If the empty
                                // box is not present, only surprise plays.
                                if (IsEntityPresent(theNoFuse))
                                {
                                        action.AddAction(theNoFuse, "put_fuse");
                                        action.AddSwitchObject(theNoFuse, theFuse);
                                }
                                else
                                {
                                        action.AddAction(theBrain.Entity, "surprise");
                                }

                                // Returns to the chair kit, starting the next pass of the loop.
                                action.Execute(new BrainScriptBase.State(GoToChairkitState));
                        }
                }

                private void GoToChairkitState(ActorBrain theBrain)
                {
                        logic.SetActorBubble(theBrain, theChairkit.Icon);
                        IsStoppable = true;

                        if (!MovingToObject(theBrain, theChairkit))
                        {
                                IsStoppable = false;
                                ActionScript action = new ActionScript(theBrain);

                                Item theObject = GetFirstExistingEntity(theChairkit, theBadChairkit) as Item;

                                // Both branches act on thePieces. The tampered kit plays the
                                // electro chair assembly as a trick, is disassembled, and goes to
                                // repair. The intact kit is just assembled, followed by surprise.
                                if (theObject == theBadChairkit)
                                {
                                        action.AddAction(thePieces, "assemble_electrochair");
                                        if (thePieces.HasAction("anger")) action.AddAction(thePieces, "anger");
                                        action.AddShout(ShoutCategory.Standard);
                                        action.AddMakeTrick();
                                        action.AddAction(thePieces, "disassemble");

                                        action.Execute(new BrainScriptBase.State(RepairChairkitState));
                                }
                                else
                                {
                                        action.AddAction(thePieces, "assemble");
                                        action.AddAction(theBrain.Entity, "surprise");

                                        action.Execute(new BrainScriptBase.State(GoToPowerToolState));
                                }
                        }
                }

                private void RepairChairkitState(ActorBrain theBrain)
                {
                        // After the kit is repaired, the loop continues at the grinder, the same
                        // as the intact branch.
                        RunRepairObjectActions(theBrain, theBadChairkit, theChairkit, "repair", new BrainScriptBase.State(GoToPowerToolState));
                }

                private void GoToPowerToolState(ActorBrain theBrain)
                {
                        logic.SetActorBubble(theBrain, thePowertool.Icon);
                        IsStoppable = true;

                        if (!MovingToObject(theBrain, thePowertool))
                        {
                                IsStoppable = false;

                                ActionScript action = new ActionScript(theBrain);

                                Item theObject = GetFirstExistingEntity(thePowertool, theBadPowertool) as Item;

                                // The grinder is taken and removed from the scene before use.
                                // After the give action it is added back to room "bal" at its own
                                // sprite order layer.
                                action.AddAction(theObject, "take");
                                action.AddRemoveObject(theObject);

                                if (theObject == theBadPowertool)
                                {
                                        action.AddAction(theBadPowertool, "grind");
                                        if (theBadPowertool.HasAction("anger")) action.AddAction(theBadPowertool, "anger");
                                        action.AddShout(ShoutCategory.Standard);

                                        action.AddMakeTrick();

                                        action.AddAction(theBadPowertool, "give");

                                        action.AddAddObject(theBadPowertool, logic.GetRoomByName("bal"), theBadPowertool.SpriteOrderLayer);

                                        action.Execute(new BrainScriptBase.State(RepairPowerToolState));
                                }
                                else
                                {
                                        action.AddAction(thePowertool, "grind");

                                        action.AddAction(thePowertool, "give");

                                        action.AddAddObject(thePowertool, logic.GetRoomByName("bal"), thePowertool.SpriteOrderLayer);

                                        // If the basin valve is already fixed, the valve visit is
                                        // skipped and the heater comes next. RepairPowerToolState
                                        // applies the same rule after a repair.
                                        if (IsEntityPresent(theBasinValveFixed))
                                                action.Execute(new BrainScriptBase.State(GoToHeaterState));
                                        else
                                                action.Execute(new BrainScriptBase.State(GoToBasinValveState));
                                }
                        }
                }

                private void RepairPowerToolState(ActorBrain theBrain)
                {
                        BrainScriptBase.State postRepairState = new BrainScriptBase.State(GoToBasinValveState);

                        // if repair requested early keep in order
                        if (IsEntityPresent(theBasinValveFixed))
                                postRepairState = new BrainScriptBase.State(GoToHeaterState);

                        RunRepairObjectActions(theBrain, theBadPowertool, thePowertool, "repair", postRepairState);
                }

                private void GetElectrocutedState(ActorBrain theBrain)
                {
                        // The trap may be gone by the time this state runs, in which case control
                        // returns straight to the saved state.
                        if (IsEntityPresent(theElectroTrap))
                        {
                                // The facing direction picks the animation: "scared3" when moving
                                // left, "scared1" for any other direction.
                                string naWright = (theBrain.GetMoveDir() == MoveDir.Left ? "scared3" : "scared1");
                                
                                // The walk uses the same MovingToObject pattern, but IsStoppable
                                // is not set in this state.
                                if (!MovingToObject(theBrain, theElectroTrap))
                                {
                                        ActionScript action = new ActionScript(theBrain);

                                        action.AddPlayAnim(theBrain.Entity, naWright);
                                        action.AddAction(theBrain.Entity, "electroshock");
                                        action.AddShout(ShoutCategory.Medium, true);
                                        action.AddMakeTrick();

                                        // The repair step comes next and also falls back to
                                        // postElectroTrapState.
                                        action.Execute(new BrainScriptBase.State(RepairElectroTrapState));
                                }
                        }
                        else
                        {
                                SetState(postElectroTrapState);
                        }
                }

                private void RepairElectroTrapState(ActorBrain theBrain)
                {
                        // Presence is checked again because the trap can be gone by the time the
                        // repair state runs. Either way, control ends in postElectroTrapState.
                        if (IsEntityPresent(theElectroTrap))
                        {
                                RunRepairObjectActions(theBrain, theElectroTrap, theOutlet, "repair", postElectroTrapState);
                        }
                        else
                        {
                                SetState(postElectroTrapState);
                        }
                }

                private void AssignCachedItems()
                {
                        // Each reference is looked up only while its field is null. Repeated
                        // InitState calls keep earlier results and retry only the names that are
                        // still unresolved.
                        if (theBasinValveOpen == null)
                                theBasinValveOpen = logic.GetItemByName("bas/valve_on");

                        if (theBasinValveClosed == null)
                                theBasinValveClosed = logic.GetItemByName("bas/valve_off");

                        if (theBasinValveFixed == null)
                                theBasinValveFixed = logic.GetItemByName("bas/valve_fixed");

                        if (theBasin == null)
                                theBasin = logic.GetItemByName("toi/basin");

                        if (theBasinFlooded == null)
                                theBasinFlooded = logic.GetItemByName("toi/basin_flooded");

                        if (theHeater == null)
                                theHeater = logic.GetItemByName("kit/heater");

                        if (theHeaterHot == null)
                                theHeaterHot = logic.GetItemByName("kit/heater_hot");

                        if (theHeatValveOpen == null)
                                theHeatValveOpen = logic.GetItemByName("bas/heatvalve_on");
                        
                        if (theHeatValveClosed == null)
                                theHeatValveClosed = logic.GetItemByName("bas/heatvalve_off");

                        if (theHeatValveFixed == null)
                                theHeatValveFixed = logic.GetItemByName("bas/heatvalve_fixed");
                        
                        if (theNoFuse == null)
                                theNoFuse = logic.GetItemByName("anc/no_fuse");

                        if (theFuse == null)
                                theFuse = logic.GetItemByName("anc/fuse");
                        
                        if (theLadder == null)
                                theLadder = logic.GetItemByName("wor/ladder");

                        if (theLadderCut == null)
                                theLadderCut = logic.GetItemByName("wor/ladder_cut");

                        if (theChairkit == null)
                                theChairkit = logic.GetItemByName("lir/stoolkit");

                        if (theBadChairkit == null)
                                theBadChairkit = logic.GetItemByName("lir/stoolkit_pain");

                        if (thePieces == null)
                                thePieces = logic.GetItemByName("lir/pieces");

                        if (thePowertool == null)
                                thePowertool = logic.GetItemByName("bal/anglegrinder");

                        if (theBadPowertool == null)
                                theBadPowertool = logic.GetItemByName("bal/anglegrinder_manipulated");

                        if (theOutletNoWater == null)
                                theOutletNoWater = logic.GetItemByName("bas/outlet_no_water");
                        
                        if (theOutlet == null)
                                theOutlet = logic.GetItemByName("bas/outlet");
                        
                        if (theWater == null)
                                theWater = logic.GetItemByName("bas/water");

                        if (theElectroTrap == null)
                                theElectroTrap = logic.GetItemByName("bas/electrotrap");
                }
        }
}
