/*
 * Drives the neighbor actor on this level as a state machine whose states are methods, handed as
 * BrainScriptBase.State delegates to SetState or ActionScript.Execute. InitState fills the cached
 * item, actor and room references and starts at WaitForMotherCallState. From GetFifiState on, the
 * neighbor loops: fetch Fifi, load and shoot the ramp with the harpoon, carry Fifi to the weights,
 * bring her back, then fish or blow up the reling with dynamite and start over. At each station
 * the first existing item of a plain/manip pair picks the trick branch, and bool fields carry that
 * choice from the state that took the item to the state that uses it. A mother-called event caught
 * in HandleCommand breaks into the loop with a cushion errand, and MayHandleCommand answers
 * commands differently while that errand runs.
 */
using System;
using System.Runtime.CompilerServices;
using SYDATO.Core;
using SYDATO.Game.Logic;
using UnityEngine;

namespace SYDATO.Game.LevelShot
{
	/// <summary>
	/// Inherits command handling and SetState from NeighborSYDATO2; didEnableTrickCam and the
	/// mother events used below come from the base class.
	/// </summary>
	public class NeighborBrain : NeighborSYDATO2
	{
		/// <summary>
		/// Outside RunToMotherState, BringCushionState and WaitForMotherFartFightState, a command
		/// the base accepts stays Yes, and a "mother_pillow" command the base does not accept is
		/// answered Later. Inside those three states the base answer is returned unchanged. For
		/// example, a "mother_pillow" command the base answers No becomes Later in GetFifiState,
		/// but stays No in BringCushionState.
		/// </summary>
		public override HandleAbleTag MayHandleCommand(ActorBrain theBrain, Command cmd)
		{
			bool isMotherPillow = cmd.Name.EqualsIgnoreCase("mother_pillow");
			BrainScriptBase.State state = this.GetState();
			// Delegate equality compares target and method, so a new State built from the same
			// method on this instance equals the current state.
			bool isAwayFromMother = state != new BrainScriptBase.State(this.RunToMotherState) && state != new BrainScriptBase.State(this.BringCushionState) && state != new BrainScriptBase.State(this.WaitForMotherFartFightState);
			if (base.MayHandleCommand(theBrain, cmd) == HandleAbleTag.Yes && isAwayFromMother)
			{
				return HandleAbleTag.Yes;
			}
			if (isMotherPillow && isAwayFromMother)
			{
				return HandleAbleTag.Later;
			}
			return base.MayHandleCommand(theBrain, cmd);
		}

		/// <summary>
		/// Base handling runs first. CheckAndReset then consumes the mother-called event, so each
		/// call starts the errand only once, and the state that was running is saved before the
		/// switch.
		/// </summary>
		public override void HandleCommand(ActorBrain theBrain, Command cmd)
		{
			base.HandleCommand(theBrain, cmd);
			if (this.motherCalledEvent.CheckAndReset())
			{
				this.preRunToMotherState = this.GetState();
				this.SetState(new BrainScriptBase.State(this.RunToMotherState), false);
			}
		}

		/// <summary>
		/// References are cached before the first state is set because every state dereferences
		/// them. The flags are cleared so a restart reuses no choice from an earlier cycle.
		/// </summary>
		protected override void InitState(ActorBrain theBrain)
		{
			base.InitState(theBrain);
			this.AssignCachedItems();
			this.didEnableTrickCam = false;
			this.isFartCushion = false;
			this.isRubberHarpoon = false;
			this.isStickyDynamite = false;
			this.SetState(new BrainScriptBase.State(this.WaitForMotherCallState), false);
		}

		/// <summary>
		/// If the mother is not in the level, the neighbor skips straight to GetFifiState.
		/// Otherwise it walks to the top-left Fifi and, on arrival, queues a 0.75 second wait and
		/// the "laughleft" animation. Only HandleCommand or a missing mother moves it on.
		/// </summary>
		private void WaitForMotherCallState(ActorBrain theBrain)
		{
			theBrain.SetMoveType(MoveType.Walk);
			if (!BrainScriptBase.IsEntityPresent(this.theMotherActor))
			{
				this.SetState(new BrainScriptBase.State(this.GetFifiState), false);
				return;
			}
			// MovingToObject returning false is the arrival signal used by every state here, so
			// the actions beneath it run only at the target.
			if (!BrainScriptBase.MovingToObject(theBrain, this.theTopLeftFifi, null))
			{
				theBrain.AddJob(WaitJob.CreateSecs(0.75f, true));
				theBrain.AddJob(PlayAnimJob.Create(theBrain.Entity, "laughleft", false, true));
			}
		}

