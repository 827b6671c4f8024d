/*
 * Drives the neighbor actor in this level as a state machine whose states are the handler methods
 * below, installed with SetState or handed to ActionScript.Execute as the state to enter once a
 * script is done. Its idle loop walks to the beach deck chair, sleeps there for sunTimeSeconds and
 * then lies awake. An "order" command starts a round that picks up Fifi at the pool, carries her
 * to the turban shop and to the elephant in the bar, waits for her to come back and returns her
 * before heading back to the deck chair. A "call" command saves the current state, sends the
 * neighbor running to the mother and later resumes that state. At each stop the handlers check
 * which variant of an item is in the world (plain, hedgehog, octopus, oil, damaged pole) to choose
 * the trick sequence, and all item and actor references are looked up once in InitState.
 */
namespace SYDATO.Game.LevelEnlightenment {
	using SYDATO.Core;
	using System;
	using System.IO;
	using I2.Loc;
	using DG.Tweening;
	using SYDATO.Game.Logic;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.Rendering;
	using UnityEngine.UI;

    using Random = UnityEngine.Random;

    public class NeighborBrain : NeighborSYDATO2 {
		
		[Header("Level Parameters")]
		[SerializeField] private float sunTimeSeconds = 10.0f;
        
        /// <summary>
        /// Sprite order given to the Fifi actor each time she is put down in the turban shop and
        /// bar rooms.
        /// </summary>
        [NonSerialized] private const int FifiSpriteOrder = 3;

        [NonSerialized] private Item theMotherDeckChair;
        [NonSerialized] private Item theNeighborChair;
        [NonSerialized] private Item theNeighborChairGuarded;
        [NonSerialized] private Item theNeighborChairHedgehog;
        [NonSerialized] private Item theDivingboard;
        [NonSerialized] private Item theDivingboardOil;
        [NonSerialized] private Item theToolBelt;
        [NonSerialized] private Item theToolBeltGround;
        [NonSerialized] private Item theFifiSleep;
        [NonSerialized] private Item theFifiWithBone;
        [NonSerialized] private Item theFullPoolLadder;
        [NonSerialized] private Item theEmptyPoolLadder;
        [NonSerialized] private Item thePoolWater;
        [NonSerialized] private Item thePoolNoWater;
        [NonSerialized] private Item theBone;
        [NonSerialized] private Item theElephant;
        [NonSerialized] private Item theBarBat;
        [NonSerialized] private Item theHelp;
        [NonSerialized] private Item theTurbanShop;
        [NonSerialized] private Item theTurbanShopOctopus;
        [NonSerialized] private Item theTurbanShopHedgehog;
        [NonSerialized] private Item thePoolValve;
        [NonSerialized] private Item thePoolValveHelp;
        [NonSerialized] private Item thePoleDamaged;
        [NonSerialized] private Item theDogbasket;
        [NonSerialized] private Item theOlgaMat;
        [NonSerialized] private Item theOlgaMatGuarded;
        [NonSerialized] private Item theShower;
        [NonSerialized] private Item theShowerGuarded;
        [NonSerialized] private Item theBra;
        [NonSerialized] private Item theBraGuarded;
        [NonSerialized] private Item theOctopus;
        [NonSerialized] private Actor theFifiActor;
        [NonSerialized] private Actor theMotherActor;
        [NonSerialized] private FifiBrain theFifiBrain;

        /// <summary>
        /// Set when a "call" command arrives and handed to ActionScript.Execute by
        /// WaitForMotherOrderState, so the neighbor goes back to what it was doing before the call.
        /// </summary>
        [NonSerialized] private BrainScriptBase.State preMotherCallState;

        /// <summary>
        /// Runs the command first, then switches state for the three named commands; any other
        /// command name leaves the current state unchanged.
        /// </summary>
        public override void HandleCommand(ActorBrain theBrain, Command cmd) {
			cmd.Execute(theBrain);
			
			if(cmd.Name.EqualsIgnoreCase("call")) {
				preMotherCallState = GetState();
				SetState(new BrainScriptBase.State(RunToMotherState), false);
			}else if(cmd.Name.EqualsIgnoreCase("order")) {
				SetState(new BrainScriptBase.State(GoToFifiState), false);
			}else if(cmd.Name.EqualsIgnoreCase("mother_fight")) {
				SetState(new BrainScriptBase.State(FinishMotherFightState), false);
			}
		}

