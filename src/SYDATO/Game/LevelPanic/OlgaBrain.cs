/*
 * Controls Olga, who stands at the bouquet until a crash or flowers command arrives. flowers sends
 * her to the pillar and back to the bouquet. crash makes her leave whatever she is inside, run at
 * the neighbor and fight, then wait and enter the guarded shower. On her first shower visit she
 * also places the bucket and the swiffer. startSpriteLayer holds her sort layer from init so it
 * can be restored after the fight raises it.
 */
using System;
using UnityEngine;
using SYDATO.Core;
using SYDATO.Game.Logic;
using Logic = SYDATO.Game.Logic;
using SYDATO.Game.UI;


namespace SYDATO.Game.LevelPanic
{
	public class OlgaBrain : BrainScriptBase
	{
		[NonSerialized]
		private const float PingPongWaitSeconds = 2.5f;

		[NonSerialized]
		private Item theShower;

		[NonSerialized]
		private Item theShowerGuarded;

		[NonSerialized]
		private Item theBucket;

		[NonSerialized]
		private Item theSwiffer;

		[NonSerialized]
		private Item theBouquet;

		[NonSerialized]
		private Item theBouquetManip;

		[NonSerialized]
		private Item thePillar;

		[NonSerialized]
		private Actor theNeighbor;

		[NonSerialized]
		private bool shouldAddBucketObject;

		[NonSerialized]
		private int startSpriteLayer;

		/// <summary>
		/// Only crash and flowers are accepted. The result is Yes when the command may execute now,
		/// Later when it may not yet, and No for any other name.
		/// </summary>
		public override HandleAbleTag MayHandleCommand(ActorBrain thisBrain, Command cmd)
		{
			bool condition = cmd.Name.EqualsIgnoreCase("crash") || cmd.Name.EqualsIgnoreCase("flowers");
			if (cmd.MayExecute(thisBrain) && condition)
			{
				return HandleAbleTag.Yes;
			}
			if (!condition)
			{
				return HandleAbleTag.No;
			}
			return HandleAbleTag.Later;
		}

		public override void HandleCommand(ActorBrain thisBrain, Command command)
		{
			if (command.Name.EqualsIgnoreCase("crash"))
			{
				SetState(HurtNeighborState, false);
				return;
			}
			if (command.Name.EqualsIgnoreCase("flowers"))
			{
				SetState(GoToParrotState, false);
				return;
			}
		}

		protected override void OnEnable()
		{
			// Nothing initialises outside play mode; _startInIdleState chooses IdleState over
			// InitState.
			if (Application.isPlaying)
			{
				Debug.Log("LevelPanic: OlgaBrainscript.OnEnable()");
				if (_startInIdleState)
				{
					Initialize(false, IdleState);
				}
				else
				{
					Initialize(false, InitState);
				}
			}
		}

		protected override void InitState(ActorBrain theBrain)
		{
			if (logic == null)
			{
				logic = LogicController.Instance;
			}
			AssignCachedItems();
			// Starts true so the bucket and swiffer are added on the first shower visit.
			shouldAddBucketObject = true;
			startSpriteLayer = theBrain.Entity.SpriteOrderLayer;
			SetState(GoToBouquetState, false);
		}

		private void GoToBouquetState(ActorBrain theBrain)
		{
			if (!BrainScriptBase.MovingToObject(theBrain, theBouquet, null))
			{
				theBrain.Entity.PlayAnimByName("ms2", 0, null);
				// DoNothingState is empty, so Olga stays at the bouquet until HandleCommand
				// changes her state.
				SetState(DoNothingState, false);
			}
		}

		private void DoNothingState(ActorBrain theBrain)
		{
		}

		private void GoToParrotState(ActorBrain theBrain)
		{
			if (!BrainScriptBase.MovingToObject(theBrain, thePillar, null))
			{
				// Once at the pillar she waits once and then returns to the bouquet.
				ActionScript actionScript = new ActionScript(theBrain);
				actionScript.AddAction(theBrain.Entity, "wait", false);
				actionScript.Execute(GoToBouquetState, true);
			}
		}

