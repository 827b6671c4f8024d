/*
 * Turns one player command into follow-up jobs on the actor's brain: either using a single item,
 * or combining two items or an item with a room. The first Run calls UseItem or CombineItems, and
 * both always report done, so the second Run signals completion. UseItem picks a job from the kind
 * of entity: container, portal, hideout, end-game exit, or else looking at it. CombineItems
 * chooses a logic call from the runtime types of the two items. It queues the returned job with a
 * success display, or a decline action with a failure display.
 */
using UnityEngine;

namespace SYDATO.Game.Logic
{
    /// <summary>
    /// Aktion, die ausgelöst wird wenn der Spieler auf einen Punkt im Raum oder auf eine Entity klickt.
    /// </summary>
    public class CommandJob : JobBase
    {
        private const string NameInternal = "CommandJob";

        /// <summary>
        /// The items may each be a GameEntity or an InventoryItem, and itemB may also be a
        /// LevelRoom.
        /// </summary>
        private ICombinable itemA;
        private ICombinable itemB;
        private Vector3 resultPosition;
        private bool isFinished;
        /// <summary>
        /// Only the single-item constructor sets this flag.
        /// </summary>
        private bool isUseItemCommand;

        public override string Name
        {
            get { return NameInternal; }
        }

        public CommandJob(ICombinable itemA, ICombinable itemB, Vector3 position) : base(true)
        {
            this.itemA = itemA;
            this.itemB = itemB;
            resultPosition = position;
            isFinished = false;
            isUseItemCommand = false;
        }

        /// <summary>
        /// A use command has no second item and a zero position.
        /// </summary>
        public CommandJob(ICombinable itemA) : this(itemA, null, Vector3.zero)
        {
            isUseItemCommand = true;
        }


        public static CommandJob CreateCombineCommandJob(ICombinable itemA, ICombinable itemB, Vector3 position)
        {
            return new CommandJob(itemA, itemB, position);
        }
        public static CommandJob CreateUseItemCommandJob(ICombinable item)
        {
            return new CommandJob(item);
        }

        public override bool Run(ActorBrain thisBrain)
        {
            // All the work happens on the first Run. The second Run only reports completion.
            if (!isFinished)
            {
                if (isUseItemCommand)
                {
                    isFinished = UseItem(thisBrain);
                }
                else
                {
                    isFinished = CombineItems(thisBrain);
                }
                return false;
            }
            else
            {
                SignalOnJobFinished(thisBrain);
                return true;
            }
        }

        private bool UseItem(ActorBrain theBrain)
        {
            // Only game entities can be used, and other items produce no job.
            if (itemA is GameEntity)
            {
                JobBase jb = null;
                // If no active entity or alternative is found, nothing is queued.
                GameEntity theEntity = logic.GetActiveEntityOrAlternative((itemA as GameEntity));
                if (theEntity != null)
                {
                    if (theEntity.GetFlag(EntityFlag.Container))
                    {
                        jb = ShowContainerJob.Create(theEntity);
                    }
                    else if (theEntity.IsPortal)
                    {
                        Portal tempPortal = (theEntity as Portal);
                        // A portal without a target room produces no job.
                        if (tempPortal.TargetRoom != null)
                        {
                            jb = ChangeRoomJob.Create(tempPortal.TargetRoom, tempPortal);
                        }
                        else
                        {
                            jb = null;
                        }
                    }
                    else if (theEntity.GetFlag(EntityFlag.HideOut))
                    {
                        // The actor hides only if it is not already inside this hideout.
                        if (theBrain.Entity.ParentEntity != theEntity)
                        {
                            jb = HideJob.Create(theEntity);
                        }
                    }
                    else if (theEntity.GetFlag(EntityFlag.EndGame))
                    {
                        LevelExit levelExit = (theEntity as LevelExit);
                        if (levelExit != null && !levelExit.IsLocked)
                        {
                            // A locked exit is only looked at. An unlocked exit ends the game at
                            // once when ExitAtFirstUse is set or control is not by mouse.
                            // Otherwise the first use only looks and sets ExitAtFirstUse, so the
                            // second use ends the game.
                            if (levelExit.ExitAtFirstUse || !theBrain.Logic.IsMouseControlled)
                            {
                                jb = ActionJob.Create(levelExit, "endgame", false, false);
                            }
                            else
                            {
                                jb = LookAtObjectJob.Create(theEntity);
                                levelExit.ExitAtFirstUse = true;
                            }
                        }
                        else
                        {
                            jb = LookAtObjectJob.Create(theEntity);
                        }
                    }
                    else
                    {
                        jb = LookAtObjectJob.Create(theEntity);
                    }
                }
                if (jb != null)
                {
                    theBrain.AddJob(jb);
                }
            }
            return true;
        }