		/// <summary>
		/// The base init runs first, then the item cache is filled; AssignCachedItems must come
		/// before the Fifi lookup, because theFifiActor is null until it runs.
		/// </summary>
		protected override void InitState(ActorBrain theBrain) {
            base.InitState(theBrain);

            AssignCachedItems();
            didEnableTrickCam = false;
            // The as cast gives null if Fifi's brain script is not a FifiBrain, and
            // WaitForFifiState would then fail when it reads IsRunningToNeighbor.
            theFifiBrain = theFifiActor.Brain.GetBrainScript() as FifiBrain;
			
			SetState(new BrainScriptBase.State(GoToDeckChairState), false);
		}
		
		/// <summary>
		/// The body runs only once MovingToObject returns false for the plain deck chair. If the
		/// plain chair is in the world, it is swapped for the guarded one and the neighbor goes to
		/// sleep. Otherwise a trick plays out and the hedgehog chair is repaired back into the
		/// plain chair.
		/// </summary>
		private void GoToDeckChairState(ActorBrain theBrain) {
			logic.SetActorBubble(theBrain, theNeighborChair.Icon);
			if(!BrainScriptBase.MovingToObject(theBrain, theNeighborChair)) {
				ActionScript script = new ActionScript(theBrain);

                // Finds the first of the two chair variants present in the world; a match against
                // theNeighborChair selects the normal sleep path.
                Item theDeckChairInWorld = BrainScriptBase.GetFirstExistingEntity(theNeighborChair, theNeighborChairHedgehog) as Item;
				if(theDeckChairInWorld == theNeighborChair) {
					script.AddSwitchObject(theNeighborChair, theNeighborChairGuarded);
					script.Execute(new BrainScriptBase.State(SleepInDeckChairState));
				} else {
					script.AddEnter(theNeighborChairHedgehog);
					// With the damaged pole present the neighbor is electrified and gives a full
					// shout; without it he only leaves with a light shout. Either way the trick is
					// scored.
					if(BrainScriptBase.IsEntityPresent(thePoleDamaged)) {
						script.AddAction(theNeighborChairHedgehog, "electrify");
						script.AddLeave(theNeighborChairHedgehog);
						script.AddShout();
					} else {
						script.AddLeave(theNeighborChairHedgehog);
						script.AddShout(ShoutCategory.Light);
					}
					script.AddMakeTrick();
					if(theDeckChairInWorld == theNeighborChairHedgehog) {
                        script.AddJob(GotoObjectJob.Create(theDeckChairInWorld));
                    }
					script.AddAction(theDeckChairInWorld, "repair");
					// This branch names no follow-up state, unlike the sleep branch above, and the
					// plain chair restored here is what the first branch looks for.
					script.AddSwitchObject(theDeckChairInWorld, theNeighborChair);
					script.Execute();
				}
			}
		}

		private void SleepInDeckChairState(ActorBrain theBrain) {
			logic.ClearActorBubble(theBrain);
			// The neighbor enters the guarded chair for the converted sun time. When that time
			// runs out, LieAwakeInDeckChairState takes over.
			EnterObjectForWhile(theBrain, theNeighborChairGuarded, logic.ConvertSecondsToLogicTicks(sunTimeSeconds), new BrainScriptBase.State(LieAwakeInDeckChairState), true, true, "sleep");
		}

		/// <summary>
		/// Keeps the neighbor in the guarded chair. If he is outside it he goes back in, or he
		/// starts over at GoToDeckChairState when the guarded chair has left the world. If he is
		/// inside but still hidden, he plays "wakeup" and is made visible again.
		/// </summary>
		private void LieAwakeInDeckChairState(ActorBrain theBrain) {
			if(theBrain.Entity.ParentEntity != theNeighborChairGuarded) {
				if(!BrainScriptBase.IsEntityPresent(theNeighborChairGuarded)) {
					SetState(new BrainScriptBase.State(GoToDeckChairState), false);
				}
				else if(!BrainScriptBase.MovingToObject(theBrain, theNeighborChairGuarded)) {
					theBrain.AddJob(EnterJob.Create(theNeighborChairGuarded));
				}
			} else if(theBrain.Entity.IsHidden) {
				ActionScript script = new ActionScript(theBrain);
				script.AddAction(theNeighborChairGuarded, "wakeup");
				script.AddJob(CreateSetEntityHiddenCBJob(theBrain.Entity, false));
				script.Execute();
			}
		}
		
