/*
 * Makes the parakeet react when the neighbor or woody shares its room. It uses the glass once per
 * visit, and if the clean glass is the one found, it dies by being switched into the dead parakeet
 * item. When neither actor is in its room after a reaction, it uses the pillar's return action.
 * hasFlownAway limits it to one reaction per visit, and isDead stops all later checks.
 */
using System;
using UnityEngine;
using SYDATO.Core;
using SYDATO.Game.Logic;
using Logic = SYDATO.Game.Logic;


namespace SYDATO.Game.LevelPanic
{
	public class ParakeetBrain : BrainScriptBase
	{
		[NonSerialized]
		protected Item theGlass;

		[NonSerialized]
		protected Item theGlassClean;

		[NonSerialized]
		protected Item thePillar;

		[NonSerialized]
		protected Item theDeadParrot;

		[NonSerialized]
		protected Actor theWoody;

		[NonSerialized]
		protected Actor theNeighbor;

		[NonSerialized]
		protected Actor theParrotActor;

		[NonSerialized]
		private bool isDead;

		[NonSerialized]
		private bool hasFlownAway;

		[NonSerialized]
		private LevelRoom parrotRoom;

		protected override void OnEnable()
		{
			if (Application.isPlaying)
			{
				Debug.Log("ParakeetActor: Brainscript.OnEnable()");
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
			// Both flags start false on every init.
			hasFlownAway = (isDead = false);
			AssignCachedItems();
			SetState(CheckParrotState, false);
		}

		protected void CheckParrotState(ActorBrain theBrain)
		{
			if (isDead)
			{
				return;
			}
			LevelRoom currentRoom = theBrain.CurrentRoom;
			// Neither the neighbor nor woody is in the parakeet's room.
			if (!(currentRoom == theNeighbor.CurrentRoom) && !(currentRoom == theWoody.CurrentRoom))
			{
				if (hasFlownAway)
				{
					hasFlownAway = false;
					ActionScript actionScript = new ActionScript(theBrain);
					actionScript.AddAction(thePillar, "return", false);
					actionScript.Execute(null, true);
				}
				return;
			}
			if (hasFlownAway)
			{
				return;
			}
			hasFlownAway = true;
			// theGlass comes first, so the clean glass, which kills the parakeet, is used only
			// when theGlass is absent.
			Item item = BrainScriptBase.GetFirstExistingEntity(new GameEntity[]
			{
				theGlass,
				theGlassClean
			}) as Item;
			ActionScript actionScript2 = new ActionScript(theBrain);
			actionScript2.AddAction(item, "use", false);
			if (item == theGlassClean)
			{
				isDead = true;
				actionScript2.AddSwitchObject(theBrain.Entity, theDeadParrot, -1, null);
			}
			actionScript2.Execute(null, true);
		}

		private void AssignCachedItems()
		{
			if (theGlass == null)
			{
				theGlass = logic.GetItemByName("bridge/glass");
			}
			if (theGlassClean == null)
			{
				theGlassClean = logic.GetItemByName("bridge/glass_clean");
			}
			if (theDeadParrot == null)
			{
				theDeadParrot = logic.GetItemByName("topleft/parakeet_dead");
			}
			if (thePillar == null)
			{
				thePillar = logic.GetItemByName("topleft/pillar");
			}
			if (theWoody == null)
			{
				theWoody = logic.GetActorByName("woody");
			}
			if (theNeighbor == null)
			{
				theNeighbor = logic.GetActorByName("neighbor");
			}
		}
	}
}
