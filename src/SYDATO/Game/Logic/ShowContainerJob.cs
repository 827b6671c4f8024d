/*
 * Opens a container and lets the actor take items from it over three Run calls. The first Run
 * queues and runs the container's open action. The second marks the job stoppable and queues a
 * TakeJob, and the third calls Stop and finishes. Stop, once the container has been opened, sets
 * its animation by whether its inventory is empty and removes it from the world when it carries
 * the Remove flag.
 */
using UnityEngine;

namespace SYDATO.Game.Logic
{
    public class ShowContainerJob : JobBase
    {
        private const string NameInternal = "ShowContainerJob";

        #region Properties
        public override string Name
        {
            get { return NameInternal; }
        }
        #endregion Properties

        private GameEntity containerEntity;
        private bool isStarted;
        private bool isOpened;
        private bool emptyFromBegin;

        public ShowContainerJob(GameEntity container)
            : base(true)
        {
            this.containerEntity = container;
            this.isStarted = false;
            this.isOpened = false;
            this.emptyFromBegin = true;
        }
        public static ShowContainerJob Create(GameEntity container)
        {
            return new ShowContainerJob(container);
        }

        public override bool Run(ActorBrain thisBrain)
        {
            // A container without an inventory counts as empty.
            var containerIsEmpty = this.containerEntity.Inventory == null || this.containerEntity.Inventory.IsEmpty;
            if (this.isOpened == false)
            {
                // Open container first
                this.isOpened = true;
                var actionJob = ActionJob.Create(this.containerEntity, "open", false, false);
                thisBrain.AddAndRunJob(actionJob);

                // Start as non-empty only in case of containers being
                // opened first time and actually being non-empty
                if (!containerIsEmpty)
                {
                    this.emptyFromBegin = false;
                }
            }
            else if (this.isStarted == false)
            {
                this.isStarted = true;
                // Sets the base stoppable flag as the take phase begins.
                this._isStoppable = true;
                var takeJob = TakeJob.Create(this.containerEntity, null, 1, false);
                thisBrain.AddJob(takeJob);
            }
            else
            {
                this.Stop(thisBrain);
                this.SignalOnJobFinished(thisBrain);
                return true;
            }

            return false;
        }

        public override IActorJob Stop(ActorBrain brain)
        {
            // A job stopped before its first Run leaves the container untouched; otherwise the
            // animation reflects the inventory at stop time, not at opening.
            if (this.isOpened)
            {
                var containerIsEmpty = this.containerEntity.Inventory == null || this.containerEntity.Inventory.IsEmpty;
                this.containerEntity.PlayAnimByName(containerIsEmpty ? "empty" : "ms");

                if (this.containerEntity.GetFlag(EntityFlag.Remove))
                {
                    this.logic.RemoveEntityFromWorld(this.containerEntity);
                }
            }

            return null;
        }

        public override string GetStateInfo(ActorBrain theBrain = null)
        {
            return string.Format("{0}, Container: {1}", NameInternal, this.containerEntity.WorldObjectName);
        }
    }
}