		/// <summary>
		/// Does one step per call: first leave whatever entity the neighbor is in, then swap the
		/// guarded chair he left back to the plain one, and only then run to the mother's deck
		/// chair. On arrival it moves to WaitForMotherOrderState.
		/// </summary>
		private void RunToMotherState(ActorBrain theBrain) {
			logic.SetActorBubble(theBrain, logic.GetActorByName("mother").Icon);
			
			if(theBrain.Entity.ParentEntity != null) {
				theBrain.AddJob(LeaveJob.Create(theBrain.Entity.ParentEntity, "leave"));
				
			} else {
				if(BrainScriptBase.IsEntityPresent(theNeighborChairGuarded)) {
					logic.RemoveEntityFromWorld(theNeighborChairGuarded);
					logic.AddEntityToWorld(theNeighborChair);
					
				} else {
					theBrain.SetMoveType(MoveType.Run);
					if(!BrainScriptBase.MovingToObject(theBrain, theMotherDeckChair)) {
						SetState(new BrainScriptBase.State(WaitForMotherOrderState), false);
					}
				}
			}
		}
		
		private void WaitForMotherOrderState(ActorBrain theBrain) {
			// Resets the Run move type set in RunToMotherState.
			theBrain.SetMoveType(MoveType.Walk);
			
			// Gives up waiting and resumes preMotherCallState when the mother is in another room,
			// playing "search", or when she is hidden inside another entity, playing "wait".
			// Otherwise he stands by with the "ms0" animation until a command moves him on.
			if (theMotherActor.CurrentRoom != theBrain.CurrentRoom) {
				ActionScript script = new ActionScript(theBrain);
				script.AddAction(theBrain.Entity, "search");
				script.Execute(preMotherCallState);

			} else if (theMotherActor.IsHidden && theMotherActor.ParentEntity != null) {
				ActionScript script = new ActionScript(theBrain);
				script.AddPlayAnim(theBrain.Entity, "wait", true);
				script.Execute(preMotherCallState);

			} else {
				theBrain.Entity.PlayAnimByName("ms0");
			}
		}

		/// <summary>
		/// Walks to the sleeping Fifi and tickles whichever Fifi variant is present. A plain Fifi
		/// is picked up at once. A Fifi with the bone makes the neighbor fall from the diving
		/// board, and the oiled board then decides between the full and the empty pool.
		/// </summary>
		private void GoToFifiState(ActorBrain theBrain) {
			logic.SetActorBubble(theBrain, theFifiSleep.Icon);
			theBrain.SetMoveType(MoveType.Walk);
			
			if(!BrainScriptBase.MovingToObject(theBrain, theFifiSleep)) {
				Item theFifi = BrainScriptBase.GetFirstExistingEntity(theFifiSleep, theFifiWithBone) as Item;
				ActionScript script = new ActionScript(theBrain);
				script.AddAction(theFifi, "tickle");
				
				if(theFifi == theFifiWithBone) {
					if(BrainScriptBase.GetFirstExistingEntity(theDivingboard, theDivingboardOil) as Item == theDivingboardOil) {
						// Worked case: with the full-pool ladder present the fall plays
						// "fall_water" with a Medium shout and goes on to TakeFifiState. With the
						// empty one it plays "fall_empty" with an Angry shout and goes to
						// TakeBoneState first.
						Item theFifiLadder = BrainScriptBase.GetFirstExistingEntity(theFullPoolLadder, theEmptyPoolLadder) as Item;
						// The ladder stays locked while the neighbor climbs out and is unlocked by
						// the job queued after AddLeave.
						theFifiLadder.IsLocked = true;
						
						script.AddAction(theDivingboardOil, theFifiLadder == theFullPoolLadder ? "fall_water" : "fall_empty");
						script.AddEnter(theFifiLadder);
						script.AddLeave(theFifiLadder);
						script.AddJob(CreateSetEntityLockedCBJob(theFifiLadder, false));
						script.AddShout(theFifiLadder == theFullPoolLadder ? ShoutCategory.Medium : ShoutCategory.Angry);
						script.AddMakeTrick(TrickCallbackFlag.FocusRoom | TrickCallbackFlag.DontPauseMother);
                        if(theFifiLadder == theFullPoolLadder) {
							script.Execute(new BrainScriptBase.State(TakeFifiState));
						} else {
							script.Execute(new BrainScriptBase.State(TakeBoneState));
						}
					} else {
						script.AddAction(theDivingboard, "fall");
						script.AddMakeTrick();
						script.Execute(new BrainScriptBase.State(TakeFifiState));
					}
				} else {
					script.Execute(new BrainScriptBase.State(TakeFifiState));
				}
			}
		} 

