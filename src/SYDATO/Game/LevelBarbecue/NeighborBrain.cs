/*
 * Drives the neighbor round a fixed loop: meat bowl, barbecue, beer, pouring onto the barbecue,
 * plant, taking the meat, table, wine glass, and back to the meat bowl. Each state first walks to
 * its target through MovingToObject and, once that returns false, builds an ActionScript whose
 * Execute is handed the next state. At several stops the code checks which of a pair of items
 * exists (beer or fuel beer, chair or chair with pins) and branches into trick sequences, leaving
 * flags that later states read. MayHandleCommand defers commands while pouring or extinguishing,
 * and Run lets groundBananaEvent cut into any state.
 */
using SYDATO.Core;
using SYDATO.Game.LevelBarbecue;
using SYDATO.Game.Logic;
using UnityEngine;

namespace SYDATO.Game.LevelBarbecue
{
	public class NeighborBrain	: NeighborSYDATO1
	{
		// This is a special nighbor level, in which Neighbor is only brain needed for this. Thus, it's easier to just cache all the needed 'rules'.
		
		[System.NonSerialized] private Item theMeatBowl;
		/// <summary>
		/// When this item is the bowl found, isShoeSteak is set and the table step uses the shoe
		/// actions.
		/// </summary>
		[System.NonSerialized] private Item theMeatBowlManipulated;
		[System.NonSerialized] private Item theBBQ;
		[System.NonSerialized] private Item theBBQBurn;
		[System.NonSerialized] private Item theBeer;
		[System.NonSerialized] private Item theFuelbeer;
		[System.NonSerialized] private Item theExtinguisher;
		[System.NonSerialized] private Item theBadExtinguisher;
		[System.NonSerialized] private Item thePlant;
		[System.NonSerialized] private Item theDeadPlant;
		[System.NonSerialized] private Item theSpray;
		[System.NonSerialized] private Item theGrowSpray;
		[System.NonSerialized] private Item theTable;
		[System.NonSerialized] private Item theChair;
		[System.NonSerialized] private Item theChairPins;
		[System.NonSerialized] private Item theBottle;
		[System.NonSerialized] private Item theBottleVinegar;
		[System.NonSerialized] private Item theGlass;
		[System.NonSerialized] private Item theGlassVinegar;
		/// <summary>
		/// Set when the fuel beer was taken; read and cleared by PourBeerState.
		/// </summary>
		[System.NonSerialized] private bool isFuelBeer;
		/// <summary>
		/// Set at the meat bowl and read at the table, where the shoe branch clears it.
		/// </summary>
		[System.NonSerialized] private bool isShoeSteak;
		/// <summary>
		/// Once true, the plant step is skipped and pouring or extinguishing goes straight to
		/// WaitForBBQState.
		/// </summary>
		[System.NonSerialized] private bool hasFoughtMonsterPlant;
		
		
		//---------------
		
		public override HandleAbleTag MayHandleCommand( ActorBrain theBrain, Command cmd )
		{
			// While pouring beer or extinguishing the BBQ, commands have to wait until that is done.
			bool isAllowedRightNow = ((GetState() != PourBeerState) && (GetState() != ExtinguishBBQState));
			HandleAbleTag result = base.MayHandleCommand( theBrain, cmd );
			
			// A Yes from the base is turned into Later during PourBeerState or ExtinguishBBQState;
			// any other base answer is passed on unchanged.
			if (result == HandleAbleTag.Yes)
			{
				if (isAllowedRightNow)
				{
					return HandleAbleTag.Yes;
				}
				// Finish the current task first.
				return HandleAbleTag.Later;
			}
			
			return result;
		}

		//---------------
		
		public override bool Run( ActorBrain theBrain )
		{
			// CheckAndReset consumes the event, so the slip is prepared once per event and
			// replaces the current state before base.Run executes.
			if (groundBananaEvent.CheckAndReset())
			{
				PrepareSlipOnGroundState( theBrain, logic.TheTriggerHandler.MostRecentTriggeredSubject, null );
				SetState( SlipOnGroundState );
			}
			
			return base.Run( theBrain );
		}

