/*
 * Drives the mail-level neighbor round a loop of candle box, cake and mailbox, with a detour to
 * the first-aid item whenever the mailbox_trap variant exists. Each state sets a thought bubble,
 * walks to its item and, on arrival, queues an ActionScript whose Execute names the next state.
 * Run first turns fired prank events into state switches, then defers to the base class. The
 * cached items and flags are set in InitState before the first state runs.
 */
using System;
using SYDATO.Game.Logic;

namespace SYDATO.Game.LevelMail
{
	public class NeighborBrain : NeighborSYDATO1
	{
		[NonSerialized]
		private Item theCandleBox;

		[NonSerialized]
		private Item theCandleBoxBoom;

		[NonSerialized]
		private Item theCake;

		[NonSerialized]
		private Item theMailBox;

		[NonSerialized]
		private Item theMailBoxTrap;

		[NonSerialized]
		private Item theFirstAid;

		[NonSerialized]
		private bool isCandleExplosive;

		/// <summary>
		/// Set only in the TNT branch and cleared only in InitState, so the TNT sequence plays at
		/// most once between InitState calls.
		/// </summary>
		[NonSerialized]
		private bool hasCakeExploded;

		[NonSerialized]
		private bool isCarryingCandle;

		/// <summary>
		/// CheckAndReset reads and clears each event, so one firing switches state once. The three
		/// repair events first save GetState() in their own postRepair field, giving the repair
		/// state somewhere to return to.
		/// </summary>
		public override bool Run(ActorBrain theBrain)
		{
			if (groundSoapEvent.CheckAndReset())
			{
				PrepareSlipOnGroundState(theBrain, logic.TheTriggerHandler.MostRecentTriggeredSubject);
				SetState(SlipOnGroundState);
			}
			if (microwaveDirtyEvent.CheckAndReset())
			{
				postRepairMicroWaveState = GetState();
				SetState(GoToDirtyMicrowaveState);
			}
			if (portraitSmearedEvent.CheckAndReset())
			{
				postRepairPortraitState = GetState();
				SetState(GoToPortraitSmearedState);
			}
			if (toiletStuffedEvent.CheckAndReset())
			{
				postRepairToiletState = GetState();
				SetState(GoToStuffedToiletState);
			}
			return base.Run(theBrain);
		}

        protected override void InitState(ActorBrain theBrain)
        {
			// AssignCachedItems uses logic for its lookups and every state dereferences the items,
			// so the lookup must come before the first SetState.
			base.InitState(theBrain);
            AssignCachedItems();
			isCandleExplosive = isCarryingCandle = hasCakeExploded = false;
            SetState(GoToCandleboxState);
        }

        private void GoToCandleboxState(ActorBrain theBrain)
        {
			isCarryingCandle = false;
            logic.SetActorBubble(theBrain, theCandleBox.Icon);
			Item item = BrainScriptBase.GetFirstExistingEntity(theCandleBox, theCandleBoxBoom) as Item;
            // Nothing else runs while MovingToObject returns true; the script is built only once
            // it returns false.
            if (!BrainScriptBase.MovingToObject(theBrain, item))
            {
				// Taking from theCandleBoxBoom marks the candle explosive; the flag is rewritten
				// on every take and read by GoToCakeState.
				isCandleExplosive = item == theCandleBoxBoom;
				ActionScript actionScript = new ActionScript(theBrain);
				actionScript.AddAction(item, "take");
                if (isCandleExplosive)
                {
                    actionScript.AddSwitchObject(theCandleBoxBoom, theCandleBox);
                }
				isCarryingCandle = true;
				actionScript.Execute(GoToCakeState, true);
            }
        }

		private void GoToCakeState(ActorBrain theBrain)
		{
			logic.SetActorBubble(theBrain, theCake.Icon);
			if (!BrainScriptBase.MovingToObject(theBrain, theCake))
			{
				ActionScript actionScript = new ActionScript(theBrain);
				// hasCakeExploded is tested before isCandleExplosive, so after one TNT run every
				// candle gets the _dead actions. Example: plain, boom, plain visits give normal,
				// TNT, then dead.
				if (hasCakeExploded)
				{
					actionScript.AddAction(theCake, "put_candle_dead");
					actionScript.AddAction(theCake, "light_candle_dead");
					actionScript.AddAction(theCake, "celebrate");
					actionScript.AddAction(theCake, "take_candle_dead");
				}
				else if (isCandleExplosive)
				{
					hasCakeExploded = true;
					actionScript.AddAction(theCake, "put_tnt");
					actionScript.AddAction(theCake, "light_tnt");
					actionScript.AddAction(theCake, "celebrate_boom");
					actionScript.AddMakeTrick();
					actionScript.AddSetBubble("shout");
					actionScript.AddShout(ShoutCategory.Standard);
				}
				else
				{
					actionScript.AddAction(theCake, "put_candle");
					actionScript.AddAction(theCake, "light_candle");
					actionScript.AddAction(theCake, "celebrate");
					actionScript.AddAction(theCake, "take_candle");
				}
				isCarryingCandle = false;
				actionScript.Execute(GoToMailBoxState, true);
			}
		}