		/// <summary>
		/// Takes the bone from Fifi and switches her to the sleeping variant before TakeFifiState
		/// picks her up.
		/// </summary>
		private void TakeBoneState(ActorBrain theBrain) {
			logic.SetActorBubble(theBrain, theFifiSleep.Icon);
			if(!BrainScriptBase.MovingToObject(theBrain, theFifiWithBone)) {
				ActionScript script = new ActionScript(theBrain);
				script.AddAction(theFifiWithBone, "take_bone");
				script.AddSwitchObject(theFifiWithBone, theFifiSleep);
				script.Execute(new BrainScriptBase.State(TakeFifiState));
			}
		}
		
		private void TakeFifiState(ActorBrain theBrain) {
			logic.SetActorBubble(theBrain, theFifiSleep.Icon);
			if(!BrainScriptBase.MovingToObject(theBrain, theFifiSleep)) {
				// Pairs with ReturnFifiState, which removes the dog basket again when Fifi is put
				// back.
				logic.AddEntityToWorld(theDogbasket); // Reset fifi's bed.
				
				//Entering the room where fifi previously had the bone will revert it from fifi with bone to normal fifi
				Item theFifi = BrainScriptBase.GetFirstExistingEntity(theFifiSleep, theFifiWithBone) as Item;
				if(theFifi == theFifiWithBone) {
					logic.RemoveEntityFromWorld(theFifiWithBone);
					logic.AddEntityToWorld(theFifiSleep);
					// Puts the bone down separately in the pool room; ReturnFifiState checks for
					// it to give the bone back to Fifi.
					logic.AddEntityToWorld(theBone, logic.GetRoomByName("pool"));
                }

				ActionScript script = new ActionScript(theBrain);
				script.AddAction(theFifiSleep, "take");
				script.AddRemoveObject(theFifiSleep);
				script.Execute(new BrainScriptBase.State(GoToTurbanShopState));
			}
		}

		/// <summary>
		/// Carries Fifi to the turban shop, sets her down at the "fifi_3" anchor and tries the
		/// turban on her. The octopus variant costs a full shout and a repair; the hedgehog variant
		/// only a light shout. Either way the trick is scored and the shop is switched back to its
		/// plain variant before Fifi is picked up again.
		/// </summary>
		private void GoToTurbanShopState(ActorBrain theBrain) {
			logic.SetActorBubble(theBrain, theTurbanShop.Icon);
			theBrain.SetMoveType(MoveType.CarryFifi);
			
			if(!BrainScriptBase.MovingToObject(theBrain, theTurbanShop)) {
				Item theTurban = BrainScriptBase.GetFirstExistingEntity(theTurbanShop, theTurbanShopOctopus, theTurbanShopHedgehog) as Item;
				
				// Fifi is added to the room and placed before any action is queued, so the "put3"
				// action finds her where the neighbor stands.
				logic.AddEntityToWorld(theFifiActor, logic.GetRoomByName("beachright"), FifiSpriteOrder);
				logic.MoveEntityToPosition(theFifiActor, theBrain.Entity.GetAnchorOrEntityPositionByTargetName("fifi_3"));
				theFifiActor.PlayAnimByName("inv");

				ActionScript script = new ActionScript(theBrain);
				script.AddAction(theFifiActor, "put3");
				script.AddAction(theTurban, "try_turban");
				if(theTurban == theTurbanShopOctopus) {
					script.AddShout();
					script.AddMakeTrick();
					script.AddAction(theTurbanShopOctopus, "repair");
					script.AddSwitchObject(theTurbanShopOctopus, theTurbanShop);
				} else if(theTurban == theTurbanShopHedgehog) {
					script.AddShout(ShoutCategory.Light);
					script.AddMakeTrick();
					script.AddSwitchObject(theTurbanShopHedgehog, theTurbanShop);
				}
				script.AddAction(theFifiActor, "take3");
				script.AddRemoveObject(theFifiActor);
				script.Execute(new BrainScriptBase.State(GoToElephantState));
			}
		}

