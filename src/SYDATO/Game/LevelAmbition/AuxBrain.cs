/*
 * Lets a cow be driven by two commands: "crap" and "standup" are accepted, and each one switches
 * this brain into a state that queues a job on the cow actor and then drops back to a state that
 * does nothing. OnEnable starts the brain in InitState unless it is set to start idle, and
 * InitState looks up the cow and crap references once.
 */
using System;
using SYDATO.Core;
using SYDATO.Game.Logic;
using UnityEngine;

namespace SYDATO.Game.LevelAmbition
{
	public class AuxBrain : BrainScriptBase
	{
		[NonSerialized] private Item theCrap;
		[NonSerialized] private Actor theCowActor;
		[NonSerialized] private Actor theCowOpenActor;

		public override HandleAbleTag MayHandleCommand(ActorBrain brain, Command cmd)
		{
			if (cmd.Name.EqualsIgnoreCase("crap") || cmd.Name.EqualsIgnoreCase("standup"))
			{
				return HandleAbleTag.Yes;
			}

			return HandleAbleTag.No;
		}

		public override void HandleCommand(ActorBrain theBrain, Command cmd)
		{
			if (cmd.Name.EqualsIgnoreCase("crap"))
			{
				SetState(new State(ReleaseCrapState));
			}
			else if (cmd.Name.EqualsIgnoreCase("standup"))
			{
				SetState(new State(StandupState));
			}
		}

		protected override void OnEnable()
		{
			if (Application.isPlaying)
			{
				Debug.Log("AuxActor: Brainscript.OnEnable()");
				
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

		protected override void InitState(ActorBrain theBrain)
		{
			if (logic == null)
			{
				logic = LogicController.Instance;
			}

			theCrap = logic.GetItemByName("holy_cow/crap");
			theCowActor = logic.GetActorByName("holy_cow/cow");
			theCowOpenActor = logic.GetActorByName("holy_cow/cow_open");

			SetState(new State(DoNothingState));
		}

		private void DoNothingState(ActorBrain theBrain)
		{
		}

		private void ReleaseCrapState(ActorBrain theBrain)
		{
			// The cow exists in two actor forms. If the lookup yields neither, no job is queued
			// and the brain stays in ReleaseCrapState.
			Actor cow = GetFirstExistingEntity(theCowActor, theCowOpenActor) as Actor;

			if (cow != null)
			{
				cow.Brain.AddJob(ActionJob.Create(theCrap, "crap"));
				SetState(new State(DoNothingState));
			}
		}

		private void StandupState(ActorBrain theBrain)
		{
			Actor cow = GetFirstExistingEntity(theCowActor, theCowOpenActor) as Actor;

			// Standing up is queued only for the plain cow form. For the open form, or for null,
			// the brain stays in StandupState.
			if (cow == theCowActor)
			{
				cow.Brain.AddJob(ActionJob.Create(cow, "standup"));
				SetState(new State(DoNothingState));
			}
		}
	}
}