		//---------------
		
		protected override void InitState( ActorBrain theBrain )
		{
			base.InitState( theBrain );
			
			AssignCachedItems();
			
			// The flags are reset on every init, while cached items are only looked up while still
			// null.
			isFuelBeer = hasFoughtMonsterPlant = isShoeSteak = false;
			
			SetState( GoToMeatBowlState );
		}

		//---------------

		void GoToMeatBowlState( ActorBrain theBrain )
		{
			logic.SetActorBubble( theBrain, theMeatBowl.Icon );

			// While MovingToObject returns true the state does nothing more; the actions are built
			// only once it returns false.
			if (false == MovingToObject( theBrain, theMeatBowl ))
			{
				Item currentMeatBowl = GetFirstExistingEntity( theMeatBowl, theMeatBowlManipulated ) as Item;
				// Example: if only the manipulated bowl exists, currentMeatBowl equals it and
				// isShoeSteak becomes true.
				isShoeSteak = (currentMeatBowl == theMeatBowlManipulated);
				
				ActionScript actionScript = new ActionScript( theBrain );
				actionScript.AddAction( currentMeatBowl, "take" );
				if (isShoeSteak)
				{
					// Queued after the take, switching from the manipulated bowl to the normal
					// one.
					actionScript.AddSwitchObject( theMeatBowlManipulated, theMeatBowl );
				}
				
				// An "empty" barbecue means the meat has to be put on first; otherwise the BBQ
				// step is skipped.
				if (theBBQ.CurrentAnimName.EqualsIgnoreCase( "empty" ))
				{	// Cook refreshments.
					actionScript.Execute( GoToBBQState ); 
				}
				else
				{	// Fetch ready refreshment.
					actionScript.Execute( GoToBeerState );
				}
			}
		}
		
		void GoToBBQState( ActorBrain theBrain )
		{
			logic.SetActorBubble( theBrain, theBBQ.Icon );

			if (false == MovingToObject( theBrain, theBBQ ))
			{
				ActionScript actionScript = new ActionScript( theBrain );
				actionScript.AddAction( theBBQ, "give" );
				actionScript.Execute( GoToBeerState );
			}
		}
		
		void GoToBeerState( ActorBrain theBrain )
		{
			logic.SetActorBubble( theBrain, theBeer.Icon );
			if (false == MovingToObject( theBrain, theBeer ))
			{
				Item currentBeer = GetFirstExistingEntity( theBeer, theFuelbeer ) as Item;
				isFuelBeer = (currentBeer == theFuelbeer);
				
				ActionScript actionScript = new ActionScript( theBrain );
				actionScript.AddAction( currentBeer, "take" );
				if (isFuelBeer)
				{
					actionScript.AddSwitchObject( theFuelbeer, theBeer );
				}
				actionScript.Execute( PourBeerState );
			}
		}
		
		void PourBeerState( ActorBrain theBrain )
		{
			logic.SetActorBubble( theBrain, theBBQ.Icon );

			if (false == MovingToObject( theBrain, theBBQ ))
			{
				ActionScript actionScript = new ActionScript( theBrain );
				if (isFuelBeer)
				{
					isFuelBeer = false;
					// Kept in a field so the matching AddTrickEnd in ExtinguishBBQState gets the
					// same value.
					didEnableTrickCam = logic.TheGameOptions.AutoTrickCam;
					actionScript.AddTrickBegin( didEnableTrickCam );
					actionScript.AddAction( theBBQ, "pour_fuel" );
					actionScript.AddSwitchObject( theBBQ, theBBQBurn );
					actionScript.AddJob( CreateSetActorBubbleCBJob( theExtinguisher.Icon ) );
					actionScript.AddJob( CreateSetMoveTypeCBJob( MoveType.Run ) );
					// The run to the extinguisher is queued inside this script, so
					// ExtinguishBBQState is handed a neighbor already on the way.
					actionScript.AddJob( GotoObjectJob.Create( theExtinguisher ) );
					actionScript.Execute( ExtinguishBBQState );
				}
				else
				{
					// Queued as a stoppable action, unlike the plain actions elsewhere.
					actionScript.AddStoppableAction( theBBQ, "pour_beer" );

					if (hasFoughtMonsterPlant)
					{
						actionScript.Execute( WaitForBBQState );
					}
					else
					{
						actionScript.Execute( GoToPlantState );
					}
				}
			}
		}