		/// <summary>
		/// The move type stays CarryFifi while walking and drops to Walk on arrival, when Fifi is
		/// set down at the "fifi_1" anchor in the bar.
		/// </summary>
		private void GoToElephantState(ActorBrain theBrain) {
			logic.SetActorBubble(theBrain, theElephant.Icon);
			theBrain.SetMoveType(MoveType.CarryFifi);
			
			if(!BrainScriptBase.MovingToObject(theBrain, theElephant)) {
				theBrain.SetMoveType(MoveType.Walk);

				logic.AddEntityToWorld(theFifiActor, logic.GetRoomByName("bar"), FifiSpriteOrder);
				logic.MoveEntityToPosition(theFifiActor, theBrain.Entity.GetAnchorOrEntityPositionByTargetName("fifi_1"));
				theFifiActor.PlayAnimByName("inv");

				ActionScript script = new ActionScript(theBrain);
				script.AddAction(theFifiActor, "put1");
				if(BrainScriptBase.IsEntityPresent(theBarBat)) {
					// The camera choice is saved so that FinishMotherFightState can pass the same
					// flag to AddTrickEnd that AddTrickBegin got here.
					didEnableTrickCam = logic.TheGameOptions.AutoTrickCam;
					script.AddTrickBegin(didEnableTrickCam, TrickCallbackFlag.FocusRoom | TrickCallbackFlag.DontPauseMother);
					script.AddAction(theBrain.Entity, "fifi_bat");
					script.Execute(new BrainScriptBase.State(WaitForMotherFightState));
				}
				else {
					script.Execute(new BrainScriptBase.State(WaitForFifiState));
				}
			}
		}

		/// <summary>
		/// Only keeps the hurt bubble shown; this state is left only when HandleCommand receives
		/// "mother_fight".
		/// </summary>
		private void WaitForMotherFightState(ActorBrain theBrain) {
            logic.SetActorBubble(theBrain, "m_hurt_n");
        }

        private void FinishMotherFightState(ActorBrain theBrain) {
            logic.SetActorBubble(theBrain, "m_hurt_n");
            // Clears the inactive flag before the shout and trick end are queued.
            theBrain.IsInactive = false; // Activate again Neighbor
            ActionScript script = new ActionScript(theBrain);
            script.AddShout();
            script.AddTrickEnd(didEnableTrickCam);
            // Reset after queuing so a later trick does not end the camera again.
            didEnableTrickCam = false;
            script.Execute(new BrainScriptBase.State(WaitForFifiState));
		}

		/// <summary>
		/// Stays at the elephant until Fifi's brain reports she is running back to the neighbor,
		/// then picks her up and starts ReturnFifiState.
		/// </summary>
		private void WaitForFifiState(ActorBrain theBrain) {
			logic.SetActorBubble(theBrain, theFifiActor.Icon);
			
			if(!BrainScriptBase.MovingToObject(theBrain, theElephant)) {
				if(theFifiBrain.IsRunningToNeighbor) {
					ActionScript script = new ActionScript(theBrain);
					script.AddAction(theFifiActor, "take1");
					script.AddRemoveObject(theFifiActor);

					// The dummy job clears IsRunningToNeighbor only after the "take1" and remove
					// jobs queued before it have finished, so the flag stays set while Fifi is
					// being picked up.
					DummyJob theFifiRemovedJob = DummyJob.Create();
					theFifiRemovedJob.OnJobFinished += (aBrain, aJob) => { theFifiBrain.IsRunningToNeighbor = false; };
					script.AddJob(theFifiRemovedJob);

					script.Execute(new BrainScriptBase.State(ReturnFifiState));
				}
			}
		}

		/// <summary>
		/// Carries Fifi back to the diving board and puts the sleeping Fifi into the pool room with
		/// its own sprite order. If the bone was left there by TakeFifiState, Fifi is switched back
		/// to the variant with the bone and the loose bone is removed.
		/// </summary>
		private void ReturnFifiState(ActorBrain theBrain) {
			theBrain.SetMoveType(MoveType.CarryFifi);
			if(!BrainScriptBase.MovingToObject(theBrain, theDivingboard)) {
				theBrain.SetMoveType(MoveType.Walk);
				logic.RemoveEntityFromWorld(theDogbasket);

				BrainScriptBase.GetFirstExistingEntity(theDivingboard, theDivingboardOil);
				ActionScript script = new ActionScript(theBrain);
				script.AddAddObject(theFifiSleep, logic.GetRoomByName("pool"), theFifiSleep.SpriteOrderLayer, "inv");
				script.AddAction(theFifiSleep, "put");
				if(BrainScriptBase.IsEntityPresent(theBone)) {
					script.AddSwitchObject(theFifiSleep, theFifiWithBone);
					script.AddRemoveObject(theBone);
				}
				script.Execute(new BrainScriptBase.State(GoToDeckChairState));
			}
		}