		/// <summary>
		/// Shows the mother's icon, runs Olga's "ms" action immediately and runs to the deck chair.
		/// On arrival the neighbor waits for the mother's order.
		/// </summary>
		private void RunToMotherState(ActorBrain theBrain)
		{
			this.logic.SetActorBubble(theBrain, this.theMotherActor.Icon);
			theBrain.SetMoveType(MoveType.Run);
			theBrain.AddAndRunJob(ActionJob.Create(this.theOlgaActor, "ms", false, false));
			if (!BrainScriptBase.MovingToObject(theBrain, this.theDeckChair, null))
			{
				this.SetState(new BrainScriptBase.State(this.WaitForMotherOrderState), false);
			}
		}

		private void WaitForMotherOrderState(ActorBrain theBrain)
		{
			theBrain.Entity.PlayAnimByName("ms0", 0, null);
			// CheckAndReset clears the mother-ordered event, so one order moves the neighbor on
			// only once.
			if (this.motherOrderedEvent.CheckAndReset())
			{
				this.SetState(new BrainScriptBase.State(this.GrabCushionState), false);
			}
		}

		private void GrabCushionState(ActorBrain theBrain)
		{
			this.logic.SetActorBubble(theBrain, "pillow_bring");
			theBrain.SetMoveType(MoveType.Run);
			if (!BrainScriptBase.MovingToObject(theBrain, this.thePillows, null))
			{
				ActionScript actionScript = new ActionScript(theBrain);
				// Only one item of the pair is expected in the world. A present pillows_manip
				// means the fart cushion.
				Item item = BrainScriptBase.GetFirstExistingEntity(new GameEntity[]
				{
					this.thePillows,
					this.thePillowsManip
				}) as Item;
				// Stored because BringCushionState, which runs later, decides the trigger from it.
				this.isFartCushion = (item == this.thePillowsManip);
				actionScript.AddAction(item, "take", false);
				if (this.isFartCushion)
				{
					// The auto-trick-cam option is sampled here and remembered, so the matching
					// AddTrickEnd in FinishMotherFartFightState passes the same value.
					this.didEnableTrickCam = this.logic.TheGameOptions.AutoTrickCam;
					actionScript.AddTrickBegin(this.didEnableTrickCam, TrickCallbackFlag.DontPauseMother);
					// Switching back to the plain pillows means the next errand takes plain
					// pillows unless they are manipulated again.
					actionScript.AddSwitchObject(this.thePillowsManip, this.thePillows, -1, null);
				}
				actionScript.Execute(new BrainScriptBase.State(this.BringCushionState), true);
			}
		}

		private void BringCushionState(ActorBrain theBrain)
		{
			this.logic.SetActorBubble(theBrain, "pillow_bring");
			theBrain.SetMoveType(MoveType.Run);
			if (!BrainScriptBase.MovingToObject(theBrain, this.theDeckChair, null))
			{
				// The continuation after a plain cushion is GetFifiState.
				BrainScriptBase.State nextState = new BrainScriptBase.State(this.GetFifiState);
				ActionScript actionScript = new ActionScript(theBrain);
				actionScript.AddAction(this.theDeckChair, "give", false);
				if (this.isFartCushion)
				{
					// Cleared at once so a later errand starts plain until GrabCushionState sets
					// it again.
					this.isFartCushion = false;
					// The trigger is raised while the script is being built, before the queued
					// give action plays, passing the mother's brain and the neighbor's entity.
					this.logic.TheTriggerHandler.CauseTrigger("mother_fart", this.theMotherActor.Brain, theBrain.Entity);
					// The wait spans exactly the deck chair's "sitdown_fart" animation length, so
					// "fear" is queued after it.
					actionScript.AddJob(WaitJob.CreateSecs(this.theDeckChair.GetAnimByName("sitdown_fart").Length, false));
					actionScript.AddPlayAnim(theBrain.Entity, "fear", false);
					nextState = new BrainScriptBase.State(this.WaitForMotherFartFightState);
				}
				actionScript.Execute(nextState, true);
			}
		}

		private void WaitForMotherFartFightState(ActorBrain theBrain)
		{
			// Polled each run: the neighbor stays inactive and does nothing else until the
			// mother-fight event arrives.
			theBrain.IsInactive = true;
			this.logic.SetActorBubble(theBrain, "m_hurt_n");
			if (this.motherFightEvent.CheckAndReset())
			{
				this.SetState(new BrainScriptBase.State(this.FinishMotherFartFightState), false);
			}
		}

