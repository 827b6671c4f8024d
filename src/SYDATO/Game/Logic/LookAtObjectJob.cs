/*
 * The first run turns the actor to the target and shows the target's DescriptionName in a bubble.
 * It also sets a count of logic ticks for a time scaled by the text length. Each run takes one
 * tick; at zero the bubble is hidden and the job finishes. Stop also hides the bubble.
 */
using UnityEngine;

namespace SYDATO.Game.Logic
{
    // The actor looks at an entity and says its description in a text bubble for a while.
    public class LookAtObjectJob : JobBase
    {
        private const string NameInternal = "LookAtObjectJob";
        private const float SecondsPerChar = 0.06f;
        private const float MinSeconds = 2f;
        private const float MaxSeconds = 6f;

        public override string Name
        {
            get { return NameInternal; }
        }

        private GameEntity targetEntity;
        private GameEntity bubbleEntity;
        private int ticksLeft;
        private bool isStarted;

        private LookAtObjectJob(GameEntity target)
            : base(true)
        {
            this.targetEntity = target;
            this.isStarted = false;
        }

        public static LookAtObjectJob Create(GameEntity target)
        {
            return new LookAtObjectJob(target);
        }

        public override bool Run(ActorBrain theBrain)
        {
            if (!this.isStarted)
            {
                this.isStarted = true;
                string text = this.targetEntity != null ? this.targetEntity.DescriptionName : null;
                if (!string.IsNullOrEmpty(text))
                {
                    GotoObjectJob.FaceEntity(theBrain, this.targetEntity);
                    // An actor inside another entity shows its bubble on that parent, and HideText
                    // later hides it on the same entity.
                    this.bubbleEntity = theBrain.Entity.ParentEntity != null ? theBrain.Entity.ParentEntity : theBrain.Entity;
                    this.logic.ShowTextBubbleOnEntity(this.bubbleEntity, text);
                    // The seconds are length times 0.06, kept between 2 and 6. For example, 20
                    // chars give 1.2, so 2; 50 chars give 3; 200 chars give 12, so 6.
                    this.ticksLeft = this.logic.ConvertSecondsToLogicTicks(Mathf.Clamp(text.Length * SecondsPerChar, MinSeconds, MaxSeconds));
                }
            }

            // Without text ticksLeft stays 0, so the first decrement gives -1 and the job ends on
            // its first run.
            if (--this.ticksLeft > 0)
            {
                return false;
            }

            this.HideText();
            this.SignalOnJobFinished(theBrain);
            return true;
        }

        public override IActorJob Stop(ActorBrain theBrain)
        {
            this.HideText();
            return null;
        }

        private void HideText()
        {
            if (this.bubbleEntity != null)
            {
                this.logic.HideTextBubbleOnEntity(this.bubbleEntity);
                this.bubbleEntity = null;
            }
        }
    }
}