		void ExtinguishBBQState( ActorBrain theBrain )
		{
			logic.SetActorBubble( theBrain, theBBQ.Icon );

			if (false == MovingToObject( theBrain, theExtinguisher ))
			{
				Item currentExtinguisher = GetFirstExistingEntity( theExtinguisher, theBadExtinguisher ) as Item;
				
				ActionScript actionScript = new ActionScript( theBrain );
				actionScript.AddAction( currentExtinguisher, "take" );
				actionScript.AddRemoveObject( currentExtinguisher );

				actionScript.AddJob( GotoObjectJob.Create( theBBQBurn ) );
				actionScript.AddJob( CreateSetMoveTypeCBJob( MoveType.Walk ) );
				
				// The knotted extinguisher adds an explosion and a repair before the actual
				// extinguishing.
				if (currentExtinguisher == theBadExtinguisher)
				{
					actionScript.AddAction( theBBQBurn, "extinguish_explo" );
					actionScript.AddAction( theBBQBurn, "repair_extinguisher" );
					actionScript.AddAction( theBBQBurn, "extinguish" );
					actionScript.AddPlayAnim( theBBQBurn, "extinguished" );
				}
				else
				{
					actionScript.AddAction( theBBQBurn, "extinguish" );
					actionScript.AddPlayAnim( theBBQBurn, "extinguished" );
					actionScript.AddAction( theBrain.Entity, "shout0_medium" );
				}
				
				// Both branches close the trick begun in PourBeerState, and the flag is cleared so
				// a later trick starts fresh.
				actionScript.AddTrickEnd( didEnableTrickCam );
				didEnableTrickCam = false;

				actionScript.AddAction( theBBQBurn, "repair" );
				// The barbecue is set back to "empty" and switched back from its burning variant,
				// so TakeMeatFromBBQState finds no meat to take.
				actionScript.AddPlayAnim( theBBQ, "empty" );
				actionScript.AddSwitchObject( theBBQBurn, theBBQ );
				
				if (hasFoughtMonsterPlant)
				{
					actionScript.Execute( WaitForBBQState );
				}
				else
				{
					actionScript.Execute( GoToPlantState );
				}
			}
		}
		
		void WaitForBBQState( ActorBrain theBrain )
		{
			// If the burning barbecue is there, extinguishing takes priority over waiting.
			if (IsEntityPresent( theBBQBurn ))
			{
				// Weird situation, but maybe it could happen in theory...
				SetState( ExtinguishBBQState );
			}
			else
			{
				// Both jobs are only queued: the wait animation plays first, then the brain
				// switches to TakeMeatFromBBQState.
				theBrain.AddJob( ActionJob.Create( theBBQ, "wait" ) );
				theBrain.AddJob( CreateSetBrainScriptStateCBJob( theBrain, TakeMeatFromBBQState ) );				
			}
		}
		
