/*
 * Runs the mother actor in an endless loop between the flowers and the water. In play mode only,
 * OnEnable starts either the idle state or InitState. InitState caches both items and the starting
 * sprite layer, then hands over to GoToFlowersState. That state uses the flowers and chains to
 * GoToWaterState, which uses the water and chains back. Commands are accepted exactly when the
 * command itself reports it may execute.
 */
using System;
using SYDATO.Game.Logic;
using SYDATO.Core;
using UnityEngine;

namespace SYDATO.Game.LevelEaten
{
	public class MotherBrain
		: BrainScriptBase
	{
	/*
		=== Brain Setup === 
	*/
		public override void HandleCommand(ActorBrain theBrain, Command cmd)
		{
			cmd.Execute(theBrain);
		}

		/// <summary>
		/// Returns only Yes or No, never Later, so a command that cannot execute right now is
		/// refused outright rather than deferred.
		/// </summary>
		public override HandleAbleTag MayHandleCommand(ActorBrain theBrain, Command cmd)
		{
			if (cmd.MayExecute(theBrain))
			{
				return HandleAbleTag.Yes;
			}
			return HandleAbleTag.No;
		}

		protected override void OnEnable()
		{
			// Application.isPlaying is false in the editor outside play mode, so no state machine
			// is started there.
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

	/*
		=== Level Specific === 
	*/
		// object cache
		[NonSerialized]
		private Item theFlowers;
		[NonSerialized]
		private Item theWater;
		[NonSerialized]
		private int startSpriteLayer;

		protected override void InitState(ActorBrain theBrain)
		{
			// logic is filled in lazily here, so the item lookups below need InitState to run
			// before any other state.
			if (logic == null)
			{
				logic = LogicController.Instance;
			}
			theFlowers = logic.GetItemByName("topright/flowers");
			theWater = logic.GetItemByName("bottomright/water");
			startSpriteLayer = theBrain.Entity.SpriteOrderLayer;

			SetState(new State(GoToFlowersState), false);
		}

		private void GoToFlowersState(ActorBrain theBrain)
		{
			logic.SetActorBubble(theBrain, theFlowers.Icon);

			// The script is only built once MovingToObject returns false; while it returns true,
			// this state does nothing further.
			if (!MovingToObject(theBrain, theFlowers))
			{
				ActionScript script = new ActionScript(theBrain);

				// water the flowers
				script.AddAction(theFlowers, "use");

				// return back to pool
				script.Execute(new State(GoToWaterState), true);
			}
		}

		private void GoToWaterState(ActorBrain theBrain)
		{
			logic.SetActorBubble(theBrain, theWater.Icon);

			if (!MovingToObject(theBrain, theWater))
			{
				ActionScript script = new ActionScript(theBrain);

				// refill water
				script.AddAction(theWater, "use");

				// go back to flowers
				script.Execute(new State(GoToFlowersState), true);
			}
		}
	}
}
