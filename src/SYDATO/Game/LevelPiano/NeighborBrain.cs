/*
 * Drives the neighbor in the piano level as a looping chain of states: piano, football or bowling
 * ball, window, flower, and back to the piano, with side trips to the toilet and the phone. Each
 * state method is called repeatedly. It sets the thought bubble and keeps walking until the
 * movement helper reports arrival, then queues an ActionScript whose Execute names the next state.
 * Run checks the trigger events first and can jump to the phone, slip, microwave or portrait
 * states before the base class runs the current state. The cached items and the two bowling-ball
 * flags are shared across states and reset in InitState.
 */
using UnityEngine;
using System;
using GameDataEditor;
using SYDATO.Game.Logic;
using PixelCrushers.DialogueSystem;

namespace SYDATO.Game.LevelPiano
{
    public class NeighborBrain : NeighborSYDATO1
    {
        [System.NonSerialized]
        Item thePianoScore;
        [System.NonSerialized]
        Item thePianoScoreSmeared;
        [System.NonSerialized]
        Actor theFootball;
        [System.NonSerialized]
        Actor theBowlingFootball;
        [System.NonSerialized]
        Item theWindow;
        [System.NonSerialized]
        Item theFlower;
        [System.NonSerialized]
        Item theFlowerStinky;
        [System.NonSerialized]
        Item thePhone;
        [System.NonSerialized]
        Item thePhoneRinging;
        /// <summary>
        /// Created in OnEnable and, if still null, again in InitState. Run polls it, and
        /// HandleCommand and MayHandleCommand feed it phone commands.
        /// </summary>
        [System.NonSerialized]
        TriggerEvent phoneRingingEvent;
        /// <summary>
        /// Set once the bowling ball has been kicked. From then on the piano state skips the
        /// football throw and goes straight to the window.
        /// </summary>
        [System.NonSerialized]
        bool bowlingBallHasBeenKicked;
        /// <summary>
        /// True between picking up the bowling ball and throwing it out of the window.
        /// GoToWindowState reads it to choose the throw.
        /// </summary>
        [System.NonSerialized]
        bool isCarryingBowlingBall;