		void GoToPlantState( ActorBrain theBrain )
		{
			logic.SetActorBubble( theBrain, thePlant.Icon );
			
			// The plant is only visited until the monster plant was fought and while the barbecue
			// is not burning.
			if (hasFoughtMonsterPlant || IsEntityPresent( theBBQBurn ))
			{
				// Stop fetching the plant so we can quickly extinguish the reborned BBQ.
				SetState( WaitForBBQState );
				return;
			}
			
			logic.SetActorBubble( theBrain, thePlant.Icon );
			if (false == MovingToObject( theBrain, thePlant ))
			{
				ActionScript actionScript = new ActionScript( theBrain );
				// With the grow spray present the monster plant trick runs; otherwise the plant is
				// just sprayed.
				if (GetFirstExistingEntity( theSpray, theGrowSpray ) as Item == theGrowSpray)
				{
					actionScript.AddAction( theGrowSpray, "growspray" );
					actionScript.AddAction( thePlant, "grow" );
					actionScript.AddAction( thePlant, "fight" );
					actionScript.AddShout( ShoutCategory.Medium );
					actionScript.AddMakeTrick( TrickCallbackFlag.None );
					// Set when the script is built, not when it has finished playing.
					hasFoughtMonsterPlant = true;
				}
				else
				{
					actionScript.AddAction( theSpray, "spray" );
				}
				
				actionScript.Execute( TakeMeatFromBBQState );
			}
		}
		
		void TakeMeatFromBBQState( ActorBrain theBrain )
		{
			logic.SetActorBubble( theBrain, theBBQ.Icon );
			
			if (false == MovingToObject( theBrain, theBBQ ))
			{
				// Any animation other than "empty" counts as meat on the barbecue; without meat
				// only the "give" below is queued.
				bool isMeatThere = false == theBBQ.CurrentAnimName.EqualsIgnoreCase( "empty" );
				ActionScript actionScript = new ActionScript( theBrain );

				if (isMeatThere)
				{
					actionScript.AddAction( theBBQ, "take" );
				}

				// Wait a frame for the state to enforce. Otherwise the object's 'forced state' happens after we seemingly already got the prop.
				actionScript.AddJob( WaitJob.CreateTicks( 1 ) );  
				
				actionScript.AddAction( theBBQ, "give" );
				actionScript.Execute( GoToTableState );
			}
		}
		
		void GoToTableState( ActorBrain theBrain )
		{
			logic.SetActorBubble( theBrain, theTable.Icon );
			
			if (false == MovingToObject( theBrain, theTable ))
			{
				Item chairStatus = GetFirstExistingEntity( theChair, theChairPins ) as Item;
				
				ActionScript actionScript = new ActionScript( theBrain );
				// A trick starts for the pinned chair or the shoe steak; with the shoe steak its
				// end is left to the shoe branch.
				if ((chairStatus == theChairPins) || isShoeSteak)
				{
					didEnableTrickCam = logic.TheGameOptions.AutoTrickCam;
					actionScript.AddTrickBegin( didEnableTrickCam );
				}
				// Food already on the table, e.g. when this state runs again after the chair
				// repair, is not served twice.
				if ((theTable.CurrentAnimName != "food") && (theTable.CurrentAnimName != "food_shoe"))
				{
					actionScript.AddAction( theTable, isShoeSteak ? "giveshoes" : "give" );
				}
				actionScript.AddEnter( theTable );

				// The pinned chair makes the neighbor leave the table and go to RepairChairState,
				// which continues with this state again.
				if (chairStatus == theChairPins)
				{
					actionScript.AddAction( theTable, "cry" );
					actionScript.AddLeave( theTable );

					if (theChairPins.HasAction("anger"))
					{
						actionScript.AddAction( theChairPins, "anger" );
					}
					
					actionScript.AddShout( ShoutCategory.Medium );
					
					if (isShoeSteak == false)
					{
						actionScript.AddTrickEnd( didEnableTrickCam );
						didEnableTrickCam = false;
					}
					
					actionScript.Execute( RepairChairState );		
				}
				else
				{
					if (isShoeSteak)
					{
						actionScript.AddAction( theTable, "eatshoes" );
						actionScript.AddLeave( theTable );
						actionScript.AddAction( theBrain.Entity, "spitshoes" );
						actionScript.AddShout( ShoutCategory.Standard );
						actionScript.AddTrickEnd( didEnableTrickCam );
						didEnableTrickCam = false;
						// Cleared so the next loop serves normal meat unless the manipulated bowl
						// is found again.
						isShoeSteak = false;
					}
					else
					{
						actionScript.AddStoppableAction( theTable, "eat" );
					}
				
					actionScript.Execute( GoToWineGlassState );
				}
			}
		}
		