		private void FinishMotherFartFightState(ActorBrain theBrain)
		{
			this.logic.SetActorBubble(theBrain, "m_hurt_n");
			theBrain.IsInactive = false;
			// This script reactivates the neighbor, shouts and closes the trick opened in
			// GrabCushionState with the remembered trick-cam value. It then resumes with
			// ReturnFifiState if Fifi is still carried, or with GetFifiState otherwise.
			ActionScript actionScript = new ActionScript(theBrain);
			actionScript.AddShout(ShoutCategory.Medium, false, true);
			actionScript.AddTrickEnd(this.didEnableTrickCam, TrickCallbackFlag.None);
			// Reset after being handed to AddTrickEnd, so a later trick starts from false.
			this.didEnableTrickCam = false;
			if (this.IsCarryingFifi())
			{
				actionScript.Execute(new BrainScriptBase.State(this.ReturnFifiState), true);
				return;
			}
			actionScript.Execute(new BrainScriptBase.State(this.GetFifiState), true);
		}

		private void GetFifiState(ActorBrain theBrain)
		{
			this.logic.SetActorBubble(theBrain, this.theTopLeftFifi.Icon);
			theBrain.SetMoveType(MoveType.Walk);
			// Fifi can already be carried when the mother's errand broke in after a pickup. In
			// that case the neighbor goes straight to returning her.
			if (this.IsCarryingFifi())
			{
				this.SetState(new BrainScriptBase.State(this.ReturnFifiState), false);
				return;
			}
			// The five Fifi items are alternative places. The first present one in this order is
			// where Fifi is now.
			Item item = BrainScriptBase.GetFirstExistingEntity(new GameEntity[]
			{
				this.theTopLeftFifi,
				this.theTopLeftFifiAlone,
				this.theBottomLeftFifi,
				this.theBottomLeftFifi2,
				this.theBottomRightFifi
			}) as Item;
			// This case is reached when no Fifi item exists but the blanket is not in its "empty"
			// animation, so IsCarryingFifi returned false. The top-left Fifi is added with "inv"
			// to give the neighbor a target.
			if (item == null)
			{
				this.logic.AddEntityToWorld(this.theTopLeftFifi, this.theTopLeftRoom, this.theTopLeftFifi.SpriteOrderLayer, "inv");
				item = this.theTopLeftFifi;
			}
			if (!BrainScriptBase.MovingToObject(theBrain, item, null))
			{
				ActionScript actionScript = new ActionScript(theBrain);
				// A locked item is left alone. The state does not change, so the neighbor tries
				// again on its next run.
				if (!item.IsLocked)
				{
					Item blanket = BrainScriptBase.GetFirstExistingEntity(new GameEntity[]
					{
						this.theUsedBlanket,
						this.theFleaBlanket
					}) as Item;
					// Taking from the top-left spot empties the blanket. If the blanket was the
					// used one, the flea blanket is swapped in, showing "empty". ReturnFifiState
					// reverses this swap.
					if (item == this.theTopLeftFifi)
					{
						actionScript.AddPlayAnim(theBrain.Entity, "ms3", false);
						actionScript.AddPlayAnim(theBrain.Entity, "laughleft", true);
						if (blanket != null)
						{
							actionScript.AddPlayAnim(blanket, "empty", false);
							if (blanket == this.theUsedBlanket)
							{
								actionScript.AddSwitchObject(this.theUsedBlanket, this.theFleaBlanket, this.theFleaBlanket.SpriteOrderLayer, "empty");
							}
						}
						actionScript.AddAction(this.theTopLeftFifi, "take", false);
						actionScript.AddJob(BrainScriptBase.CreateSetMoveTypeCBJob(MoveType.CarryFifi));
						actionScript.AddRemoveObject(this.theTopLeftFifi);
					}
					else
					{
						actionScript.AddRemoveObject(item);
						actionScript.AddAction(item, "take", false);
						actionScript.AddJob(BrainScriptBase.CreateSetMoveTypeCBJob(MoveType.CarryFifi));
					}
					// CurrentRoom is read while the script is built, before the queued removal
					// runs. Only a Fifi taken in the top-left room goes to the ramp; any other is
					// carried straight back.
					if (item.CurrentRoom == this.theTopLeftRoom)
					{
						actionScript.Execute(new BrainScriptBase.State(this.GoToRampState), true);
						return;
					}
					actionScript.Execute(new BrainScriptBase.State(this.ReturnFifiState), true);
				}
			}
		}

