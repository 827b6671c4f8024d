/*
 * Drives the dove actor: once initialized, it watches the room the dove started in and queues a
 * flee animation when Woody or the neighbor shows up there, and a return animation when they are
 * gone again. The state machine only starts in play mode. InitState caches the actors and room,
 * then hands over to BaseRunState, which compares each room check with the previous one. Anims
 * collects the animation names used by this level's brains.
 */
using SYDATO.Core;
using SYDATO.Game.LevelBarbecue;
using SYDATO.Game.Logic;
using UnityEngine;

namespace SYDATO.Game.LevelArt
{

	public static class Anims
	{
		public const string Flash = "flash"; // Effect animation (at startup)
		public const string Cry = "cry";
		
		/// <summary>
		/// An array rather than constants so the steps can be taken by index, in the listed order
		/// from 0 to 2.
		/// </summary>
		public static readonly string[] PaintSteps = new string[] { "paint1", "paint2", "paint3" };  // (paint1, paint2, paint3)
		public const string Potter = "potter";
		public const string PotterFast = "potter_fast";
		public const string Sculpt = "sculpt";
		public const string Sigh = "sigh";
		public const string PaintNonsense = "paint_nonsense";
	
		public const string DoveFree = "dove_free";
		public const string TryToFlee = "try_to_flee";
		public const string Return = "return";
	}
	
	public class DoveBrain : BrainScriptBase
	{
		[System.NonSerialized] private Actor theWoody;
		[System.NonSerialized] private Actor theNeighbor;
		[System.NonSerialized] private LevelRoom doveRoom;
		[System.NonSerialized] private Actor theDoveActor;
		/// <summary>
		/// Result of the previous room check; only a change against it queues an animation, so flee
		/// and return play once per transition, not on every run.
		/// </summary>
		[System.NonSerialized] private bool someOneWasInRoom;
		
		protected override void OnEnable() 
		{
			// Outside play mode no brain state is set up at all.
			if (Application.isPlaying)
			{
				if (_startInIdleState)
				{
					Initialize( false, IdleState );
				}
				else
				{
					Initialize( false, InitState );
				}
			}
		}

		//---------------

		protected override void InitState( ActorBrain theBrain )
		{
			if (logic == null) logic = LogicController.Instance;
			if (theDoveActor == null) theDoveActor = logic.GetActorByName("aux");
			if (theWoody == null) theWoody = logic.GetActorByName("woody");
			if (theNeighbor == null) theNeighbor = logic.GetActorByName("neighbor");
			// The room is read once here; if the dove later changes room, the checks keep looking
			// at this one.
			doveRoom = theDoveActor.CurrentRoom;
			// With this reset, a first run with an empty room queues nothing, while a first run
			// with someone present queues the flee animation.
			someOneWasInRoom = false;
			SetState( BaseRunState );
		}

		//---------------
		
		protected void BaseRunState( ActorBrain theBrain )
		{
			// An inactive dove skips the check without touching someOneWasInRoom, so a change that
			// happened meanwhile is handled on the first active run.
			if (!theBrain.Entity.IsActiveInWorld) return;
			
			var anyOneIsHere = IsAnyOtherActorInMyRoom();
			if (someOneWasInRoom != anyOneIsHere)
			{
				if (anyOneIsHere)
				{
					theBrain.AddAndRunJob( ActionJob.Create( theDoveActor, Anims.TryToFlee ) );
				}
				else
				{
					theBrain.AddAndRunJob( ActionJob.Create( theDoveActor, Anims.Return ) );
				}
				someOneWasInRoom = anyOneIsHere;
			}
		}
		
		//---------------		
		
		private bool IsAnyOtherActorInMyRoom()
		{
			foreach(Actor actor in doveRoom.GetActors())
			{
				// Actors without a brain and hidden actors never count as present.
				if (actor.Brain == null || actor.IsHidden) continue;
				if (actor.Brain.IsWoody || actor.Brain.IsNeighbor) return true;
			}
			return false;
		}
		

	}


}
