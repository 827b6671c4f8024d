/*
 * Runs the mother as a sleep-and-call cycle around her pool deck chair. She sleeps in the chair
 * for sleepTimeSeconds and then checks on the neighbor. If he sits visible in the guarded beach
 * chair, she calls him, waits until he reaches her chair, gives an order and sleeps again. If he
 * is elsewhere, she lies awake for awakeTimeSeconds before sleeping again. A "run" command
 * switches her to KillWoodyState and later restores the interrupted state; a "crash" command sends
 * her to fight the neighbor and then back to the chair.
 */
using System;
using UnityEngine;
using SYDATO.Core;
using SYDATO.Game.Logic;

namespace SYDATO.Game.LevelEnlightenment
{
	public class MotherBrain : BrainScriptBase
	{
		/// <summary>
		/// Seconds asleep in the deck chair per cycle; converted to logic ticks before use.
		/// </summary>
		[HeaderAttribute("Level Parameters")]
		[SerializeField]
		private float sleepTimeSeconds = 20f;
		/// <summary>
		/// Seconds spent lying awake when the neighbor is not in the guarded chair.
		/// </summary>
		[SerializeField]
		private float awakeTimeSeconds = 15f;
		[NonSerialized]
		private Item theMotherDeckChair;
		[NonSerialized]
		private Item theNeighborChairGuarded;
		[NonSerialized]
		private Item thePool;
		[NonSerialized]
		private Actor theNeighbor;
		[NonSerialized]
		private Actor thePlayer;
		/// <summary>
		/// State resumed once the player leaves her room during KillWoodyState.
		/// </summary>
		[NonSerialized]
		private BrainScriptBase.State preKillWoodyState;