		/// <summary>
		/// The neighbor carries Fifi to the ramp, puts the bottom-left Fifi in place with "inv" and
		/// loads the ramp. With the manip ramp, that Fifi also gets the "inv" action.
		/// </summary>
		private void GoToRampState(ActorBrain theBrain)
		{
			this.logic.SetActorBubble(theBrain, "teddy_shoot");
			theBrain.SetMoveType(MoveType.CarryFifi);
			if (!BrainScriptBase.MovingToObject(theBrain, this.theRamp, null))
			{
				ActionScript actionScript = new ActionScript(theBrain);
				Item item = BrainScriptBase.GetFirstExistingEntity(new GameEntity[]
				{
					this.theRamp,
					this.theRampManip
				}) as Item;
				actionScript.AddAddObject(this.theBottomLeftFifi, this.theBottomLeftRoom, this.theBottomLeftFifi.SpriteOrderLayer, "inv");
				actionScript.AddAction(this.theBottomLeftFifi, "put", false);
				actionScript.AddPlayAnim(theBrain.Entity, "inv", false);
				actionScript.AddAction(item, "load", false);
				if (item == this.theRampManip)
				{
					actionScript.AddAction(this.theBottomLeftFifi, "inv", false);
				}
				actionScript.Execute(new BrainScriptBase.State(this.GetHarpoonState), true);
			}
		}

		private void GetHarpoonState(ActorBrain theBrain)
		{
			this.logic.SetActorBubble(theBrain, this.theHarpoon.Icon);
			theBrain.SetMoveType(MoveType.Walk);
			if (!BrainScriptBase.MovingToObject(theBrain, this.theHarpoon, null))
			{
				ActionScript actionScript = new ActionScript(theBrain);
				Item item = BrainScriptBase.GetFirstExistingEntity(new GameEntity[]
				{
					this.theHarpoon,
					this.theHarpoonManip
				}) as Item;
				// Remembered for ShootRampState, which picks the rubber or the normal shot from
				// it.
				this.isRubberHarpoon = (item == this.theHarpoonManip);
				actionScript.AddAction(item, "take", false);
				actionScript.Execute(new BrainScriptBase.State(this.ShootRampState), true);
			}
		}

		private void ShootRampState(ActorBrain theBrain)
		{
			this.logic.SetActorBubble(theBrain, "teddy_shoot");
			theBrain.SetMoveType(MoveType.Walk);
			if (!BrainScriptBase.MovingToObject(theBrain, this.theRamp, null))
			{
				ActionScript actionScript = new ActionScript(theBrain);
				Item y = BrainScriptBase.GetFirstExistingEntity(new GameEntity[]
				{
					this.theRamp,
					this.theRampManip
				}) as Item;
				// With the manipulated ramp, a trick opens and Fifi is swapped for fifi2, which
				// plays "appear". The ramp is switched back to plain, and the neighbor waits for
				// the mother's revenge before returning the harpoon.
				if (y == this.theRampManip)
				{
					this.didEnableTrickCam = this.logic.TheGameOptions.AutoTrickCam;
					actionScript.AddTrickBegin(this.didEnableTrickCam, TrickCallbackFlag.DontPauseMother);
					if (this.isRubberHarpoon)
					{
						actionScript.AddAction(this.theRampManip, "rubberrabbit", false);
					}
					else
					{
						actionScript.AddAction(this.theRampManip, "shootrabbit", false);
					}
					actionScript.AddSwitchObject(this.theBottomLeftFifi, this.theBottomLeftFifi2, this.theBottomLeftFifi2.SpriteOrderLayer, "inv");
					actionScript.AddAction(this.theBottomLeftFifi2, "appear", false);
					actionScript.AddSwitchObject(this.theRampManip, this.theRamp, -1, null);
					actionScript.Execute(new BrainScriptBase.State(this.WaitForMotherFifiRevengeState), true);
					return;
				}
				// On the plain ramp only the rubber harpoon scores a trick, through a shout and
				// AddMakeTrick. A normal harpoon shot scores none.
				if (this.isRubberHarpoon)
				{
					actionScript.AddAction(this.theRamp, "rubberbear", false);
					actionScript.AddShout(ShoutCategory.Medium, false, true);
					actionScript.AddMakeTrick(TrickCallbackFlag.None);
				}
				else
				{
					actionScript.AddAction(this.theRamp, "shootbear", false);
				}
				actionScript.Execute(new BrainScriptBase.State(this.ReturnHarpoonState), true);
			}
		}

