/*
 * Drives the neighbor in the occupied level round a loop of stage, toilet, melons and bike, then
 * back to the stage. At each stop it walks to the item and, on arrival, queues an ActionScript;
 * whether a _manip, chilipaper or ricechute_manip variant exists decides whether shout, trick and
 * repair steps are added before Execute names the next stop. The generator differs: its _manip
 * variant is checked at the stage, and a separate RepairGeneratorState handles it before the
 * toilet. All items come from AssignCachedItems, called in InitState before the first state.
 */
using System;
using SYDATO.Game.Logic;

namespace SYDATO.Game.LevelOccupied
{
	public class NeighborBrain : NeighborSYDATO2
	{
		/// <summary>
		/// Most props come in pairs, a plain item and a _manip or chili variant; the states check
		/// which of the pair exists with GetFirstExistingEntity or IsEntityPresent.
		/// </summary>
		[NonSerialized]
		private Item theStage;

		[NonSerialized]
		private Item theGenerator;

		[NonSerialized]
		private Item theGeneratorManip;

		[NonSerialized]
		private Item theMelons;

		[NonSerialized]
		private Item theMelonsManip;

		[NonSerialized]
		private Item theBike;

		[NonSerialized]
		private Item theBikeManip;

		[NonSerialized]
		private Item theToilet;

		[NonSerialized]
		private Item theChiliPaper;

		[NonSerialized]
		private Item theToiletPaper;

		[NonSerialized]
		private Item theRicechute;

		[NonSerialized]
		private Item theRicechuteManip;

		/// <summary>
		/// Played with the crash animation and then removed in the stage's generator branch.
		/// </summary>
		[NonSerialized]
		private Item thePic;

        protected override void InitState(ActorBrain theBrain)
        {
            base.InitState(theBrain);
            AssignCachedItems();
            SetState(GoToStageState);
        }

        private void GoToStageState(ActorBrain theBrain)
        {
            logic.SetActorBubble(theBrain, theStage.Icon);
            // Nothing else happens while MovingToObject returns true; the script is built only on
            // arrival.
            if (!BrainScriptBase.MovingToObject(theBrain, theStage))
            {
                ActionScript actionScript = new ActionScript(theBrain);
                actionScript.AddEnter(theStage);
                // The stage branch depends on the generator's _manip variant, not on the stage:
                // when present, thePic and the stage play crash, the neighbor leaves, shouts,
                // AddMakeTrick runs, thePic is removed and RepairGeneratorState follows; otherwise
                // the stage is simply used.
                if (BrainScriptBase.IsEntityPresent(theGeneratorManip))
                {
                    actionScript.AddPlayAnim(thePic, "crash");
                    actionScript.AddAction(theStage, "crash");
                    actionScript.AddLeave(theStage);
                    actionScript.AddShout(ShoutCategory.Medium);
                    actionScript.AddMakeTrick();
                    actionScript.AddRemoveObject(thePic);
                    actionScript.Execute(RepairGeneratorState, true);
                }
                else
                {
                    actionScript.AddAction(theStage, "use");
                    actionScript.AddLeave(theStage);
                    actionScript.Execute(GoToToiletState, true);
                }
            }
        }

        private void RepairGeneratorState(ActorBrain theBrain)
        {
			// Passes the _manip generator and the plain generator to RunRepairObjectActions with
			// action repair, continuing with GoToToiletState.
			RunRepairObjectActions(theBrain, theGeneratorManip, theGenerator, "repair", GoToToiletState, true);
        }