		protected override void OnEnable()
		{
			if (Application.isPlaying)
			{
				Debug.Log((object)"MotherActor: Brainscript.OnEnable()");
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
			// Both names are read before the command runs and compared case-insensitively.
			bool isRun = StringExtensions.EqualsIgnoreCase(cmd.Name, "run");
			bool isCrash = StringExtensions.EqualsIgnoreCase(cmd.Name, "crash");
			cmd.Execute(theBrain);
			if (isRun)
			{
				preKillWoodyState = GetState();
				SetState(new State(KillWoodyState), false);
			}
			else if (isCrash)
			{
				SetState(new State(HurtNeighborState), false);
			}
		}

		public override HandleAbleTag MayHandleCommand(ActorBrain theBrain, Command cmd)
		{
			bool isCrash = StringExtensions.EqualsIgnoreCase(cmd.Name, "crash");
			State state = GetState();
			// State is a delegate, so a fresh instance equals the current one when it wraps the
			// same method on the same object. While in InitState or IdleState, every command is
			// refused.
			if (state == new State(InitState) || state == new State(IdleState))
			{
				return HandleAbleTag.No;
			}
			if (cmd.MayExecute(theBrain))
			{
				return HandleAbleTag.Yes;
			}
			// A "crash" that cannot run yet is deferred with Later rather than refused.
			if (isCrash)
			{
				return HandleAbleTag.Later;
			}
			return HandleAbleTag.No;
		}

		protected override void InitState(ActorBrain thisBrain)
		{
			if (logic == null)
			{
				logic = LogicController.Instance;
			}
			AssignCachedItems();
			SetState(new State(GoToDeckChairState), false);
		}

		private void GoToDeckChairState(ActorBrain theBrain)
		{
			logic.SetActorBubble(theBrain, theMotherDeckChair.Icon);
			theBrain.SetMoveType(MoveType.Walk);
			// After sleepTimeSeconds (20 by default, passed through ConvertSecondsToLogicTicks),
			// this leads to CallNeighborState.
			EnterObjectForWhile(theBrain, theMotherDeckChair, logic.ConvertSecondsToLogicTicks(sleepTimeSeconds), new State(CallNeighborState), true, true, "sleep");
			// Once she is seated, the chair shows the sleep animation and her own entity is
			// hidden.
			if (theBrain.Entity.ParentEntity == theMotherDeckChair)
			{
				logic.ClearActorBubble(theBrain);
				theMotherDeckChair.PlayAnimByName("sleep", 0, null);
				theBrain.Entity.IsHidden = true;
			}
		}

		private void CallNeighborState(ActorBrain theBrain)
		{
			if (!MovingToObject(theBrain, theMotherDeckChair, null))
			{
				if (theNeighbor.ParentEntity == theNeighborChairGuarded)
				{
					if (theNeighbor.IsHidden)
					{
						// The neighbor is seated but hidden: she only becomes visible and the
						// chair plays "awake", while this state stays current.
						if (theBrain.Entity.ParentEntity == theMotherDeckChair)
						{
							theMotherDeckChair.PlayAnimByName("awake", 0, null);
							(theBrain.Entity as Actor).IsHidden = false;
						}
					}
					else
					{
						logic.SetActorBubble(theBrain, theNeighbor.Icon);
						ActionScript actionScript = new ActionScript(theBrain);
						// She leaves any entity she is inside before playing the call animation.
						if (theBrain.Entity.ParentEntity != null)
						{
							actionScript.AddLeave(theBrain.Entity.ParentEntity);
						}
						actionScript.AddAction(theBrain.Entity, "callneighbor", false);
						actionScript.Execute(new State(WaitForNeighborState), true);
					}
				}
				else
				{
					SetState(new State(LieAwakeState), false);
				}
			}
		}

		private void WaitForNeighborState(ActorBrain theBrain)
		{
			logic.SetActorBubble(theBrain, theNeighbor.Icon);
			// Needs both her arrival at the chair and the neighbor standing at that chair.
			if (!MovingToObject(theBrain, theMotherDeckChair, null) && IsAtPosition(theNeighbor, theMotherDeckChair, null))
			{
				ActionScript actionScript = new ActionScript(theBrain);
				actionScript.AddAction(theBrain.Entity, "order", false);
				actionScript.Execute(new State(GoToDeckChairState), true);
			}
		}

		private void LieAwakeState(ActorBrain theBrain)
		{
			logic.ClearActorBubble(theBrain);
			// After awakeTimeSeconds (15 by default), this leads back to GoToDeckChairState.
			EnterObjectForWhile(theBrain, theMotherDeckChair, logic.ConvertSecondsToLogicTicks(awakeTimeSeconds), new State(GoToDeckChairState), false, true, "inactive");
			if (theBrain.Entity.ParentEntity == theMotherDeckChair)
			{
				theMotherDeckChair.PlayAnimByName("awake", 0, null);
				(theBrain.Entity as Actor).IsHidden = false;
			}
		}

		private void HurtNeighborState(ActorBrain theBrain)
		{
			logic.SetActorBubble(theBrain, "m_hurt_n");
			theBrain.SetMoveType(MoveType.Run);
			FightActor(theBrain, theNeighbor, new State(GoToDeckChairState));
		}

		private void KillWoodyState(ActorBrain theBrain)
		{
			logic.SetActorBubble(theBrain, "hit_woody");
			// Stays in this state as long as the player is in her room.
			if (thePlayer.CurrentRoom != theBrain.Entity.CurrentRoom)
			{
				SetState(preKillWoodyState, false);
			}
		}

		private void AssignCachedItems()
		{
			// Each lookup runs only while its field is null, so repeated InitState calls keep
			// earlier references.
			if (theMotherDeckChair == null)
			{
				theMotherDeckChair = logic.GetItemByName("pool/deckchair");
			}
			if (theNeighborChairGuarded == null)
			{
				theNeighborChairGuarded = logic.GetItemByName("beachleft/deckchair_guarded");
			}
			if (thePool == null)
			{
				thePool = logic.GetItemByName("pool/pool");
			}
			if (theNeighbor == null)
			{
				theNeighbor = logic.GetActorByName("neighbor");
			}
			if (thePlayer == null)
			{
				thePlayer = logic.GetPlayer();
			}
		}
	}
}