        /// <summary>
        /// True while the neighbor is in a state that a phone ring must not interrupt.
        /// MayHandleCommand then refuses the phone command outright instead of deferring it.
        /// </summary>
        bool ShouldIgnoreNoise
        {
            get
            {
                State theState = GetState();
                return theState == new State( RunToPhoneState ) ||
                    theState == new State( RunToToiletState ) ||
                    theState == new State( RepairToiletState ) ||
                    theState == new State( RepairPortraitState ) ||
                    theState == new State( SlipOnGroundState ) ||
                    theState == new State( RepairMicrowaveState );
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            phoneRingingEvent = new TriggerEvent( "phone" );
        }


        public override bool Run( ActorBrain theBrain )
        {
            // The checks run in this order and none of them returns early. If several events fire
            // in the same tick, the last one checked sets the state. Before that, the microwave
            // and portrait branches save whatever state was current, including one set just above.
            if( phoneRingingEvent.CheckAndReset() )
            {
                SetState( new State( RunToPhoneState ) );
            }
            if( groundSoapEvent.CheckAndReset() )
            {
                 // Passes the subject of the most recent trigger, so the slip can be set up for
                 // the thing that fired the soap event.
                 PrepareSlipOnGroundState( theBrain, logic.TheTriggerHandler.MostRecentTriggeredSubject );
                SetState( new State( SlipOnGroundState ) );
            }
            if( microwaveDirtyEvent.CheckAndReset() )
            {
                // add what was there before
                postRepairMicroWaveState = GetState();

                SetState( new State( GoToDirtyMicrowaveState ) );
            }
            if( portraitSmearedEvent.CheckAndReset() )
            {
                // add what was there before
                postRepairPortraitState = GetState();

                SetState( new State( GoToPortraitSmearedState ) );
            }

            return base.Run( theBrain );
        }

        public override HandleAbleTag MayHandleCommand( ActorBrain theBrain, Command cmd )
        {
            // Both checks are null-guarded because this can be called before InitState has created
            // the events. Only phone and toilet commands get custom answers, and only when the
            // command can execute at all. Everything else goes to the base class.
            bool bPhoneCheck =  phoneRingingEvent != null && phoneRingingEvent.MayHandle( cmd );
            bool bToiletCheck =  toiletStuffedEvent != null && toiletStuffedEvent.MayHandle( cmd );
            if( cmd.MayExecute( theBrain ) )
            {
                if( bPhoneCheck )
                {
                    // Order matters: a busy state rejects the command (No) before room
                    // interruption is even considered. If the brain should not interrupt its jobs
                    // for the destination room, the call is deferred (Later).
                    if( ShouldIgnoreNoise )
                        return HandleAbleTag.No;
                    else if( !theBrain.ShouldInterruptJobs( cmd.GetDestinationRoom() ) )
                        return HandleAbleTag.Later;
                    else
                        return HandleAbleTag.Yes;
                }
                else if( bToiletCheck )
                {
                    // A toilet command arriving while already running to the toilet is deferred
                    // rather than started a second time.
                    if( GetState() != new State( RunToToiletState ) )
                        return HandleAbleTag.Yes;
                    else
                        return HandleAbleTag.Later;
                }
            }

            return base.MayHandleCommand( theBrain, cmd );
        }

        public override void HandleCommand( ActorBrain theBrain, Command cmd )
        {
            base.HandleCommand( theBrain, cmd );

            // Runs after the base handling so the phone event also records the command it owns.
            phoneRingingEvent.Handle( cmd );
        }

        protected override void InitState( ActorBrain theBrain )
        {
            base.InitState( theBrain );

            // Must come before the football is touched below, since it fills theFootball on first
            // use.
            AssignCachedItems();

            if( phoneRingingEvent == null )
                phoneRingingEvent = new TriggerEvent( "phone" );

            bowlingBallHasBeenKicked = false;
            isCarryingBowlingBall = false;

            // Starts hidden from the world. GoToPianoState activates it the first time the piano
            // is played normally.
            theFootball.IsActiveInWorld = false;
            SetState( new State( GoToPianoState ) );
        }

        void GoToPianoState( ActorBrain theBrain )
        {
            logic.SetActorBubble( theBrain, thePianoScore.Icon );

            // The helper chooses between the clean and smeared score. Which one it returns decides
            // the branch below.
            Item theObject = GetFirstExistingEntity( thePianoScore, thePianoScoreSmeared ) as Item;
            // EnteringObject returning true means the neighbor is still on its way. The actions
            // are queued only on arrival.
            if( !EnteringObject( theBrain, theObject ) )
            {
               ActionScript theAction = new ActionScript( theBrain );

                if( theObject == thePianoScoreSmeared )
                {
                    theAction.AddStoppableAction( thePianoScoreSmeared, "play_piano_offkey" );

                    // When the entity has a parent, leaving it is queued after the off-key
                    // playing.
                    GameEntity theParent = theBrain.Entity.ParentEntity;
                    if( theParent != null )
                        theAction.AddLeave( theParent );

                    theAction.AddShout( ShoutCategory.Medium, false, true );
                    theAction.AddMakeTrick( TrickCallbackFlag.None );

                  // Goes to the repair state, which swaps the smeared score back and returns here.
                  theAction.Execute( new State( RepairPianoState ) );
                }
                else if( bowlingBallHasBeenKicked )
                {
                    // After the bowling ball, the football gag is over, so he just plays and heads
                    // to the window.
                    theAction.AddAction( thePianoScore, "play_piano_noangry" );
                  theAction.Execute( new State( GoToWindowState ) );
                }
                else if( !theFootball.IsActiveInWorld || theFootball.IsHidden )
                {
                    theFootball.IsActiveInWorld = true;
                    theFootball.IsHidden = false;
                    // Kept non-interactible while it flies. The last job of the multi-job below
                    // turns interaction back on.
                    theFootball.IsInteractible = false;

                    theAction.AddStoppableAction( thePianoScore, "play_piano_normally" );
                    theAction.AddAction( thePianoScore, "look_angry" );
                    theAction.AddJob( CreateSetActorBubbleCBJob( "noise" ) );
                  // Executed with no next state, so the state change comes from the football's
                  // job-finished callback instead.
                  theAction.Execute();

                    theFootball.PlayAnimByName( "inv" );

                     MultiJob theMultiJob = MultiJob.Create( false );
                  theMultiJob.AddJob( ActionJob.Create( theFootball, "inv", false ) );
                  theMultiJob.AddJob( ActionJob.Create( theFootball, "fly_into_kitchen", false ) );
                  theMultiJob.AddJob( CreateSetInteractibleCBJob( theFootball, true ) );
                  // When the football lands in the kitchen, the neighbor is sent after it. The
                  // exception is a pending phone run, which keeps priority.
                  theMultiJob.OnJobFinished += (ActorBrain aBrain, JobBase aJob) =>
                    {
                        if( GetState() != new State( RunToPhoneState ) )
                            SetState( new State( GoToFootBallState ) );
                    };
                    theFootball.Brain.AddJob( theMultiJob );
                }
            }
        }

        void RepairPianoState( ActorBrain theBrain )
        {
            RunRepairObjectActions( theBrain, thePianoScoreSmeared, thePianoScore, "repair", new State( GoToPianoState ), true, true );
        }

        void GoToFootBallState( ActorBrain theBrain )
        {
            // Arrives at the football's position, then the helper decides between the bowling ball
            // and the football.
            logic.SetActorBubble( theBrain, theFootball.Icon );

            if( !MovingToObject( theBrain, theFootball ) )
            {
               ActionScript theAction = new ActionScript( theBrain );

                Actor theActor = GetFirstExistingEntity( theBowlingFootball, theFootball ) as Actor;
                if( theActor == theFootball )
                {
                    theAction.AddAction( theFootball, "kick" );
                    // Removes the football from the world after the kick, so
                    // IsEntityPresent(theFootball) is false afterwards, for example in
                    // RunToPhoneState.
                    theAction.AddRemoveObject( theFootball );

                  theAction.Execute( new State( GoToWindowState ) );
                }
                else if( theActor == theBowlingFootball )
                {
                    theAction.AddAction( theBowlingFootball, "kick" );
                    theAction.AddShout( ShoutCategory.Standard, false, true );
                    theAction.AddMakeTrick( TrickCallbackFlag.None );

                    // Set as soon as the actions are queued, before the kick animation plays.
                    bowlingBallHasBeenKicked = true;

                  theAction.Execute( new State( RepairBowlingballState ) );
                }
                else
                    Debug.LogError( "NeighborBrain: No Football nor BowlingBall found ...." );
            }
        }

        void RepairBowlingballState( ActorBrain theBrain )
        {
            logic.SetActorBubble( theBrain, theBowlingFootball.Icon );

            // Walks to where the football was, then picks up the bowling ball if it is still
            // there. Otherwise it goes straight on to the window.
            if( !MovingToObject( theBrain, theFootball ) )
            {
                if( IsEntityPresent( theBowlingFootball ) )
                {
                   ActionScript theAction = new ActionScript( theBrain );

                    theAction.AddAction( theBrain.Entity, "take_low" );
                    theAction.AddRemoveObject( theBowlingFootball );

                    // The flag is set immediately, while the move-type change is queued behind the
                    // pick-up animation.
                    isCarryingBowlingBall = true;
                    theAction.AddJob( CreateSetMoveTypeCBJob( MoveType.CarryBowlingBall ) );

                  theAction.Execute( new State( GoToWindowState ) );
                }
                else
                    SetState( new State( GoToWindowState ) );
            }
        }

        void GoToWindowState( ActorBrain theBrain )
        {
            logic.SetActorBubble( theBrain, theWindow.Icon );
            if( !MovingToObject( theBrain, theWindow ) )
            {
               ActionScript theAction = new ActionScript( theBrain );

                if( isCarryingBowlingBall )
                {
                    // The move type is restored before the throw, and the flag is cleared so a
                    // later window visit only shouts.
                    theAction.AddJob( CreateSetMoveTypeCBJob( MoveType.Walk ) );
                    theAction.AddAction( theWindow, "throw_bowling" );
                    isCarryingBowlingBall = false;
                }
                theAction.AddSetBubble( "shout" );
                theAction.AddAction( theWindow, "shout" );

              theAction.Execute( new State( GoToFlowerState ) );
            }
        }

        void GoToFlowerState( ActorBrain theBrain )
        {
            logic.SetActorBubble( theBrain, theFlower.Icon );

            if( !MovingToObject( theBrain, theFlower ) )
            {
               ActionScript theAction = new ActionScript( theBrain );

                Item theObject = GetFirstExistingEntity( theFlowerStinky, theFlower ) as Item;
                if( theObject == theFlowerStinky  )
                {
                    // Remembers whether the trick camera was switched on. RunToToiletState passes
                    // the same value to AddTrickEnd and then clears it.
                    didEnableTrickCam = logic.TheGameOptions.AutoTrickCam;
                    theAction.AddTrickBegin( didEnableTrickCam, TrickCallbackFlag.NoGrumbleAnim );
                    theAction.AddAction( theFlowerStinky, "sniff" );
                  theAction.Execute( new State( RunToToiletState ) );
                }
                else
                {
                    // The clean flower is a stoppable sniff and loops back to the piano. Only the
                    // stinky flower sends him to the toilet.
                    theAction.AddStoppableAction( theFlower, "sniff" );
                  theAction.Execute( new State( GoToPianoState ) );
                }
            }
        }

        void RepairFlowerState( ActorBrain theBrain )
        {
            logic.SetActorBubble( theBrain, theFlowerStinky.Icon );
            // Resets the move type in case he arrives here straight from the toilet run.
            theBrain.SetMoveType( MoveType.Walk );

            Item theObject = GetFirstExistingEntity( theFlower, theFlowerStinky ) as Item;
            if( !MovingToObject( theBrain, theObject ) )
            {
                // If the flower has already been switched back, there is nothing to repair, so he
                // just goes on to sniff it.
                if( theObject == theFlowerStinky )
                {
                   ActionScript theAction = new ActionScript( theBrain );

                    theAction.AddAction( theFlowerStinky, "repair" );
                    theAction.AddSwitchObject( theFlowerStinky, theFlower );

                   theAction.Execute( new State( GoToPianoState ) );
                }
                else
                    SetState( new State( GoToFlowerState ) );
            }
        }

        void RunToToiletState( ActorBrain theBrain )
        {
            logic.SetActorBubble( theBrain, theToilet.Icon );
            // Runs while moving. On arrival the move type is set back to walk before any action is
            // queued.
            theBrain.SetMoveType( MoveType.RunToToilet );

            Item theObject = GetFirstExistingEntity( theToilet, theToiletStuffed ) as Item;
            if( !MovingToObject( theBrain, theToilet ) )
            {
                theBrain.SetMoveType( MoveType.Walk );

               ActionScript theAction = new ActionScript( theBrain );

                theAction.AddAction( theBrain.Entity, "puke" );
                // A stuffed toilet adds the anger, shout, clean and switch-back sequence. A clean
                // toilet just gets the puke animation.
                if( theObject == theToiletStuffed )
                {
                    logic.SetActorBubble( theBrain, theToiletStuffed.Icon );
    
                    // only stuffed toilets taken _care_ of have the shout
                    if( theToiletStuffed.HasAction( "anger" ) )
                        theAction.AddAction( theToiletStuffed, "anger" );

                    theAction.AddShout( ShoutCategory.Medium, false, true );
                    theAction.AddAction( theToiletStuffed, "clean" );
                    theAction.AddSwitchObject( theToiletStuffed, theToilet );
                    theObject = theToilet;
                }

                // Ends the trick started at the stinky flower, using the camera flag saved there,
                // and clears the flag for the next cycle.
                theAction.AddTrickEnd( didEnableTrickCam );
                didEnableTrickCam = false;

               theAction.Execute( new State( RepairFlowerState ), false );
            }
        }


        protected override void GoToStuffedToiletState( ActorBrain theBrain )
        {
            // Keeps the toilet repair from returning into a slip. If the saved follow-up was the
            // slip state, he resumes the toilet run instead.
            if( postRepairToiletState == new State( SlipOnGroundState ) )
                postRepairToiletState = new State( RunToToiletState );

            base.GoToStuffedToiletState( theBrain );
        }

        void RunToPhoneState( ActorBrain theBrain )
        {
            logic.SetActorBubble( theBrain, thePhoneRinging.Icon );

            logic.PlayMusic( MusicType.Fast );
            // Fast music and running last only until arrival, where both are set back to normal.
            theBrain.SetMoveType( MoveType.Run );

            if( !MovingToObject( theBrain, thePhone ) )
            {
                Item	theObject = GetFirstExistingEntity( thePhone, thePhoneRinging ) as Item;

                logic.ClearActorBubble( theBrain );

                logic.PlayMusic( MusicType.Normal );
                theBrain.SetMoveType( MoveType.Walk );

               ActionScript theAction = new ActionScript( theBrain );

                if( IsEntityPresent( thePhoneRinging ) )
                {
                    // Runs at once instead of being queued, so the phone stops showing as ringing
                    // before the answer animation plays.
                    theBrain.AddAndRunJob( CreateSwitchObjectCBJob( thePhoneRinging, thePhone, thePhone.SpriteOrderLayer ) );

                    theAction.AddAction( thePhoneRinging, "phone" );
                    theAction.AddShout( ShoutCategory.Standard, false, true );
                    theAction.AddMakeTrick( TrickCallbackFlag.None );
                }
                else
                {
                    theAction.AddJob( CreateSetActorBubbleCBJob( "noise" ) );
                    theAction.AddAction( theBrain.Entity, "surprise" );
                }

                // Resumes the football part of the loop only if the football or the bowling ball
                // is still in the world. Otherwise he skips ahead to the flower.
                if( IsEntityPresent( theFootball ) || IsEntityPresent( theBowlingFootball ) )
                    theAction.Execute( new State( GoToFootBallState ) );
                else
                    theAction.Execute( new State( GoToFlowerState ) );
            }
        }


        /// <summary>
        /// Each lookup is done only while its field is null, so repeated InitState calls keep the
        /// items already found.
        /// </summary>
        void AssignCachedItems()
        {
            if( theFootball == null )
                theFootball = logic.GetActorByName( "kit/football" );
    
            if( theBowlingFootball == null )
                theBowlingFootball = logic.GetActorByName( "kit/bowlingball" );

            if( thePianoScore == null )
                thePianoScore = logic.GetItemByName( "lir/score" );

            if( thePianoScoreSmeared == null )
                thePianoScoreSmeared = logic.GetItemByName( "lir/scoresmeared" );

            if( theFlower == null )
                theFlower = logic.GetItemByName( "anc/flower" );

            if( theFlowerStinky == null )
                theFlowerStinky = logic.GetItemByName( "anc/stinkflower" );
    
            if( theWindow == null )
                theWindow = logic.GetItemByName( "kit/window" );

            if( thePhone == null )
                thePhone = logic.GetItemByName( "anc/phone" );

            if( thePhoneRinging == null )
                thePhoneRinging = logic.GetItemByName( "anc/phoneringing" );
        }
    }
}