        private bool CombineItems(ActorBrain theBrain)
        {
            JobBase jb = null;
            bool hasFailed = true;
            GameEntity geA = (itemA as GameEntity);
            GameEntity geB = (itemB as GameEntity);
            InventoryItem iiA = (itemA as InventoryItem);
            InventoryItem iiB = (itemB as InventoryItem);
            LevelRoom roomB = itemB as LevelRoom;

            string declineText = string.Empty;

            // Only four type pairs are handled, with scene plus inventory swapped so the item
            // comes first. Any other pair, such as two entities, leaves no job and counts as
            // failed.
            if (itemA != null && itemB != null)
            {
                if (iiA != null && roomB != null)       // Combine Inv and Level e.g.:Saw and Pipe (temporarily CD Cover and nailed up CD Cover)
                {
                    jb = logic.CombineInventoryItemWithRoom(iiA, roomB, resultPosition, out declineText);
                    hasFailed = (jb == null);
                }
                else if (iiA != null && iiB != null)    // Combine inv and inv
                {
                    // Combining two inventory items returns no job. It counts as failed only if it
                    // returns false while the actor has no parent entity, so inside a parent a
                    // failure shows neither success nor decline.
                    hasFailed = !logic.CombineInventoryItems(theBrain, iiA, iiB, resultPosition, out declineText) && theBrain.Entity.ParentEntity == null;
                }
                else if (iiA != null && geB != null)    // Combine Inv and Scene
                {
                    jb = logic.CombineInventoryItemWithGameEntity(iiA, geB, resultPosition, out declineText);
                    hasFailed = jb == null;
                }
                else if (geA != null && iiB != null)    // Combine Scene and Inv
                {
                    jb = logic.CombineInventoryItemWithGameEntity(iiB, geA, resultPosition, out declineText);
                    hasFailed = jb == null;

                }
            }
            else
            {
                // With one item, an entity is preferred over an inventory item. With neither, the
                // decline still plays.
                GameEntity entity = (geA != null ? geA : geB);
                if (entity != null)
                {
                    jb = logic.UseGameEntity(entity, resultPosition);
                    hasFailed = jb == null;
                }
                else
                {
                    InventoryItem item = (iiA != null ? iiA : iiB);
                    if (item != null)
                    {
                        jb = logic.UseInventoryItem(item, resultPosition);
                        hasFailed = jb == null;
                    }
                }

            }
            // Succcess-Animation
            if (jb != null)
            {
                if (itemA != null && itemB != null)
                {
                    // The combine tutorial fires only when two items were combined, not for
                    // single-item use.
                    logic.TriggerTutorial(TutorialID.Combine);
                }
                theBrain.AddJob(jb);
                logic.ShowComboSuccess(true);
            }
            // Failure-Animation
            else if (hasFailed)
            {
                ActionJob aj = null;
                // Without a decline text from logic, the plain "decline" action plays. Otherwise
                // that text is shown in the Wrong category.
                if (string.IsNullOrEmpty(declineText))
                {
                    aj = ActionJob.Create(theBrain.Entity, "decline", false, true);
                }
                else
                {
                    aj = ActionJob.CreateWithText(theBrain.Entity, "declinetext", declineText, GenericNames.TextCategory.Wrong, false, true);
                }
                theBrain.AddJob(aj);
                logic.ShowComboSuccess(false);
            }

            // The method always returns true, so Run always finishes after one attempt.
            return true;
        }
    }
}