		private void WaitForMotherFifiRevengeState(ActorBrain theBrain)
		{
			// Polled each run until the fight event arrives. That event closes the trick opened in
			// ShootRampState and sends the neighbor to repair the ramp.
			theBrain.IsInactive = true;
			this.logic.SetActorBubble(theBrain, "m_hurt_n");
			theBrain.SetMoveType(MoveType.Walk);
			// Keeps the mother one sprite order layer below the neighbor: a neighbor on 5 puts her
			// on 4. It is reapplied each run, so it follows the neighbor's layer.
			this.theMotherActor.SpriteOrderLayer = theBrain.Entity.SpriteOrderLayer - 1;
			if (this.motherFightEvent.CheckAndReset())
			{
				theBrain.IsInactive = false;
				ActionScript actionScript = new ActionScript(theBrain);
				actionScript.AddShout(ShoutCategory.Medium, false, true);
				actionScript.AddTrickEnd(this.didEnableTrickCam, TrickCallbackFlag.None);
				this.didEnableTrickCam = false;
				actionScript.Execute(new BrainScriptBase.State(this.RepairRampState), true);
			}
		}

		private void RepairRampState(ActorBrain theBrain)
		{
			theBrain.SetMoveType(MoveType.Walk);
			if (!BrainScriptBase.MovingToObject(theBrain, this.theRamp, null))
			{
				// Puts the mother's layer equal to the neighbor's again, undoing the offset set
				// while waiting.
				this.theMotherActor.SpriteOrderLayer = theBrain.Entity.SpriteOrderLayer;
				ActionScript actionScript = new ActionScript(theBrain);
				actionScript.AddAction(this.theRamp, "repair", false);
				// The rabbit is added back after the repair, before the harpoon is returned.
				actionScript.AddAddObject(this.theBottomleftRabbit, this.theBottomLeftRoom, this.theBottomleftRabbit.SpriteOrderLayer, null);
				actionScript.Execute(new BrainScriptBase.State(this.ReturnHarpoonState), true);
			}
		}

		private void ReturnHarpoonState(ActorBrain theBrain)
		{
			this.logic.ClearActorBubble(theBrain);
			theBrain.SetMoveType(MoveType.Walk);
			if (!BrainScriptBase.MovingToObject(theBrain, this.theHarpoon, null))
			{
				ActionScript actionScript = new ActionScript(theBrain);
				// A rubber harpoon still in the world is swapped back to the plain one before the
				// put. The next GetHarpoonState then finds the plain harpoon unless it is
				// manipulated again.
				if (BrainScriptBase.IsEntityPresent(this.theHarpoonManip))
				{
					actionScript.AddSwitchObject(this.theHarpoonManip, this.theHarpoon, -1, null);
				}
				actionScript.AddAction(this.theHarpoon, "put", false);
				actionScript.Execute(new BrainScriptBase.State(this.GetBottomLeftFifiState), true);
			}
		}

		private void GetBottomLeftFifiState(ActorBrain theBrain)
		{
			this.logic.SetActorBubble(theBrain, this.theBottomLeftFifi.Icon);
			theBrain.SetMoveType(MoveType.Walk);
			if (!BrainScriptBase.MovingToObject(theBrain, this.theBottomLeftFifi, null))
			{
				// Takes whichever bottom-left Fifi exists: the plain one, or fifi2 left by the
				// ramp trick.
				Item item = BrainScriptBase.GetFirstExistingEntity(new GameEntity[]
				{
					this.theBottomLeftFifi,
					this.theBottomLeftFifi2
				}) as Item;
				ActionScript actionScript = new ActionScript(theBrain);
				actionScript.AddAction(item, "take", false);
				actionScript.AddJob(BrainScriptBase.CreateSetMoveTypeCBJob(MoveType.CarryFifi));
				actionScript.AddRemoveObject(item);
				actionScript.Execute(new BrainScriptBase.State(this.GoToWeightsState), true);
			}
		}

