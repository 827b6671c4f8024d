/*
 * Drives the Mother actor through a repeating loop of polled states. She spends
 * dressingTimeSeconds inside the dressing room and then walks to the primary Fifi item. If
 * fifi_gone is the first existing of the three Fifi variants, she acts "callneighbor". She then
 * waits beside fifi_gone until the neighbor actor stands at the blades, acts "order_left", and
 * waits until a Fifi variant other than fifi_gone exists again. Her sprite order layer is lowered
 * while she waits and is restored from the value saved in InitState before the loop restarts at
 * the dressing room.
 */
using System;
using SYDATO.Game.Logic;
using UnityEngine;

namespace SYDATO.Game.LevelClouds
{
	public class MotherBrain : BrainScriptBase
	{
		[Header("Level Parameters")]
		[SerializeField]
		private float dressingTimeSeconds = 30f;

		[System.NonSerialized]
		private Item theDressingRoom;

		[System.NonSerialized]
		private Item theFifi1;

		[System.NonSerialized]
		private Item theFifi2;

		[System.NonSerialized]
		private Item theFifiGone;

		[System.NonSerialized]
		private Item theBlades;

		[System.NonSerialized]
		private Actor theNeighborActor;

		[System.NonSerialized]
		private int startSpriteLayer;

		protected override void OnEnable()
		{
			if (Application.isPlaying)
			{
				Debug.Log("MotherActor: Brainscript.OnEnable()");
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

		public override void HandleCommand(ActorBrain theBrain, Command cmd)
		{
			cmd.Execute(theBrain);
		}

		public override HandleAbleTag MayHandleCommand(ActorBrain theBrain, Command cmd)
		{
			// Commands are refused while the Mother entity has a parent entity, even when the
			// command itself could execute.
			bool hasNoParentEntity = theBrain.Entity.ParentEntity == null;
			if (cmd.MayExecute(theBrain) && hasNoParentEntity)
			{
				return HandleAbleTag.Yes;
			}
			return HandleAbleTag.No;
		}

		protected override void InitState(ActorBrain theBrain)
		{
			if (logic == null)
			{
				logic = LogicController.Instance;
			}
			theDressingRoom = (Item)logic.GetItemByName("bazar/dressing_room");
			theFifi1 = (Item)logic.GetItemByName("bazar/fifi_primary");
			theFifi2 = (Item)logic.GetItemByName("bazar/fifi_secondary");
			theFifiGone = (Item)logic.GetItemByName("bazar/fifi_gone");
			theBlades = (Item)logic.GetItemByName("bazar/blades");
			theNeighborActor = (Actor)logic.GetActorByName("neighbor");
			// Saved once here so that WaitForFifiReturnState can undo the layer change made in
			// WaitForNeighborState.
			startSpriteLayer = theBrain.Entity.SpriteOrderLayer;
			SetState(new State(GoToDressingRoomState));
		}

		private void GoToDressingRoomState(ActorBrain theBrain)
		{
			logic.SetActorBubble(theBrain, theDressingRoom.Icon);
			if (!MovingToObject(theBrain, theDressingRoom))
			{
				// The seconds value is converted to logic ticks; with the default of 30 she stays
				// inside for whatever tick count ConvertSecondsToLogicTicks(30) yields, then
				// continues in GoToFifiState.
				EnterObjectForWhile(theBrain, theDressingRoom, logic.ConvertSecondsToLogicTicks(dressingTimeSeconds), new State(GoToFifiState), true, true, "inactive");
			}
		}

		private void GoToFifiState(ActorBrain theBrain)
		{
			logic.SetActorBubble(theBrain, theFifi1.Icon);
			if (!MovingToObject(theBrain, theFifi1))
			{
				// The variants are checked in the order primary, secondary, gone, so the neighbor
				// is called only when neither Fifi item exists and fifi_gone does.
				if ((Item)GetFirstExistingEntity(theFifi1, theFifi2, theFifiGone) == theFifiGone)
				{
					ActionScript actionScript = new ActionScript(theBrain);
					actionScript.AddAction(theBrain.Entity, "callneighbor");
					actionScript.Execute(new State(WaitForNeighborState));
				}
				else
				{
					SetState(new State(GoToDressingRoomState));
				}
			}
		}

		private void WaitForNeighborState(ActorBrain theBrain)
		{
			logic.SetActorBubble(theBrain, theNeighborActor.Icon);
			if (!MovingToObject(theBrain, theFifiGone))
			{
				// Her layer is set to one below the neighbor's, for example neighbor layer 5 gives
				// mother layer 4, and it stays there until WaitForFifiReturnState restores
				// startSpriteLayer.
				theBrain.Entity.SpriteOrderLayer = theNeighborActor.SpriteOrderLayer - 1;
				if (IsAtPosition(theNeighborActor, theBlades))
				{
					ActionScript actionScript = new ActionScript(theBrain);
					actionScript.AddAction(theBrain.Entity, "order_left");
					actionScript.Execute(new State(WaitForFifiReturnState));
				}
			}
		}

		private void WaitForFifiReturnState(ActorBrain theBrain)
		{
			logic.SetActorBubble(theBrain, theNeighborActor.Icon);
			if (!MovingToObject(theBrain, theFifiGone))
			{
				// NeighborBrain.ReturnFifiState adds fifi_secondary and removes fifi_gone, which
				// makes this test pass.
				if ((Item)GetFirstExistingEntity(theFifi1, theFifi2, theFifiGone) != theFifiGone)
				{
					theBrain.Entity.SpriteOrderLayer = startSpriteLayer;
					SetState(new State(GoToDressingRoomState));
				}
				else
				{
					theBrain.Entity.PlayAnimByName("wait");
				}
			}
		}
	}
}
