/*
 * Drives the neighbor in the pie level through a fixed loop: fetch the pie, bake it in the
 * microwave, top it with cream and eat it, take aftershave and grease to the basin, use them, put
 * them back, and start over. Each state keeps moving until the movement helper reports arrival,
 * then queues an ActionScript that names the next state. The flags set while picking items up
 * (which aftershave and grease variants were taken) decide the animations and whether a trick
 * fires at the basin. Run first checks the soap, portrait, microwave and toilet events and can
 * divert to the matching state, saving the current state as the one to return to.
 */
using UnityEngine;
using SYDATO.Game.Logic;
using PixelCrushers.DialogueSystem;


namespace SYDATO.Game.LevelPie
{
    public class NeighborBrain : NeighborSYDATO1
    {
        [System.NonSerialized]
        Item theApplePie;
        [System.NonSerialized]
        Item theWhippedCream;
        [System.NonSerialized]
        Item theFoamCream;
        [System.NonSerialized]
        Item theAfterShave;
        [System.NonSerialized]
        Item theAfterShaveGlue;
        [System.NonSerialized]
        Item theGrease;
        [System.NonSerialized]
        Item theOtherGrease;
        [System.NonSerialized]
        Item theBasin;
        [System.NonSerialized]
        bool isBadAftershave;
        [System.NonSerialized]
        bool isBadHairGrease;
        [System.NonSerialized]
        bool isCarryingPie;


        public override bool Run( ActorBrain theBrain )
        {
            // No early return here. If several events fire in one tick, the last check wins, and
            // the states it saves may already be ones set just above.
            if( groundSoapEvent.CheckAndReset() )
            {
                 PrepareSlipOnGroundState( theBrain, logic.TheTriggerHandler.MostRecentTriggeredSubject );
                SetState( new State( SlipOnGroundState ) );
            }
            if( portraitSmearedEvent.CheckAndReset() )
            {
                postRepairPortraitState = GetState();
                SetState( new State( GoToPortraitSmearedState ) );
            }
            if( microwaveDirtyEvent.CheckAndReset() )
            {
                // add what was there before
                postRepairMicroWaveState = GetState();

                SetState( new State( GoToDirtyMicrowaveState ) );
            }
            if( toiletStuffedEvent.CheckAndReset() )
            {
                // add what was there before
                postRepairToiletState = GetState();

                SetState( new State( GoToStuffedToiletState ) );
            }

            return base.Run( theBrain );
        }


        protected override void InitState( ActorBrain theBrain )
        {
            base.InitState( theBrain );

            AssignCachedItems();

            // Clears the carried-item and bad-variant flags so a restart does not carry over a
            // half-finished round.
            isBadAftershave = isBadHairGrease = isCarryingPie = false;

            SetState( new State( GoToPieState ) );
        }

        void GoToPieState( ActorBrain theBrain )
        {
            logic.SetActorBubble( theBrain, theApplePie.Icon );

            // The walk to the pie can be stopped. Once he has arrived, taking the pie cannot be.
            IsStoppable = true;
            if( !MovingToObject( theBrain, theApplePie ) )
            {
                IsStoppable = false;
               ActionScript theAction = new ActionScript( theBrain );
                theAction.AddAction( theApplePie, "take" );

                isCarryingPie = true;
                // Set immediately, while the take animation is only queued.
                theBrain.SetMoveType( MoveType.CarryPie );

               theAction.Execute( new State( GoToMicrowaveState ) );
            }
        }

        void GoToMicrowaveState( ActorBrain theBrain )
        {
            logic.SetActorBubble( theBrain, theMicrowave.Icon );
            Item theObject = GetFirstExistingEntity( theMicrowave, theMicrowaveDirty ) as Item;

            if( !MovingToObject( theBrain, theObject ) )
            {
                // A dirty microwave is handled by the microwave repair state instead of cooking.
                // Run saves the return state only for the event path, not for this direct switch.
                if( IsEntityPresent( theMicrowaveDirty ) )
                {
                    SetState( new State( GoToDirtyMicrowaveState ) );
                    return;
                }
                logic.SetActorBubble( theBrain, theApplePie.Icon );

               ActionScript theAction = new ActionScript( theBrain );
                theAction.AddAction( theMicrowave, "put_apple_pie" );
                // Only the cooking step is stoppable. Putting the pie in and taking it out always
                // complete.
                theAction.AddStoppableAction(theMicrowave, "cook");
                theAction.AddAction( theMicrowave, "take_apple_pie" );
              theAction.Execute( new State( GoToCreamState ) );
            }
        }