		/// <summary>
		/// The neighbor puts Fifi down in the "bottomright" room, has Olga watch the dumbbell being
		/// used, then takes Fifi again and carries her back.
		/// </summary>
		private void GoToWeightsState(ActorBrain theBrain)
		{
			this.logic.SetActorBubble(theBrain, this.theDumbbell.Icon);
			theBrain.SetMoveType(MoveType.CarryFifi);
			if (!BrainScriptBase.MovingToObject(theBrain, this.theDumbbell, null))
			{
				Item item = BrainScriptBase.GetFirstExistingEntity(new GameEntity[]
				{
					this.theDumbbell,
					this.theDumbbellManip
				}) as Item;
				ActionScript actionScript = new ActionScript(theBrain);
				actionScript.AddAddObject(this.theBottomRightFifi, this.logic.GetRoomByName("bottomright"), this.theBottomRightFifi.SpriteOrderLayer, "inv");
				actionScript.AddAction(this.theBottomRightFifi, "put", false);
				// Walk applies only while Fifi is down; CarryFifi is restored after she is taken
				// again.
				actionScript.AddJob(BrainScriptBase.CreateSetMoveTypeCBJob(MoveType.Walk));
				actionScript.AddAction(this.theOlgaActor, "marvel", false);
				actionScript.AddAction(item, "use", false);
				// Only the manipulated dumbbell scores a trick, with Olga laughing instead of her
				// "ms" action.
				if (item == this.theDumbbellManip)
				{
					actionScript.AddAction(this.theOlgaActor, "laugh", false);
					actionScript.AddSwitchObject(this.theDumbbellManip, this.theDumbbell, -1, null);
					actionScript.AddShout(ShoutCategory.Medium, false, true);
					actionScript.AddMakeTrick(TrickCallbackFlag.None);
				}
				else
				{
					actionScript.AddAction(this.theOlgaActor, "ms", false);
				}
				actionScript.AddAction(this.theBottomRightFifi, "take", false);
				actionScript.AddRemoveObject(this.theBottomRightFifi);
				actionScript.AddJob(BrainScriptBase.CreateSetMoveTypeCBJob(MoveType.CarryFifi));
				actionScript.Execute(new BrainScriptBase.State(this.ReturnFifiState), true);
			}
		}

		private void ReturnFifiState(ActorBrain theBrain)
		{
			// With nothing to return, the neighbor goes on to the dynamite box.
			if (!this.IsCarryingFifi())
			{
				this.SetState(new BrainScriptBase.State(this.GoToDynamiteBoxState), false);
				return;
			}
			this.logic.SetActorBubble(theBrain, this.theTopLeftFifi.Icon);
			theBrain.SetMoveType(MoveType.CarryFifi);
			if (!BrainScriptBase.MovingToObject(theBrain, this.theTopLeftFifi, null))
			{
				ActionScript actionScript = new ActionScript(theBrain);
				// A present flea blanket means GetFifiState swapped it in, so it is swapped back
				// to the used blanket and the top-left Fifi is put on it. Without a flea blanket,
				// the fifialone item is placed instead.
				if (BrainScriptBase.IsEntityPresent(this.theFleaBlanket))
				{
					actionScript.AddSwitchObject(this.theFleaBlanket, this.theUsedBlanket, this.theUsedBlanket.SpriteOrderLayer, "empty");
					actionScript.AddAddObject(this.theTopLeftFifi, this.theTopLeftRoom, this.theTopLeftFifi.SpriteOrderLayer, null);
					actionScript.AddAction(this.theTopLeftFifi, "put", false);
					actionScript.AddAction(this.theUsedBlanket, "ms", false);
				}
				else
				{
					actionScript.AddAddObject(this.theTopLeftFifiAlone, this.theTopLeftRoom, this.theTopLeftFifiAlone.SpriteOrderLayer, null);
					actionScript.AddAction(this.theTopLeftFifiAlone, "put", false);
				}
				actionScript.AddJob(BrainScriptBase.CreateSetMoveTypeCBJob(MoveType.Walk));
				actionScript.Execute(new BrainScriptBase.State(this.GoToDynamiteBoxState), true);
			}
		}

		private void GoToDynamiteBoxState(ActorBrain theBrain)
		{
			this.logic.SetActorBubble(theBrain, this.theDynamiteBox.Icon);
			theBrain.SetMoveType(MoveType.Walk);
			if (!BrainScriptBase.MovingToObject(theBrain, this.theDynamiteBox, null))
			{
				ActionScript actionScript = new ActionScript(theBrain);
				Item item = BrainScriptBase.GetFirstExistingEntity(new GameEntity[]
				{
					this.theDynamiteBox,
					this.theDynamiteBoxManip
				}) as Item;
				// Remembered for GoToRelingState. The manip box is switched back to plain right
				// after the take.
				this.isStickyDynamite = (item == this.theDynamiteBoxManip);
				actionScript.AddAction(item, "take", false);
				if (this.isStickyDynamite)
				{
					actionScript.AddSwitchObject(this.theDynamiteBoxManip, this.theDynamiteBox, -1, null);
				}
				actionScript.Execute(new BrainScriptBase.State(this.GoToRelingState), true);
			}
		}