		void RepairChairState( ActorBrain theBrain )
		{
			// GoToTableState is handed over as the state to continue with after the repair.
			RunRepairObjectActions( theBrain, theChairPins, theChair, "clean", GoToTableState, false );
		}
		
		void GoToWineGlassState( ActorBrain theBrain )
		{
			logic.SetActorBubble( theBrain, theGlass.Icon );
			if (false == MovingToObject( theBrain, theGlass ))
			{
				Item currentGlass = GetFirstExistingEntity( theGlass, theGlassVinegar ) as Item;
				var currentBottle = GetFirstExistingEntity( theBottle, theBottleVinegar ) as Item;
				
				ActionScript actionScript = new ActionScript( theBrain );
				actionScript.AddAction( currentGlass, "drink" );
				// The vinegar glass adds a shout and a trick, then is switched back to the normal
				// glass.
				if (currentGlass == theGlassVinegar)
				{
					actionScript.AddShout( ShoutCategory.Medium );
					actionScript.AddPlayAnim( theBrain.Entity, "give", true );
					actionScript.AddMakeTrick( TrickCallbackFlag.None );
					actionScript.AddSwitchObject( theGlassVinegar, theGlass );
				}
				// Closes the loop; the next pass starts again at the meat bowl.
				actionScript.Execute( GoToMeatBowlState );
			}
		}

		void AssignCachedItems()
		{
			// Items are looked up by name only while still null, so repeated inits reuse the
			// cached references.
			if (theMeatBowl == null) theMeatBowl = logic.GetItemByName("kit/meatbowl");
			if (theMeatBowlManipulated == null) theMeatBowlManipulated = logic.GetItemByName("kit/meatbowl_manip");
			if (theBBQ == null) theBBQ = logic.GetItemByName("bal/barbecue");
			if (theBBQBurn == null) theBBQBurn = logic.GetItemByName("bal/barbecue_burn");
			if (theBeer == null) theBeer = logic.GetItemByName("bal/beer");
			if (theFuelbeer == null) theFuelbeer = logic.GetItemByName("bal/fuelbeer");
			if (theExtinguisher == null) theExtinguisher = logic.GetItemByName("bed/extinguisher");
			if (theBadExtinguisher == null) theBadExtinguisher = logic.GetItemByName("bed/extinguisher_knotted");
			if (thePlant == null) thePlant = logic.GetItemByName("bal/plant");
			if (theDeadPlant == null) theDeadPlant = logic.GetItemByName("bal/plant_dead");
			if (theSpray == null) theSpray = logic.GetItemByName("bal/spray");
			if (theGrowSpray == null) theGrowSpray = logic.GetItemByName("bal/growspray");
			if (theTable == null) theTable = logic.GetItemByName("lir/table");
			if (theChair == null) theChair = logic.GetItemByName("lir/chair");
			if (theChairPins == null) theChairPins = logic.GetItemByName("lir/chair_pins");
			if (theBottle == null) theBottle = logic.GetItemByName("lir/bottle");
			if (theBottleVinegar == null) theBottleVinegar = logic.GetItemByName("lir/bottle_vinegar");
			if (theGlass == null) theGlass = logic.GetItemByName("lir/glass");
			if (theGlassVinegar == null) theGlassVinegar = logic.GetItemByName("lir/glass_vinegar");
		}
	}
}