        private void GoToToiletState(ActorBrain theBrain)
        {
            logic.SetActorBubble(theBrain, theToilet.Icon);
            if (!BrainScriptBase.MovingToObject(theBrain, theToilet))
            {
                ActionScript actionScript = new ActionScript(theBrain);
                actionScript.IsStoppable = false;
                // The paper and ricechute checks are independent, giving four cases. Example:
                // chilipaper only plays shit_chili, ms on the chili paper, a plain flush, a
                // Standard shout, trick, repair and one switch back to the toilet paper; both give
                // a Heavy shout and both switches; neither gives shit, ms on the toilet paper and
                // flush with no shout.
                Item item = BrainScriptBase.GetFirstExistingEntity(theToiletPaper, theChiliPaper) as Item;
                Item ricechute = BrainScriptBase.GetFirstExistingEntity(theRicechute, theRicechuteManip) as Item;
                bool isChiliPaper = item == theChiliPaper;
                bool isRicechuteManip = ricechute == theRicechuteManip;
                actionScript.AddAction(theToilet, (!isChiliPaper) ? "shit" : "shit_chili");
                actionScript.AddPlayAnim(isChiliPaper ? theChiliPaper : theToiletPaper, "ms");
                if (isRicechuteManip)
                {
                    actionScript.AddPlayAnim(theRicechuteManip, "flush");
                    actionScript.AddAction(theToilet, "flush_rice");
                    actionScript.AddPlayAnim(theRicechuteManip, "manip");
                }
                else
                {
                    actionScript.AddAction(theToilet, "flush");
                }
                if (isChiliPaper || isRicechuteManip)
                {
                    // & on two bools is a plain logical and here: Heavy only when both variants
                    // are present, Standard when exactly one is.
                    actionScript.AddShout(isChiliPaper & isRicechuteManip ? ShoutCategory.Heavy : ShoutCategory.Standard);
                    actionScript.AddMakeTrick();
                    actionScript.AddAction(theToilet, "repair");
                    if (isChiliPaper)
                    {
                        actionScript.AddSwitchObject(theChiliPaper, theToiletPaper);
                    }
                    if (isRicechuteManip)
                    {
                        actionScript.AddSwitchObject(theRicechuteManip, theRicechute);
                    }
                }
                actionScript.Execute(GoToMelonsState, true);
            }
        }

        private void GoToMelonsState(ActorBrain theBrain)
        {
            logic.SetActorBubble(theBrain, theMelons.Icon);
            if (!BrainScriptBase.MovingToObject(theBrain, theMelons))
            {
                ActionScript actionScript = new ActionScript(theBrain);
                Item item = BrainScriptBase.GetFirstExistingEntity(theMelons, theMelonsManip) as Item;
                actionScript.AddAction(item, "use");
                // With the _manip melons the neighbor shouts Medium, a trick is made and the
                // _manip item is switched back to the plain melons.
                if (item == theMelonsManip)
                {
                    actionScript.AddShout(ShoutCategory.Medium);
                    actionScript.AddMakeTrick();
                    actionScript.AddSwitchObject(theMelonsManip, theMelons);
                }
                actionScript.Execute(GoToBikeState, true);
            }
        }

        private void GoToBikeState(ActorBrain theBrain)
        {
            logic.SetActorBubble(theBrain, theBike.Icon);
            if (!BrainScriptBase.MovingToObject(theBrain, theBike))
            {
                ActionScript actionScript = new ActionScript(theBrain);
                Item item = BrainScriptBase.GetFirstExistingEntity(theBike, theBikeManip) as Item;
                actionScript.AddAction(item, "use");
                // The bike variant gets the lightest shout and, unlike the melons, a repair action
                // before switching back to the plain bike.
                if (item == theBikeManip)
                {
                    actionScript.AddShout(ShoutCategory.Light);
                    actionScript.AddMakeTrick();
                    actionScript.AddAction(theBikeManip, "repair");
                    actionScript.AddSwitchObject(theBikeManip, theBike);
                }
                actionScript.Execute(GoToStageState, true);
            }
        }

        /// <summary>
        /// Looks up each item by name only while its field is null, so items found once are kept
        /// across InitState calls.
        /// </summary>
        private void AssignCachedItems()
        {
            if (theStage == null)
            {
                theStage = logic.GetItemByName("wallright/stage");
            }
            if (theGenerator == null)
            {
                theGenerator = logic.GetItemByName("wallright/generator");
            }
            if (theGeneratorManip == null)
            {
                theGeneratorManip = logic.GetItemByName("wallright/generator_manip");
            }
            if (theMelons == null)
            {
                theMelons = logic.GetItemByName("wallleft/melons");
            }
            if (theMelonsManip == null)
            {
                theMelonsManip = logic.GetItemByName("wallleft/melons_manip");
            }
            if (theBike == null)
            {
                theBike = logic.GetItemByName("groundleft/bike");
            }
            if (theBikeManip == null)
            {
                theBikeManip = logic.GetItemByName("groundleft/bike_manip");
            }
            if (theToilet == null)
            {
                theToilet = logic.GetItemByName("groundleft/toilet");
            }
            if (theChiliPaper == null)
            {
                theChiliPaper = logic.GetItemByName("groundleft/chilipaper");
            }
            if (theToiletPaper == null)
            {
                theToiletPaper = logic.GetItemByName("groundleft/toiletpaper");
            }
            if (theRicechute == null)
            {
                theRicechute = logic.GetItemByName("groundleft/ricechute");
            }
            if (theRicechuteManip == null)
            {
                theRicechuteManip = logic.GetItemByName("groundleft/ricechute_manip");
            }
            if (thePic == null)
            {
                thePic = logic.GetItemByName("wallright/image");
            }
        }
	}
}