		/// <summary>
		/// At the reling the sticky dynamite explodes and scores a trick; otherwise the neighbor
		/// fishes. Either way the cycle starts over at GetFifiState.
		/// </summary>
		private void GoToRelingState(ActorBrain theBrain)
		{
			this.logic.SetActorBubble(theBrain, this.theDynamiteBox.Icon);
			theBrain.SetMoveType(MoveType.Walk);
			if (!BrainScriptBase.MovingToObject(theBrain, this.theReling, null))
			{
				ActionScript actionScript = new ActionScript(theBrain);
				actionScript.AddAction(theBrain.Entity, "lookaround", false);
				if (this.isStickyDynamite)
				{
					actionScript.AddAction(this.theReling, "explode", false);
					actionScript.AddShout(ShoutCategory.Medium, false, true);
					actionScript.AddMakeTrick(TrickCallbackFlag.None);
				}
				else
				{
					actionScript.AddAction(this.theReling, "fish", false);
				}
				actionScript.Execute(new BrainScriptBase.State(this.GetFifiState), true);
			}
		}

		/// <summary>
		/// Carrying is inferred, not stored: no Fifi item is in the world, and the blanket is
		/// absent or showing "empty". After GetFifiState removes the top-left Fifi and leaves the
		/// flea blanket on "empty", this returns true. It returns false once ReturnFifiState adds a
		/// Fifi item back.
		/// </summary>
		private bool IsCarryingFifi()
		{
			bool isNoFifiInWorld = BrainScriptBase.GetFirstExistingEntity(new GameEntity[]
			{
				this.theTopLeftFifi,
				this.theTopLeftFifiAlone,
				this.theBottomLeftFifi,
				this.theBottomLeftFifi2,
				this.theBottomRightFifi
			}) as Item == null;
			Item item = BrainScriptBase.GetFirstExistingEntity(new GameEntity[]
			{
				this.theUsedBlanket,
				this.theFleaBlanket
			}) as Item;
			return isNoFifiInWorld && (item == null || item.CurrentAnimName.EqualsIgnoreCase("empty"));
		}

		/// <summary>
		/// Each reference is looked up by name only while its field is null, so repeated calls keep
		/// existing references and fill only the gaps. The fields are [NonSerialized], so
		/// serialization does not keep them and this lookup refills them.
		/// </summary>
		private void AssignCachedItems()
		{
			if (this.theDeckChair == null)
			{
				this.theDeckChair = this.logic.GetItemByName("topleft/deckchair");
			}
			if (this.theDynamiteBox == null)
			{
				this.theDynamiteBox = this.logic.GetItemByName("topright/dynamitebag");
			}
			if (this.theDynamiteBoxManip == null)
			{
				this.theDynamiteBoxManip = this.logic.GetItemByName("topright/dynamitebag_manip");
			}
			if (this.thePillows == null)
			{
				this.thePillows = this.logic.GetItemByName("topright/pillows");
			}
			if (this.thePillowsManip == null)
			{
				this.thePillowsManip = this.logic.GetItemByName("topright/pillows_manip");
			}
			if (this.theReling == null)
			{
				this.theReling = this.logic.GetItemByName("topright/reling");
			}
			if (this.theRamp == null)
			{
				this.theRamp = this.logic.GetItemByName("bottomleft/ramp");
			}
			if (this.theAnimalBox == null)
			{
				this.theAnimalBox = this.logic.GetItemByName("bottomleft/animalbox");
			}
			if (this.theAnimalBoxManip == null)
			{
				this.theAnimalBoxManip = this.logic.GetItemByName("bottomleft/animalbox_manip");
			}
			if (this.theHarpoon == null)
			{
				this.theHarpoon = this.logic.GetItemByName("bottomleft/harpoon");
			}
			if (this.theHarpoonManip == null)
			{
				this.theHarpoonManip = this.logic.GetItemByName("bottomleft/harpoon_manip");
			}
			if (this.theDumbbell == null)
			{
				this.theDumbbell = this.logic.GetItemByName("bottomright/dumbbell");
			}
			if (this.theDumbbellManip == null)
			{
				this.theDumbbellManip = this.logic.GetItemByName("bottomright/dumbbell_manip");
			}
			if (this.theFleaBlanket == null)
			{
				this.theFleaBlanket = this.logic.GetItemByName("topleft/fleablanket");
			}
			if (this.theToybox == null)
			{
				this.theToybox = this.logic.GetItemByName("bottomleft/toybox");
			}
			if (this.theBottomleftRabbit == null)
			{
				this.theBottomleftRabbit = this.logic.GetItemByName("bottomleft/rabbit");
			}
			if (this.theTopLeftFifiAlone == null)
			{
				this.theTopLeftFifiAlone = this.logic.GetItemByName("topleft/fifialone");
			}
			if (this.theUsedBlanket == null)
			{
				this.theUsedBlanket = this.logic.GetItemByName("topleft/usedblanket");
			}
			if (this.theTopLeftFifi == null)
			{
				this.theTopLeftFifi = this.logic.GetItemByName("topleft/fifi");
			}
			if (this.theRampManip == null)
			{
				this.theRampManip = this.logic.GetItemByName("bottomleft/ramp_manip");
			}
			if (this.theBottomRightFifi == null)
			{
				this.theBottomRightFifi = this.logic.GetItemByName("bottomright/fifi");
			}
			if (this.theBottomLeftFifi == null)
			{
				this.theBottomLeftFifi = this.logic.GetItemByName("bottomleft/fifi");
			}
			if (this.theBottomLeftFifi2 == null)
			{
				this.theBottomLeftFifi2 = this.logic.GetItemByName("bottomleft/fifi2");
			}
			if (this.theMotherActor == null)
			{
				this.theMotherActor = this.logic.GetActorByName("mother");
			}
			if (this.theOlgaActor == null)
			{
				this.theOlgaActor = this.logic.GetActorByName("olga");
			}
			if (this.theTopLeftRoom == null)
			{
				this.theTopLeftRoom = this.logic.GetRoomByName("topleft");
			}
			if (this.theBottomLeftRoom == null)
			{
				this.theBottomLeftRoom = this.logic.GetRoomByName("bottomleft");
			}
		}