        void GoToCreamState( ActorBrain theBrain )
        {
            logic.SetActorBubble( theBrain, theWhippedCream.Icon );

            if( !MovingToObject( theBrain, theWhippedCream ) )
            {
                Item theObject = GetFirstExistingEntity( theWhippedCream, theFoamCream ) as Item;

                // The pie is set down here, so the carrying move type ends before the cream is
                // applied.
                isCarryingPie = false;
                theBrain.SetMoveType( MoveType.Walk );

                ActionScript theAction = new ActionScript( theBrain );

                theAction.AddAction( theObject, "put_cream" );

                if( theObject == theFoamCream )
                {
                    theAction.AddAction( theBrain.Entity, "eat_foam" );
                    // Swaps the foam back to whipped cream after the trick, so the next round
                    // starts with the normal item.
                    theAction.AddSwitchObject( theFoamCream, theWhippedCream );
                    theAction.AddShout( ShoutCategory.Standard, false, true );
                    theAction.AddMakeTrick( TrickCallbackFlag.None );
                }
                else
                    theAction.AddAction( theBrain.Entity, "eat" );

                theAction.Execute( new State( GoToAfershaveState ) );
            }
        }

        void GoToAfershaveState( ActorBrain theBrain )
        {
            logic.SetActorBubble( theBrain, theBasin.Icon );

            Item theObject = GetFirstExistingEntity( theAfterShave, theAfterShaveGlue ) as Item;
            if( !MovingToObject( theBrain, theObject ) )
            {
                // The variant flags are read later by GoToBasinState to pick animations and decide
                // the trick.
                isBadAftershave = theObject == theAfterShaveGlue;

               ActionScript theAction = new ActionScript( theBrain );

                // The taken items are removed from the world. PutAftershaveBackState adds the
                // normal versions back afterwards.
                theAction.AddRemoveObject( theObject );
                theAction.AddAction( theObject, "take" );
                Item theHairObject = Get2StateEntity( theGrease, theOtherGrease ) as Item;
                isBadHairGrease = theHairObject == theOtherGrease;
                theAction.AddRemoveObject( theHairObject );
                theAction.AddAction( theHairObject, "take" );

               theAction.Execute( new State( GoToBasinState ) );
            }
        }


        void GoToBasinState( ActorBrain theBrain )
        {
            logic.SetActorBubble( theBrain, theBasin.Icon );

            if( !MovingToObject( theBrain, theBasin ) )
            {
               ActionScript theAction = new ActionScript( theBrain );

                // Example: glue aftershave with normal grease plays shave_glue then grease_hair,
                // and the trick fires because one flag is true.
                theAction.AddAction( theBasin, isBadAftershave ? "shave_glue" : "shave" );
                theAction.AddAction( theBasin, isBadHairGrease ? "grow_hair" : "grease_hair" );

                if( isBadHairGrease || isBadAftershave )
                {
                    theAction.AddShout( ShoutCategory.Standard, false, true );
                    theAction.AddMakeTrick( TrickCallbackFlag.None );
                }

                // Cleared once the actions are queued, so the next round starts with no bad
                // variant recorded.
                isBadAftershave = isBadHairGrease = false;

               theAction.Execute( new State( PutAftershaveBackState ) );
            }
        }

        void PutAftershaveBackState( ActorBrain theBrain )
        {
            logic.SetActorBubble( theBrain, theBasin.Icon );

            if( !MovingToObject( theBrain, theAfterShave ) )
            {
               ActionScript theAction = new ActionScript( theBrain );

                theAction.AddAction( theAfterShave, "give" );
                // Always adds the normal aftershave and grease back into the current room,
                // whichever variants were taken.
                theAction.AddAddObject( theAfterShave, theBrain.CurrentRoom, theAfterShave.SpriteOrderLayer );
              
                theAction.AddAction( theGrease, "give" );
                theAction.AddAddObject( theGrease, theBrain.CurrentRoom, theGrease.SpriteOrderLayer );

               theAction.Execute( new State(GoToPieState) );
            }
        }


        void AssignCachedItems()
        {
            if( theApplePie == null )
               theApplePie = logic.GetItemByName( "kit/applepie" );
    
            if( theWhippedCream == null )
               theWhippedCream = logic.GetItemByName( "kit/whippedcream" );

            if( theFoamCream == null )
               theFoamCream = logic.GetItemByName( "kit/foamcream" );

            if( theAfterShave == null )
               theAfterShave = logic.GetItemByName( "toi/aftershave" );

            if( theAfterShaveGlue == null )
               theAfterShaveGlue = logic.GetItemByName( "toi/aftershave_glue" );

            if( theGrease == null )
               theGrease = logic.GetItemByName( "toi/grease" );

            if( theOtherGrease == null )
               theOtherGrease = logic.GetItemByName( "toi/grease_exchanged" );

            if( theBasin == null )
               theBasin = logic.GetItemByName( "toi/basin" );
        }
    }
}
