/*
 * Drives the ship's captain as a small state machine. Init caches the bridge items and starts a
 * loop: sleep at the wheel, drink the grog, sleep again. A "shout" command breaks into this loop,
 * and after the shout the captain goes on to the drinking step. When the drink found is the
 * tampered grog, the captain crashes the ship and goes idle for good. Every state first checks
 * that the captain-at-the-wheel item still exists and otherwise drops to the idle state.
 */
using UnityEngine;
using System;
using SYDATO.Core;
using SYDATO.Game.Logic;

namespace SYDATO.Game.LevelPanic {
	public class CaptainBrain : BrainScriptBase {
		[NonSerialized] Item theSteering;
		[NonSerialized] Item theSteeringCaptain;
		[NonSerialized] Item theGrog;
		[NonSerialized] Item theGrogManip;
		[NonSerialized] Item theGrogGuarded;
		protected override void OnEnable() {
			if ( Application.isPlaying ) {
				Debug.Log( "CaptainBrainActor: Brainscript.OnEnable()" );
				if ( _startInIdleState ) {
					Initialize( false, new State( IdleState ) );
				} else {
					Initialize( false, new State( InitState ) );
				}
			}
		}
		///////////////////////// INTERFACE STABLE ////////////////////////////
		public override void HandleCommand( ActorBrain theBrain, Command cmd ) {
			// Needs no check of the command, because MayHandleCommand admits only "shout".
			SetState( new State( ShoutState ) );
		}

		public override HandleAbleTag MayHandleCommand( ActorBrain theBrain, Command cmd ) {
			if ( cmd.Name.EqualsIgnoreCase( "shout" ) )
				return HandleAbleTag.Yes;
			return HandleAbleTag.No;
		}

		///////////////////////// state machine ////////////////////////////
		protected override void InitState( ActorBrain theBrain ) {
			if ( logic == null )
				logic = LogicController.Instance;
			// Must run before any state below, since they all use the cached items.
			AssignCachedItems();
			SetState( new State( SleepState ) );
		}

		void SleepState( ActorBrain theBrain ) {
			if ( IsEntityPresent( theSteeringCaptain ) ) {
				ActionScript script = new ActionScript( theBrain );
				script.AddStoppableAction( theSteeringCaptain, "sleep" );
				// DrinkGrogState is handed over as the state that follows the stoppable sleep.
				script.Execute( new State( DrinkGrogState ), true );
			} else
				SetState( new State( DoNothingState ) );
		}

		void DrinkGrogState( ActorBrain theBrain ) {
			if ( IsEntityPresent( theSteeringCaptain ) ) {
				// The search order decides which grog is used: the plain grog wins, then the
				// tampered one, then the guarded one.
				Item grog = GetFirstExistingEntity( new GameEntity[] { theGrog, theGrogManip, theGrogGuarded } ) as Item;
				if ( !grog.IsLocked ) {
					// This branch runs on every round, not only the first one, because the switch
					// in the drinking script puts the plain grog back each time.
					if ( grog == theGrog ) { // first execution of this state
						logic.AddEntityToWorld( theGrogGuarded, null );
						logic.RemoveEntityFromWorld( theGrog );
						grog = theGrogGuarded;
					}
					// get grog, GrogManip or GrogGuarded, whatever is there at the moment
					ActionScript script = new ActionScript( theBrain );
					// Any grog other than the guarded one at this point can only be the tampered
					// grog.
					if ( grog == theGrogGuarded ) {
						script.AddPlayAnim( theGrogGuarded, "ms" );
						script.AddPlayAnim( theGrogGuarded, "drink" );
						script.AddAction( theSteeringCaptain, "use" );
						script.AddSwitchObject( theGrogGuarded, theGrog, theGrog.SpriteOrderLayer, "ms" );
						script.Execute( new State( SleepState ), true );
					} else {
						script.AddPlayAnim( grog, "ms" );
						script.AddPlayAnim( grog, "disappear" );
						script.AddAction( theSteeringCaptain, "crash" );
						// With layer -1, the captain-at-the-wheel item is replaced by the empty
						// wheel.
						script.AddSwitchObject( theSteeringCaptain, theSteering, -1 ); // use a non-existing objects representation
						script.AddRemoveObject( grog );
						// DoNothingState follows, so the crash ends the captain's loop for good.
						script.Execute( new State( DoNothingState ), true );
					}
				} // else just wait
			} else 
				SetState( new State( DoNothingState ) );
		}

		void ShoutState( ActorBrain theBrain ) {
			if ( IsEntityPresent( theSteeringCaptain ) ) {
				ActionScript script = new ActionScript( theBrain );
				script.AddAction( theSteeringCaptain, "shout" );
				script.Execute( new State( DrinkGrogState ), true );
			} else
				SetState( new State( DoNothingState ) );
		}

		void DoNothingState( ActorBrain theBrain ) {
			// just do nothing
		}

		/// <summary>
		/// Each lookup runs only while its field is null, so calling this again does not search
		/// again.
		/// </summary>
		void AssignCachedItems() {
			if ( theGrog == null )
				theGrog = logic.GetItemByName( "bridge/grog" );
			if ( theGrogManip == null )
				theGrogManip = logic.GetItemByName( "bridge/grog_manip" );
			if ( theGrogGuarded == null )
				theGrogGuarded = logic.GetItemByName( "bridge/grog_guarded" );
			if ( theSteering == null )
				theSteering = logic.GetItemByName( "bridge/steering" );
			if ( theSteeringCaptain == null )
				theSteeringCaptain = logic.GetItemByName( "bridge/steering_captain" );
		}
	}
}