		/// <summary>
		/// Each field is looked up only while it is still null, so a second InitState keeps the
		/// references found earlier. Items are found by room-prefixed names, actors by plain names.
		/// </summary>
		private void AssignCachedItems() {
            if (theMotherDeckChair == null) { theMotherDeckChair = logic.GetItemByName("pool/deckchair"); }
            if (theNeighborChairGuarded == null) { theNeighborChairGuarded = logic.GetItemByName("beachleft/deckchair_guarded"); }
            if (theNeighborChair == null) { theNeighborChair = logic.GetItemByName("beachleft/deckchair"); }
            if (theNeighborChairHedgehog == null) { theNeighborChairHedgehog = logic.GetItemByName("beachleft/deckchair_hedgehog"); }
            if (theDivingboard == null) { theDivingboard = logic.GetItemByName("pool/divingboard"); }
            if (theDivingboardOil == null) { theDivingboardOil = logic.GetItemByName("pool/divingboard_oil"); }
            if (theToolBelt == null) { theToolBelt = logic.GetItemByName("beachleft/toolbelt"); }
            if (theToolBeltGround == null) { theToolBeltGround = logic.GetItemByName("beachleft/toolbelt_ground"); }
            if (theFifiSleep == null) { theFifiSleep = logic.GetItemByName("pool/fifi_sleep"); }
            if (theFifiWithBone == null) { theFifiWithBone = logic.GetItemByName("pool/fifi_bone"); }
            if (theFullPoolLadder == null) { theFullPoolLadder = logic.GetItemByName("pool/pool"); }
            if (theEmptyPoolLadder == null) { theEmptyPoolLadder = logic.GetItemByName("pool/pool_empty"); }
            if (thePoolWater == null) { thePoolWater = logic.GetItemByName("pool/fullpool"); }
            if (thePoolNoWater == null) { thePoolNoWater = logic.GetItemByName("pool/emptypool"); }
            if (theBone == null) { theBone = logic.GetItemByName("pool/bone"); }
            if (theElephant == null) { theElephant = logic.GetItemByName("bar/elefant"); }
            if (theBarBat == null) { theBarBat = logic.GetItemByName("bar/bat"); }
            if (theHelp == null) { theHelp = logic.GetItemByName("help"); }
            if (theTurbanShop == null) { theTurbanShop = logic.GetItemByName("beachright/turbanshop"); }
            if (theTurbanShopOctopus == null) { theTurbanShopOctopus = logic.GetItemByName("beachright/turbanshop_octopus"); }
            if (theTurbanShopHedgehog == null) { theTurbanShopHedgehog = logic.GetItemByName("beachright/turbanshop_hedgehog"); }
            if (thePoolValve == null) { thePoolValve = logic.GetItemByName("beachleft/poolvalve"); }
            if (thePoolValveHelp == null) { thePoolValveHelp = logic.GetItemByName("beachleft/poolvalve_help"); }
            if (thePoleDamaged == null) { thePoleDamaged = logic.GetItemByName("beachleft/pole_damaged"); }
            if (theDogbasket == null) { theDogbasket = logic.GetItemByName("pool/dogbasket"); }
            if (theOlgaMat == null) { theOlgaMat = logic.GetItemByName("beachleft/mat_olga"); }
            if (theOlgaMatGuarded == null) { theOlgaMatGuarded = logic.GetItemByName("beachleft/mat_olga_guarded"); }
            if (theShower == null) { theShower = logic.GetItemByName("beachleft/shower"); }
            if (theShowerGuarded == null) { theShowerGuarded = logic.GetItemByName("beachleft/shower_guarded"); }
            if (theBra == null) { theBra = logic.GetItemByName("beachleft/bra"); }
            if (theBraGuarded == null) { theBraGuarded = logic.GetItemByName("beachleft/bra_guarded"); }
            if (theOctopus == null) { theOctopus = logic.GetItemByName("beachleft/octopus"); }
            if (theFifiActor == null) { theFifiActor = logic.GetActorByName("fifi"); }
            if (theMotherActor == null) { theMotherActor = logic.GetActorByName("mother"); }
        }
    }
}
