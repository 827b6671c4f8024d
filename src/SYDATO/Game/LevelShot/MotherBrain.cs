using UnityEngine;

using SYDATO.Core;
using SYDATO.Game.Logic;

// Mother brain behaviour module
namespace SYDATO.Game.LevelShot
{

    public class MotherBrain : BrainScriptBase
    {
        [Header("Level Parameters")]
        [SerializeField] private float preFirstOrderDelay = 5f;           // Wait time before first prod
        [SerializeField] private float sleepTimeSeconds = 30f;            // How long mother sleeps on chair
        [SerializeField] private float awakeTimeSeconds = 15f;            // How long mother reads book

        // Nonserialize item and actor refs
        [System.NonSerialized] private Item theDeckChair;                 // Top-left
        [System.NonSerialized] private Item thePillowsManip;              // Top-right. Slips with Fifi.
        [System.NonSerialized] private Item theTopLeftFifi;               // Top-left fifi.
        [System.NonSerialized] private Item theTopLeftFifiAlone;          // Top-left fifi sitting without blanket
        [System.NonSerialized] private Item theBottomRightFifi;           // Bottom right fifi. In pet prison.
        [System.NonSerialized] private Item theBottomLeftFifi;            // Bottom left fifi.
        [System.NonSerialized] private Item theBottomLeftFifi2;           // Bottom left fifi w/ blanket
        [System.NonSerialized] private Item theUsedBlanket;               // Top-left
        [System.NonSerialized] private Item theFleaBlanket;               // Top-left
        [System.NonSerialized] private Item theRamp;                      // Bottom-left ramp.
        [System.NonSerialized] private Actor theNeighbor;
        [System.NonSerialized] private Actor thePlayer;
        [System.NonSerialized] private LevelRoom theBottomLeftRoom;

        // Cached triggerevents
        [System.NonSerialized] private TriggerEvent receivedPillowEvent;
        [System.NonSerialized] private TriggerEvent receivedFartPillowEvent;

        // Misc
        [System.NonSerialized] private BrainScriptBase.State preKillWoodyState;
        [System.NonSerialized] private GameEntity thisEntity;

    
        protected override void OnEnable()
        {
            receivedPillowEvent = new TriggerEvent("mother_pillow");
            receivedFartPillowEvent = new TriggerEvent("mother_fart");
            if (Application.isPlaying)
            {
                Debug.Log("MotherActor: Brainscript.OnEnable()");
                if (_startInIdleState)
                    Initialize(false, new State(IdleState));
                else
                    Initialize(false, new State(InitState));
            }
        }
       

        public override void HandleCommand(ActorBrain theBrain, Command cmd)
        {
            cmd.Execute(theBrain);
            receivedPillowEvent.Handle(cmd);
            receivedFartPillowEvent.Handle(cmd);
            if (cmd.Name.EqualsIgnoreCase("fifi_crash"))
            {
                SetState(new State(RescueFifiState));
            }
        }


        public override HandleAbleTag MayHandleCommand(ActorBrain theBrain, Command cmd)
        {
            // Check for some special commands first
            bool isCombatCmd = cmd.Name.EqualsIgnoreCase("fight");
            bool isRunCmd = cmd.Name.EqualsIgnoreCase("run");
            bool isCrashFifCmd = cmd.Name.EqualsIgnoreCase("fifi_crash");
            bool isHengAwayCmd = cmd.Name.EqualsIgnoreCase("mother_fart");
            bool isPillowCmd = receivedPillowEvent.MayHandle(cmd) || isCombatCmd || isRunCmd || isCrashFifCmd || isHengAwayCmd;

            BrainScriptBase.State curState = GetState();

            // Always handle commands in neighbor states
            if (curState == new State(InitState) || curState == new State(IdleState) 
                || (isRunCmd && curState == new State(HurtNeighborState))) 
                return HandleAbleTag.Later;

            if (cmd.MayExecute(theBrain) && isPillowCmd && curState != new State(RescueFifiState))
            {
                if (isCombatCmd || isRunCmd)
                {
                    // Only interrrupt on user command if actor is currently in the room
                    if (!theBrain.ShouldInterruptJobs(cmd.GetDestinationRoom()))
                        return HandleAbleTag.Later;
                    else
                        return HandleAbleTag.Yes;
                }

                return HandleAbleTag.Yes;
            }
            // Possibly handle later
            else if (isPillowCmd) 
            {
                return HandleAbleTag.Later;
            }

            return HandleAbleTag.No;
        }


        /////////////////////////////////////////////////

