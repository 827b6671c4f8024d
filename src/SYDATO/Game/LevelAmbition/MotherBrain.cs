/*
 * Drives the mother in an endless loop between the shop and the dressing room. InitState caches
 * both items and the entity's starting sprite order layer. Each state then shows its target's icon
 * in the actor's bubble and walks there. On arrival it chains to the other state: the shop through
 * a stoppable "use" action, the dressing room through a timed stay.
 */
using System;
using SYDATO.Game.Logic;
using UnityEngine;

namespace SYDATO.Game.LevelAmbition
{
	public class MotherBrain : BrainScriptBase
	{
		[SerializeField]
		[Header("Level Parameters")]
		private float dressingTimeSeconds = 30f;
		[NonSerialized] private Item theDressingRoom;
		[NonSerialized] private Item theShop;
		[NonSerialized] private int startSpriteLayer;

		protected override void OnEnable()
		{
			if (Application.isPlaying)
			{
				Debug.Log("MotherActor: Brainscript.OnEnable()");
				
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

		public override HandleAbleTag MayHandleCommand(ActorBrain theBrain, Command cmd)
		{
			// && binds tighter than ?:, so the result is Yes only when the command may execute and
			// the entity has no parent entity.
			bool noParent = !theBrain.Entity.ParentEntity;
			return cmd.MayExecute(theBrain) && noParent ? HandleAbleTag.Yes : HandleAbleTag.No;
		}

		protected override void InitState(ActorBrain theBrain)
		{
			if (logic == null)
			{
				logic = LogicController.Instance;
			}

			theDressingRoom = logic.GetItemByName("bazar/dressing_room");
			theShop = logic.GetItemByName("bazar/shop");
			startSpriteLayer = theBrain.Entity.SpriteOrderLayer;

			SetState(new State(GoToShopState));
		}

		private void GoToShopState(ActorBrain theBrain)
		{
			logic.SetActorBubble(theBrain, theShop.Icon);

			if (MovingToObject(theBrain, theShop))
			{
				return;
			}

			ActionScript act = new ActionScript(theBrain);
			act.AddStoppableAction(theShop, "use");
			act.Execute(new State(GoToDressingRoomState));
		}

		private void GoToDressingRoomState(ActorBrain theBrain)
		{
			logic.SetActorBubble(theBrain, theDressingRoom.Icon);

			if (MovingToObject(theBrain, theDressingRoom))
			{
				return;
			}

			// dressingTimeSeconds (30 by default) is converted to logic ticks for the stay, and
			// afterwards the loop resumes at GoToShopState.
			EnterObjectForWhile(theBrain, theDressingRoom, logic.ConvertSecondsToLogicTicks(dressingTimeSeconds), new State(GoToShopState), true, true, "inactive");
		}
	}
}
