/*
 * Shows a progress bar on the acting actor that fills over a fixed number of Run calls, each call
 * counting as one tick. The first Run resolves the anchor and sets an optional HUD head animation.
 * Every Run shows the percentage, and the call that reaches ticksDuration shows 100, restores the
 * head animation and finishes. Stop also forces 100 and restores the head animation.
 */
using UnityEngine;

namespace SYDATO.Game.Logic
{
    public class ProgressJob : JobBase
    {
        private const string NameInternal = "ProgressJob";

        private int ticksDuration;
        private int ticksPassed;
        private bool updateHUDHead;
        private GameEntity targetEntity;
        private string hudHeadAnimName;
        private bool firstRunDone;
        private Anchor progressAnchor;

        #region Properties
        public override string Name
        {
            get { return NameInternal; }
        }
        #endregion Properties

        public ProgressJob(GameEntity target, int ticksDuration, bool updateHUD, bool allowStop, string headAnimName)
            : base(allowStop)
        {
            this.targetEntity = target;
            // Anchor lookup on the target; if it is missing, the first Run falls back to the
            // anchor of the acting entity.
            this.progressAnchor = this.targetEntity.GetAnchorByTargetName("progressbar");
            this.ticksDuration = ticksDuration;
            this.updateHUDHead = updateHUD;
            this.hudHeadAnimName = headAnimName;
        }

        public static ProgressJob Create(GameEntity target, int ticksDuration, bool updateHUD, bool allowStop, string hudHeadAnimName)
        {
            return new ProgressJob(target, ticksDuration, updateHUD, allowStop, hudHeadAnimName);
        }

        public override bool Run(ActorBrain theBrain)
        {
            // Without a brain or target the job ends at once, without raising the finish signal.
            if ((theBrain == null) || (this.targetEntity == null))
            {
                return true;
            }

            if (this.firstRunDone == false)
            {
                if (this.progressAnchor == null)
                {
                    this.progressAnchor = theBrain.Entity.GetAnchorByTargetName("progressbar");
                }

                if (string.IsNullOrEmpty(this.hudHeadAnimName) == false)
                {
                    this.logic.SetHeadAnim(theBrain, this.hudHeadAnimName, true);
                }

                this.firstRunDone = true;
            }

            // With ticksDuration 4, Runs 1 to 3 show 25, 50 and 75 percent by integer division,
            // and Run 4 shows 100 and finishes. A duration of zero or less finishes on the first
            // Run.
            this.ticksPassed++;
            if (this.ticksPassed >= this.ticksDuration)
            {
                // The bar is drawn on the brain's own entity, not on targetEntity, which only
                // supplies the anchor.
                this.logic.ShowProgressOnEntity(theBrain.Entity as Actor, 100, this.updateHUDHead, this.progressAnchor);

                if (string.IsNullOrEmpty(this.hudHeadAnimName) == false)
                {
                    this.logic.RestoreDefaultHeadAnim(theBrain);
                }

                this.SignalOnJobFinished(theBrain);
                return true;
            }
            else
            {
                var progressPercentage = ticksDuration > 0 ? ticksPassed * 100 / ticksDuration : 100;
                this.logic.ShowProgressOnEntity(theBrain.Entity as Actor, progressPercentage, this.updateHUDHead, this.progressAnchor);
            }

            return false;
        }

        public override IActorJob Stop(ActorBrain theBrain)
        {
            // Stop passes no anchor.
            this.logic.ShowProgressOnEntity(theBrain.Entity as Actor, 100, this.updateHUDHead, null);

            if (string.IsNullOrEmpty(this.hudHeadAnimName) == false)
            {
                this.logic.RestoreDefaultHeadAnim(theBrain);
            }

            return null;
        }
    }
}