        protected override void InitState(ActorBrain theBrain) 
        {
            // Init static refs
            if (logic == null) logic = LogicController.Instance;

            AssignCachedItems();

            // Init cached triggerevents
            if (receivedPillowEvent == null) receivedPillowEvent = new TriggerEvent("mother_pillow");

            // Init locals
            thisEntity = theBrain.Entity;

            SetState(new State(DoNothingState));
        }

        private void StandStillTestState(ActorBrain theBrain)
        {
            // NOP
        }

        private void DoNothingState(ActorBrain theBrain)
        {
            theBrain.AddJob(WaitJob.CreateSecs(preFirstOrderDelay));
            SetState(new State(ThrowPillowState));
        }

        private void ThrowPillowState(ActorBrain theBrain)
        {
            // Signal to player via icon that we want a pillow
            logic.SetActorBubble(theBrain, theDeckChair.Icon);

            // Walk to deck chair
            if (!MovingToObject(theBrain, theDeckChair))
            {
                // Signal to player via icon that we want neighbor to come
                logic.SetActorBubble(theBrain, theNeighbor.Icon);

                // Walk the pillows over
                if (!IsNeighborCarryingFifi())
                {
                    SetActiveFifiLock(true);

                    ActionScript script = new ActionScript(theBrain);
                    // Bug hack for machine-gun pillow problem
                    if (theBrain.Entity.ParentEntity == theDeckChair)
                        script.AddLeave(theDeckChair);
                    script.AddJob(WaitJob.CreateSecs(4f));
                    script.AddAction(theDeckChair, "pillow_slip");
                    script.AddAction(theBrain.Entity, "callneighbor");
                    script.Execute(new State(WaitForNeighborState));
                }
            }
        }

        private void WaitForNeighborState(ActorBrain theBrain)
        {
            // Signal to player via icon that we want neighbor to come
            logic.SetActorBubble(theBrain, theNeighbor.Icon);

            // Wait until he has reached his position
            if (!MovingToObject(theBrain, theDeckChair) && IsAtPosition(theNeighbor, theDeckChair))
            {
                // Unlock pillow lid
                SetActiveFifiLock(false);

                // Signal order to player via icon
                logic.SetActorBubble(theBrain, "pillow_bring");

                // Perform order
                ActionScript order = new ActionScript(theBrain);
                order.AddAction(theBrain.Entity, "order");
                order.Execute(new State(WaitForPillowState));
            }
        }

        private void WaitForPillowState(ActorBrain theBrain)
        {
            // Clear the actor bubble
            logic.ClearActorBubble(theBrain);

            // If pillow received go to sleep state.
            if (receivedPillowEvent.CheckAndReset())
            {
                // Neighbor goes into the antisleep device...
                if (receivedFartPillowEvent.CheckAndReset())
                {
                    ActionScript hurtNeighbor = new ActionScript(theBrain);
                    hurtNeighbor.AddAction(theDeckChair, "fart");
                    hurtNeighbor.Execute(new State(HurtNeighborState));
                }
                // ..or OK
                else
                    SetState(new State(SleepInDeckChairState));
            }
        }

        private void SleepInDeckChairState(ActorBrain theBrain)
        {
            logic.SetActorBubble(theBrain, theDeckChair.Icon);

            // Walk to deck chair cushion
            theBrain.SetMoveType(MoveType.Walk);

            // Enter deckchair for sleepTimeSeconds, then player awake.
            EnterObjectForWhile(theBrain, theDeckChair, logic.ConvertSecondsToLogicTicks(sleepTimeSeconds), new State(AwakeInDeckChairState), true, true, "sleep");

            // Special anim handling due to Mr. Pillow issues...when mother is entered into the chair
            // Signaled by brain.Entity.ParentEntity being the deckchair.
            if (theBrain.Entity.ParentEntity == theDeckChair)
            {
                logic.ClearActorBubble(theBrain);

                // Disable mother body
                theBrain.Entity.IsHidden = true;

                // Play alt animation as though mother is in the way
                EntityAnimation sleepAltAnim = theDeckChair.GetAnimByName("sleep_pillow");
                theDeckChair.SpriteAnimPlayer.PlayCustomLooped(sleepAltAnim, 8, -1, 10);
            }
        }