		private void GoToShowerState(ActorBrain theBrain)
		{
			// Walk speed and sprite layer are reset on every call, undoing the run and raised
			// layer set in HurtNeighborState.
			theBrain.SetMoveType(MoveType.Walk);
			theBrain.Entity.SpriteOrderLayer = startSpriteLayer;
			if (!BrainScriptBase.MovingToObject(theBrain, theShower, null))
			{
				Item item = BrainScriptBase.GetFirstExistingEntity(new GameEntity[]
				{
					theShower,
					theShowerGuarded
				}) as Item;
				// The plain shower is swapped for the guarded one directly in the world, outside
				// any script, so item refers to the guarded shower from here on.
				if (item == theShower)
				{
					logic.RemoveEntityFromWorld(theShower);
					logic.AddEntityToWorld(theShowerGuarded, null, -1, null);
					item = theShowerGuarded;
				}
				// She enters only when she is not already inside that shower; the script passes no
				// next state.
				if (theBrain.Entity.ParentEntity != item)
				{
					ActionScript actionScript = new ActionScript(theBrain);
					actionScript.AddEnter(item);
					if (shouldAddBucketObject)
					{
						// Cleared while the script is built, so a second visit does not add the
						// objects again.
						shouldAddBucketObject = false;
						actionScript.AddAddObject(theBucket, logic.GetRoomByName("bottomleft"), theBucket.SpriteOrderLayer, "appear");
						actionScript.AddAction(item, "bucket", false);
						actionScript.AddAddObject(theSwiffer, logic.GetRoomByName("bottomleft"), theSwiffer.SpriteOrderLayer, "appear");
						actionScript.AddAction(item, "swiffer", false);
						actionScript.AddPlayAnim(theBucket, "ms", false);
						actionScript.AddPlayAnim(theSwiffer, "ms", false);
					}
					actionScript.Execute(null, true);
				}
			}
		}

		private void HurtNeighborState(ActorBrain theBrain)
		{
			GameEntity parentEntity = theBrain.Entity.ParentEntity;
			// While she is inside something, a leave job is queued; the fight starts only once she
			// has no parent entity.
			if (parentEntity != null)
			{
				theBrain.AddJob(LeaveJob.Create(parentEntity, "leave"));
			}
			else
			{
				theBrain.SetMoveType(MoveType.Run);
				// One layer above the neighbor so she draws in front of him during the fight.
				theBrain.Entity.SpriteOrderLayer = theNeighbor.SpriteOrderLayer + 1;
				FightActor(theBrain, theNeighbor, WaitAfterFightState);
			}
		}

		private void WaitAfterFightState(ActorBrain theBrain)
		{
			ActionScript actionScript = new ActionScript(theBrain);
			actionScript.AddAction(theBrain.Entity, "wait", false);
			// The layer restore is queued as a job, so it runs after the wait action.
			actionScript.AddJob(CreateSetSpriteLayerCBJob(theBrain.Entity, startSpriteLayer));
			actionScript.Execute(GoToShowerState, true);
		}

		private void AssignCachedItems()
		{
			if (theShower == null)
			{
				theShower = logic.GetItemByName("bottomleft/shipshower");
			}
			if (theShowerGuarded == null)
			{
				theShowerGuarded = logic.GetItemByName("bottomleft/shipshower_guarded");
			}
			if (theBucket == null)
			{
				theBucket = logic.GetItemByName("bottomleft/washbucket");
			}
			if (theSwiffer == null)
			{
				theSwiffer = logic.GetItemByName("bottomleft/swiffer");
			}
			if (theBouquet == null)
			{
				theBouquet = logic.GetItemByName("topleft/bouquet");
			}
			if (theBouquetManip == null)
			{
				theBouquetManip = logic.GetItemByName("topleft/bouquet_manip");
			}
			if (thePillar == null)
			{
				thePillar = logic.GetItemByName("topleft/pillar");
			}
			if (theNeighbor == null)
			{
				theNeighbor = logic.GetActorByName("neighbor");
			}
		}
	}
}
