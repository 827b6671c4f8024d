/*
 * Drives the Fifi actor as a polled state machine. On enable in play mode it starts either idle or
 * in InitState, which looks up the hideout, the shop and the "woody" actor and then waits for Fifi
 * to be in the "bazar" room. Once Fifi is there, it moves toward the shop while Woody shares its
 * room; otherwise it switches for good to heading for the hideout.
 */
using SYDATO.Game.Logic;
using UnityEngine;

namespace SYDATO.Game.LevelClouds
{
	public class FifiBrain : BrainScriptBase
	{
		[System.NonSerialized]
		private Item theFifiHideout;

		[System.NonSerialized]
		private Item theShop;

		[System.NonSerialized]
		private Actor theWoodyActor;

		protected override void OnEnable()
		{
			// Runs only in play mode, so enabling the component in the editor starts no state
			// machine; _startInIdleState picks IdleState or InitState as the first state.
			if (Application.isPlaying)
			{
				Debug.Log("FifiActor: Brainscript.OnEnable()");
				if (_startInIdleState)
				{
					Initialize(allowStop: false, new State(IdleState));
				}
				else
				{
					Initialize(allowStop: false, new State(InitState));
				}
			}
		}

		public override HandleAbleTag MayHandleCommand(ActorBrain theBrain, Command cmd)
		{
			if (cmd.MayExecute(theBrain))
			{
				return HandleAbleTag.Yes;
			}
			return HandleAbleTag.No;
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
			theFifiHideout = (Item)logic.GetItemByName("bazar/hideout");
			theShop = (Item)logic.GetItemByName("bazar/shop");
			theWoodyActor = (Actor)logic.GetActorByName("woody");
			SetState(new State(DoNothingState));
		}

		private void DoNothingState(ActorBrain theBrain)
		{
			// Both negations together mean the transition fires only when Fifi has a room and that
			// room is the same object as the "bazar" room; a null room keeps it waiting.
			if (!(theBrain.CurrentRoom == null) && !(theBrain.CurrentRoom != logic.GetRoomByName("bazar")))
			{
				SetState(new State(RunFreeState));
			}
		}

		private void RunFreeState(ActorBrain theBrain)
		{
			if (theWoodyActor.CurrentRoom == theBrain.CurrentRoom)
			{
				MovingToObject(theBrain, theShop);
			}
			else
			{
				SetState(new State(RunToHideoutState));
			}
		}

		private void RunToHideoutState(ActorBrain theBrain)
		{
			// No state change leaves this state within this class, so Fifi keeps heading for the
			// hideout once Woody has left its room.
			MovingToObject(theBrain, theFifiHideout);
		}
	}
}