        private void AwakeInDeckChairState(ActorBrain theBrain)
        {
            logic.SetActorBubble(theBrain, theDeckChair.Icon);

            // In case neighbor has come home and kicked us out...will return to chair
            if (IsEntityPresent(thePillowsManip) && theNeighbor.CurrentRoom != theBottomLeftRoom && !IsNeighborCarryingFifi())
            {
                SetState(new State(ThrowPillowState));
                return;
            }

            // Enter deckchair for awakeTimeSeconds, then go back to sleepy time.
            EnterObjectForWhile(theBrain, theDeckChair, logic.ConvertSecondsToLogicTicks(awakeTimeSeconds), new State(SleepInDeckChairState), false, true, "inactive");

            // Special anim handling due to Mr. Pillow issues...when mother is entered into the chair
            // Signaled by brain.Entity.ParentEntity being the deckchair.
            if (theBrain.Entity.ParentEntity == theDeckChair)
            {
                // Reenable mother body
                theBrain.Entity.IsHidden = false;

                // Clear icon since we're showing mother
                logic.ClearActorBubble(theBrain);

                // Play look animation (doesn't loop idk)
                theDeckChair.PlayAnimByName("look");
            }
        }

        private void RescueFifiState(ActorBrain theBrain)
        {
            // Rushing angrily to counter player
            logic.SetActorBubble(theBrain, "m_hurt_n");

            // Run over to the ramp
            theBrain.SetMoveType(MoveType.Run);

            if (!MovingToObject(theBrain, theRamp))
            {
                theBrain.SetMoveType(MoveType.Walk);
                SetState(new State(HurtNeighborState));
            }
        }

        private void HurtNeighborState(ActorBrain theBrain)
        {
            // Leave Mr. Pillow if possible
            if (theBrain.Entity.ParentEntity != null)
            {
                theBrain.AddJob(LeaveJob.Create(theBrain.Entity.ParentEntity, "leave"));
                return;
            }

            // Fight animation
            logic.SetActorBubble(theBrain, "m_hurt_n");

            FightActor(theBrain, theNeighbor, new State(SleepInDeckChairState));
        }

        /////////////////////////////////////////////////////


        // Locks or unlocks the first fifi container that still exists
        // isLockedFlag : lock flag
        private void SetActiveFifiLock(bool isLockedFlag)
        {
            Item activeFifi = GetFirstExistingEntity(new GameEntity[] { theTopLeftFifi, theTopLeftFifiAlone, theBottomLeftFifi, theBottomLeftFifi2, theBottomRightFifi }) as Item;
            if (activeFifi != null)
                activeFifi.IsLocked = isLockedFlag;
        }

        private bool IsNeighborCarryingFifi()
        {
            bool bothFifiBedsEmpty = GetFirstExistingEntity(new GameEntity[] { theTopLeftFifi, theTopLeftFifiAlone, theBottomLeftFifi, theBottomLeftFifi2, theBottomRightFifi }) as Item == null;
            Item neighborAltFifiState = GetFirstExistingEntity(new GameEntity[] { theUsedBlanket, theFleaBlanket }) as Item;
            bool neighborAltFifiStateCarried = neighborAltFifiState == null || neighborAltFifiState.CurrentAnimName.EqualsIgnoreCase("empty");
            return bothFifiBedsEmpty && neighborAltFifiStateCarried;
        }

        private void AssignCachedItems()
        {
            if (theDeckChair == null) theDeckChair = logic.GetItemByName("topleft/deckchair");
            if (theTopLeftFifi == null) theTopLeftFifi = logic.GetItemByName("topleft/fifi");
            if (theTopLeftFifiAlone == null) theTopLeftFifiAlone = logic.GetItemByName("topleft/fifialone");
            if (theBottomLeftFifi == null) theBottomLeftFifi = logic.GetItemByName("bottomleft/fifi");
            if (theBottomLeftFifi2 == null) theBottomLeftFifi2 = logic.GetItemByName("bottomleft/fifi2");
            if (theBottomRightFifi == null) theBottomRightFifi = logic.GetItemByName("bottomright/fifi");
            if (theUsedBlanket == null) theUsedBlanket = logic.GetItemByName("topleft/usedblanket");
            if (theFleaBlanket == null) theFleaBlanket = logic.GetItemByName("topleft/fleablanket");
            if (theRamp == null) theRamp = logic.GetItemByName("bottomleft/ramp");
            if (thePillowsManip == null) thePillowsManip = logic.GetItemByName("topright/pillows_manip");

            if (theNeighbor == null) theNeighbor = logic.GetActorByName("neighbor");
            if (thePlayer == null) thePlayer = logic.GetPlayer();

            if (theBottomLeftRoom == null) theBottomLeftRoom = logic.GetRoomByName("bottomleft");
        }
    }
}
