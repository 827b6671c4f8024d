/*
 * Runs a character's short bar routine as a state machine. Each state is a method passed to
 * SetState, or to ActionScript.Execute as the state that follows. In the bar room, Fifi heads to
 * the elephant; anywhere else it idles. If the bat is present, the attack is followed by a fall
 * and a wait for the mother, then a run back to the neighbor. Without the bat, Fifi runs back
 * right after the attack.
 */
using System;
using UnityEngine;
using SYDATO.Core;
using SYDATO.Game.Logic;

namespace SYDATO.Game.LevelEnlightenment
{
	public class FifiBrain : BrainScriptBase
	{
		/// <summary>
		/// Delay, in seconds, between the mother sharing Fifi's room and Fifi running back to the
		/// neighbor.
		/// </summary>
		[NonSerialized]
		private const float WaitForNeighborGettingHitSeconds = 5f;
		/// <summary>
		/// Set once MovingToObject toward the neighbor's "fifi_1" anchor returns false; InitState
		/// clears it.
		/// </summary>
		[NonSerialized]
		public bool IsRunningToNeighbor;
		[NonSerialized]
		private Item theElephant;
		[NonSerialized]
		private Item theBarBat;
		[NonSerialized]
		private Actor theNeighborActor;
		[NonSerialized]
		private Actor theMotherActor;

		protected override void OnEnable()
		{
			if (Application.isPlaying)
			{
				Debug.Log((object)"FifiActor: Brainscript.OnEnable()");
				// Only in play mode; _startInIdleState picks IdleState instead of InitState as the
				// first state.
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
		}

		protected override void InitState(ActorBrain theBrain)
		{
			if (logic == null)
			{
				logic = LogicController.Instance;
			}
			// These references are looked up again on every InitState call, not kept from an
			// earlier one.
			theElephant = logic.GetItemByName("bar/elefant");
			theBarBat = logic.GetItemByName("bar/bat");
			theNeighborActor = logic.GetActorByName("neighbor");
			theMotherActor = logic.GetActorByName("mother");
			IsRunningToNeighbor = false;
			if (theBrain.CurrentRoom == logic.GetRoomByName("bar"))
			{
				SetState(new State(GoToElephantState), false);
			}
			else
			{
				SetState(new State(DoNothingState), false);
			}
		}

		private void GoToElephantState(ActorBrain theBrain)
		{
			// While the current animation is "inv" (case-insensitive), the state does nothing and
			// waits.
			if (StringExtensions.EqualsIgnoreCase(theBrain.Entity.CurrentAnimName, "inv"))
			{
				return;
			}
			if (!MovingToObject(theBrain, theElephant, null))
			{
				ActionScript actionScript = new ActionScript(theBrain);
				// This branch removes the bat, so a later visit takes the plain "dogattack" path.
				if (IsEntityPresent(theBarBat))
				{
					theBarBat.PlayAnimByName("disappear", 0, null);
					actionScript.AddAction((GameEntity)theElephant, "dogattack_bat", false);
					actionScript.AddRemoveObject(theBarBat);
					actionScript.AddAction(theBrain.Entity, "fall", false);
					actionScript.Execute(new State(WaitForNeighborGettinHitState), true);
				}
				else
				{
					actionScript.AddAction((GameEntity)theElephant, "dogattack", false);
					actionScript.Execute(new State(GoBackToNeighborState), true);
				}
			}
		}

		private void GoBackToNeighborState(ActorBrain theBrain)
		{
			// Only the flag changes here; no next state is set.
			if (!MovingToObject(theBrain, theNeighborActor, theNeighborActor.GetAnchorByTargetName("fifi_1")) && !IsRunningToNeighbor)
			{
				IsRunningToNeighbor = true;
			}
		}

		private void WaitForNeighborGettinHitState(ActorBrain theBrain)
		{
			// While the mother is in another room, nothing happens and the state keeps waiting.
			if (theMotherActor.CurrentRoom == theBrain.CurrentRoom)
			{
				ActionScript actionScript = new ActionScript(theBrain);
				actionScript.AddJob(WaitJob.CreateSecs(WaitForNeighborGettingHitSeconds, false));
				actionScript.Execute(new State(GoBackToNeighborState), true);
			}
		}

		private void DoNothingState(ActorBrain theBrain)
		{
		}
	}
}