		private void GoToMailBoxState(ActorBrain theBrain)
		{
			logic.SetActorBubble(theBrain, theMailBox.Icon);
			isCarryingCandle = false;
			if (!BrainScriptBase.MovingToObject(theBrain, theMailBox))
			{
				Item item = BrainScriptBase.GetFirstExistingEntity(theMailBox, theMailBoxTrap) as Item;
				ActionScript actionScript = new ActionScript(theBrain);
				if (item == theMailBoxTrap)
				{
					actionScript.AddEnter(theMailBoxTrap);
					// The AutoTrickCam option is kept in didEnableTrickCam so RunToFirstAidState
					// closes the trick with the same value.
					didEnableTrickCam = logic.TheGameOptions.AutoTrickCam;
					actionScript.AddTrickBegin(didEnableTrickCam, TrickCallbackFlag.None);
					actionScript.AddAction(theMailBoxTrap, "search_mailbox");
					actionScript.AddAction(theMailBoxTrap, "take_trap");
					actionScript.AddLeave(theMailBoxTrap);
					actionScript.AddSwitchObject(theMailBoxTrap, theMailBox);
					actionScript.AddSetBubble("shout");
					actionScript.AddShout(ShoutCategory.Standard);
					// we have to run to the first aid now
					actionScript.AddJob(CreateSetMoveTypeCBJob(MoveType.Run));
					actionScript.Execute(RunToFirstAidState, true);
				}
				else
				{
					actionScript.AddEnter(theMailBox);
					actionScript.AddAction(theMailBox, "search_mailbox");
					actionScript.AddAction(theMailBox, "read_mail");
					actionScript.AddAction(theMailBox, "return_mail");
					actionScript.AddLeave(theMailBox);
					actionScript.Execute(GoToCandleboxState, true);
				}
			}
		}

		private void RunToFirstAidState(ActorBrain theBrain)
		{
			isCarryingCandle = false;
			// Falls back to the first-aid item's own icon when GetIconByName finds no icon named
			// bandaid.
			IconDefinition iconByName = logic.GetIconByName("bandaid");
			if (iconByName == null)
			{
				iconByName = theFirstAid.Icon;
			}
			logic.SetActorBubble(theBrain, iconByName);
			if (!BrainScriptBase.MovingToObject(theBrain, theFirstAid))
			{
				// Switches back to Walk on arrival, ending the Run set by the job queued at the
				// mailbox.
				theBrain.SetMoveType(MoveType.Walk);
				ActionScript actionScript = new ActionScript(theBrain);
				actionScript.AddAction(theFirstAid, "take3");
				actionScript.AddAction(theFirstAid, "put_plaster");
				actionScript.AddTrickEnd(didEnableTrickCam, TrickCallbackFlag.None);
				didEnableTrickCam = false;
				actionScript.Execute(GoToCandleboxState, true);
			}
		}
		/// <summary>
		/// Each item is looked up by name only while its field is null, so later InitState calls
		/// keep references already found.
		/// </summary>
		private void AssignCachedItems()
		{
			if (theCandleBox == null)
			{
				theCandleBox = logic.GetItemByName("kit/candlebox");
			}
			if (theCandleBoxBoom == null)
			{
				theCandleBoxBoom = logic.GetItemByName("kit/candlebox_boom");
			}
			if (theCake == null)
			{
				theCake = logic.GetItemByName("kit/cake");
			}
			if (theMailBox == null)
			{
				theMailBox = logic.GetItemByName("anc/mailbox");
			}
			if (theMailBoxTrap == null)
			{
				theMailBoxTrap = logic.GetItemByName("anc/mailbox_trap");
			}
			if (theFirstAid == null)
			{
				theFirstAid = logic.GetItemByName("toi/firstaid");
			}
		}
	}
}
