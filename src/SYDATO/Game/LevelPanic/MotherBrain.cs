/*
 * Drives the mother as a state machine. She lies awake in the deckchair until a "standup" command
 * sends her to sleep there for sleepTimeSeconds. She then walks to the railing, uses it and lies
 * awake again. A "crash" command makes her run at the neighbour and fight him, then go back to
 * sleep. A "run" command saves her current state and puts her into chasing the player, and she
 * returns to the saved state once the player leaves her room.
 */
using UnityEngine;
using System;
using SYDATO.Core;
using SYDATO.Game.Logic;

namespace SYDATO.Game.LevelPanic {
	public class MotherBrain : BrainScriptBase {
		[NonSerialized] Item theDeckChair;
		[NonSerialized] Item theReling;
		[NonSerialized] Actor theNeighbor;
		[NonSerialized] Actor thePlayer;
		[NonSerialized] State preKillWoodyState;
		
		[Header("Level Parameters")]
		[SerializeField] float sleepTimeSeconds = 50f;
		[NonSerialized] int startSpriteOrderLayer;
		protected override void OnEnable() {
			if ( Application.isPlaying ) {
				Debug.Log( "MotherActor: Brainscript.OnEnable()" );
				if ( _startInIdleState ) {
					Initialize( false, new State( IdleState ) );
				} else {
					Initialize( false, new State( InitState ) );
				}
			}
		}
		///////////////////////// INTERFACE STABLE ////////////////////////////
		public override void HandleCommand( ActorBrain theBrain, Command cmd ) {
			// The flags are read before cmd.Execute runs, and the state changes only after it. A
			// "fight" command accepted by MayHandleCommand only runs Execute and leaves the state
			// unchanged.
			bool catchPlayer = cmd.Name.EqualsIgnoreCase( "run" );
			bool crashHappened = cmd.Name.EqualsIgnoreCase( "crash" );
			bool standup = cmd.Name.EqualsIgnoreCase( "standup" );
			cmd.Execute( theBrain );
			if ( crashHappened )
				SetState( new State( HurtNeighborState ) );
			else if ( standup )
				SetState( new State( SleepInDeckChairState ) );
			else if ( catchPlayer ) {
				// KillWoodyState needs this saved state to go back to when the player leaves the
				// room.
				preKillWoodyState = GetState();
				SetState( new State( KillWoodyState ) );
			}
		}

		public override HandleAbleTag MayHandleCommand( ActorBrain theBrain, Command cmd ) {
			bool fight = cmd.Name.EqualsIgnoreCase( "fight" );
			bool catchPlayer = cmd.Name.EqualsIgnoreCase( "run" );
			bool crashHappened = cmd.Name.EqualsIgnoreCase( "crash" );
			bool standup = cmd.Name.EqualsIgnoreCase( "standup" );
			State curState = GetState();
			// Before InitState has cached the items, every command is held back with Later.
			if ( curState == new State( InitState ) || curState == new State( IdleState ) )
				return HandleAbleTag.Later;
			if ( cmd.MayExecute( theBrain ) ) {
				if ( standup || fight || crashHappened || (catchPlayer && curState != new State( KillWoodyState ))) // these move commands are always possible, but can only be executed if not KillWoodyState
					return HandleAbleTag.Yes;
				else
					return HandleAbleTag.Later;
			} else
				return HandleAbleTag.No;
		}

		///////////////////////// state machine ////////////////////////////
		protected override void InitState( ActorBrain theBrain ) {
			if ( logic == null )
				logic = LogicController.Instance;
			AssignCachedItems();
			startSpriteOrderLayer = theBrain.Entity.SpriteOrderLayer;
			SetState( new State( LieAwakeState ) );
		}

		void LieAwakeState(ActorBrain theBrain) {
			logic.SetActorBubble( theBrain, theDeckChair.Icon );
			// She stays in this state until a command moves her on. The mother is shown and the
			// chair plays "awake" only once she is in the chair.
			if (!EnteringObject( theBrain, theDeckChair)) {
				theBrain.Entity.IsHidden = false;
				theDeckChair.PlayAnimByName( "awake" );
			}
		}

		void SleepInDeckChairState(ActorBrain theBrain) {
			logic.SetActorBubble( theBrain, theDeckChair.Icon );
			theBrain.SetMoveType( MoveType.Walk );
			// The time is converted to logic ticks, so the default of 50 seconds becomes that many
			// seconds of ticks before GoToRelingState follows.
			EnterObjectForWhile( theBrain, theDeckChair, logic.ConvertSecondsToLogicTicks(sleepTimeSeconds), new State( GoToRelingState ), true, true, "sleep" );
			if (theBrain.Entity.ParentEntity == theDeckChair) { // entered
				theBrain.Entity.SpriteOrderLayer = startSpriteOrderLayer; // move back deeper than deckchair
				theDeckChair.PlayAnimByName( "sleep" );
				(theBrain.Entity as Actor).IsHidden = true;
			}
		}

		void GoToRelingState(ActorBrain theBrain) {
			logic.SetActorBubble( theBrain, theReling.Icon );
			// A false result means she has reached the railing.
			if (!MovingToObject( theBrain, theReling ) ) {
				// reached
				ActionScript script = new ActionScript( theBrain );
				script.AddStoppableAction( theReling, "use" );
				script.Execute( new State( LieAwakeState ), true );
			}
		}

		void HurtNeighborState(ActorBrain theBrain) {
			logic.SetActorBubble( theBrain, "m_hurt_n" );
			theBrain.SetMoveType( MoveType.Run );
			if ( theBrain.Entity.SpriteOrderLayer != theNeighbor.SpriteOrderLayer + 1 )
				startSpriteOrderLayer = theBrain.Entity.SpriteOrderLayer;
			theBrain.Entity.SpriteOrderLayer = theNeighbor.SpriteOrderLayer + 1;
			FightActor( theBrain, theNeighbor, new State( SleepInDeckChairState ) );
		}

		void KillWoodyState(ActorBrain theBrain) {
			logic.SetActorBubble( theBrain, "hit_woody" );
			// Leaving the room is the only way out of the chase.
			if (thePlayer.CurrentRoom != theBrain.Entity.CurrentRoom) {
				SetState( preKillWoodyState );
			}
		}

		void AssignCachedItems() {
			if ( theDeckChair == null )
				theDeckChair = logic.GetItemByName( "topright/deckchair" );
			if ( theReling == null )
				theReling = logic.GetItemByName( "bottomright/reling" );
			if ( theNeighbor == null )
				theNeighbor = logic.GetActorByName( "neighbor" );
			if ( thePlayer == null )
				thePlayer = logic.GetPlayer();
		}
	}
}
