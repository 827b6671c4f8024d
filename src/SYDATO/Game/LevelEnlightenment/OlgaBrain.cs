using System;
using SYDATO.Game.Logic;
using SYDATO.Core;
using UnityEngine;

namespace SYDATO.Game.LevelEnlightenment
{
	public class OlgaBrain
		: BrainScriptBase
	{
	/*
		=== Brain Setup === 
	*/
		public override void HandleCommand(ActorBrain theBrain, Command cmd)
		{
			cmd.Execute(theBrain);
		}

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
			if (Application.isPlaying)
			{
				Debug.Log("OlgaActor: Brainscript.OnEnable()");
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
		[Header("Level Parameters")]
		[SerializeField]
		private float sunTimeSeconds = 10.0f;

		[SerializeField]
		private float showerTimeSeconds = 10.0f;

		// object cache
		[NonSerialized]
		private Item theOlgaMat;
		[NonSerialized]
		private Item theOlgaMatGuarded;
		[NonSerialized]
		private Item theShower;
		[NonSerialized]
		private Item theShowerGuarded;
		[NonSerialized]
		private Item theBra;
		[NonSerialized]
		private Item theBraGuarded;
		[NonSerialized]
		private Actor theKid;

		protected override void InitState(ActorBrain theBrain)
		{
			if (logic == null)
			{
				logic = LogicController.Instance;
			}
			AssignCachedItems();

			SetState(new State(GoToOlgaMatState), false);
		}

		private void GoToOlgaMatState(ActorBrain theBrain)
		{
			if (!MovingToObject(theBrain, theOlgaMat)) // we're walking or entering or have succeeded
			{
				// replace universal mat by guarded one
				if (GetFirstExistingEntity(new GameEntity[2] { theOlgaMat, theOlgaMatGuarded }) as Item == theOlgaMat)
				{
					logic.RemoveEntityFromWorld(theOlgaMat);
					logic.AddEntityToWorld(theOlgaMatGuarded, null, -1);
				}

				EnterObjectForWhile(theBrain, theOlgaMatGuarded, logic.ConvertSecondsToLogicTicks(sunTimeSeconds), 
					new State(LeaveOlgaMatState), false, true, "sleep");
			}
		}

		private void LeaveOlgaMatState(ActorBrain theBrain)
		{
			ActionScript script = new ActionScript(theBrain);

			if (theBrain.Entity.ParentEntity == theOlgaMatGuarded)
			{
				// wakeup
				script.AddAction(theOlgaMatGuarded, "wakeup");
				// get out of mat
				script.AddLeave(theOlgaMatGuarded);
				// put back to universal mat
				script.AddSwitchObject(theOlgaMatGuarded, theOlgaMat);
			}

			// go to shower
			script.Execute(new State(GoToShowerState), true);
		}

		private void GoToShowerState(ActorBrain theBrain)
		{
			if (!MovingToObject(theBrain, theShower)) // we're walking or entering or have succeeded
			{
				// replace universal shower by guarded one
				if (GetFirstExistingEntity(new GameEntity[2] { theShower, theShowerGuarded }) as Item == theShower)
				{
					logic.RemoveEntityFromWorld(theShower);
					logic.AddEntityToWorld(theShowerGuarded, null, -1);
				}

				if (!EnteringObject(theBrain, theShowerGuarded))
				{
					SetState(new State(PutBraState), false);
				}
			}
		}

		private void PutBraState(ActorBrain theBrain)
		{
			if (GetFirstExistingEntity(new GameEntity[2] { theBra, theBraGuarded }) as Item == null)
			{
				ActionScript script = new ActionScript(theBrain);

				// put bra to *guarded* shower
				script.AddAddObject(theBraGuarded, logic.GetRoomByName("beachleft"), theBraGuarded.SpriteOrderLayer, "appear");
				script.AddAction(theShowerGuarded, "putbra");
				// switch to *universal* bra so the mat (kid) finds it as well
				script.AddSwitchObject(theBraGuarded, theBra);
				// wait
				script.AddJob(WaitJob.CreateSecs(showerTimeSeconds));

				script.Execute(new State(TakeBraState), true);
			}
		}

		private void TakeBraState(ActorBrain theBrain)
		{
			if (IsEntityPresent(theBra)) // to avoid breaking when the kid is already here
			{
				ActionScript script = new ActionScript(theBrain);

				// switch *universal* bra to *guarded* bra
				script.AddSwitchObject(theBra, theBraGuarded, theBraGuarded.SpriteOrderLayer, "disappear");
				// take bra
				script.AddAction(theShowerGuarded, "takebra");
				// remove guarded bra
				script.AddRemoveObject(theBraGuarded);
				// get out of shower
				script.AddLeave(theShowerGuarded);
				// put back to *universal* shower
				script.AddSwitchObject(theShowerGuarded, theShower);

				// go back to mat
				script.Execute(new State(GoToOlgaMatState), true);
			}
			else
			{
				theShowerGuarded.PlayAnimByName("searchbra");
			}
		}

		private void AssignCachedItems()
		{
			if (theOlgaMat == null)
			{
				theOlgaMat = logic.GetItemByName("beachleft/mat_olga");
			}
			if (theOlgaMatGuarded == null)
			{
				theOlgaMatGuarded = logic.GetItemByName("beachleft/mat_olga_guarded");
			}
			if (theShower == null)
			{
				theShower = logic.GetItemByName("beachleft/shower");
			}
			if (theShowerGuarded == null)
			{
				theShowerGuarded = logic.GetItemByName("beachleft/shower_guarded");
			}
			if (theBra == null)
			{
				theBra = logic.GetItemByName("beachleft/bra");
			}
			if (theBraGuarded == null)
			{
				theBraGuarded = logic.GetItemByName("beachleft/bra_guarded");
			}
			if (theKid == null)
			{
				theKid = logic.GetActorByName("kid");
			}
		}
	}
}