		[NonSerialized]
		private bool autoScroll;

		/// <summary>
		/// Cached entity references filled by AssignCachedItems. A field with a _manip twin holds
		/// the plain item; states use whichever of the pair exists.
		/// </summary>
		[NonSerialized]
		private Item theDeckChair;

		[NonSerialized]
		private Item theDynamiteBox;

		[NonSerialized]
		private Item theDynamiteBoxManip;

		[NonSerialized]
		private Item thePillows;

		[NonSerialized]
		private Item thePillowsManip;

		[NonSerialized]
		private Item theReling;

		[NonSerialized]
		private Item theRamp;

		[NonSerialized]
		private Item theAnimalBox;

		[NonSerialized]
		private Item theAnimalBoxManip;

		[NonSerialized]
		private Item theHarpoon;

		[NonSerialized]
		private Item theHarpoonManip;

		[NonSerialized]
		private Item theDumbbell;

		[NonSerialized]
		private Item theDumbbellManip;

		[NonSerialized]
		private Item theToybox;

		[NonSerialized]
		private Item theRampManip;

		[NonSerialized]
		private Item theTopLeftFifi;

		[NonSerialized]
		private Item theBottomleftRabbit;

		[NonSerialized]
		private Item theTopLeftFifiAlone;

		[NonSerialized]
		private Item theUsedBlanket;

		[NonSerialized]
		private Item theFleaBlanket;

		[NonSerialized]
		private Item theBottomRightFifi;

		[NonSerialized]
		private Item theBottomLeftFifi;

		[NonSerialized]
		private Item theBottomLeftFifi2;

		/// <summary>
		/// Rooms used as targets when Fifi or the rabbit is added back to the world.
		/// </summary>
		[NonSerialized]
		private LevelRoom theTopLeftRoom;

		[NonSerialized]
		private LevelRoom theBottomLeftRoom;

		/// <summary>
		/// The mother's presence, icon, brain and sprite layer drive the cushion and revenge
		/// states; Olga only plays actions.
		/// </summary>
		[NonSerialized]
		private Actor theMotherActor;

		[NonSerialized]
		private Actor theOlgaActor;

		/// <summary>
		/// Records which alternative was taken, carrying it from the state that took the item to
		/// the state that uses it. InitState resets it.
		/// </summary>
		[NonSerialized]
		private bool isFartCushion;

		[NonSerialized]
		private bool isRubberHarpoon;

		[NonSerialized]
		private bool isStickyDynamite;

		/// <summary>
		/// The state that was running when HandleCommand started the mother's errand.
		/// </summary>
		[NonSerialized]
		private BrainScriptBase.State preRunToMotherState;
	}
}
