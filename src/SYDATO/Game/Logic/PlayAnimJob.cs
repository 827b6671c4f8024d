/*
 * Plays one named animation on an entity, either for a number of loops or for a wall-clock
 * duration, and can afterwards resume the previous animation at its saved time. The first Run
 * saves the previous animation, starts playback with HandleLoopFinished as the end-of-loop
 * callback and records the start time. The callback counts loops and rewinds or pauses the
 * animation. Later Runs finish once the loop count is exceeded or the duration has passed. A
 * missing animation or SpriteAnimPlayer is logged at construction and ends the job on its first
 * Run.
 */
using System;
using UnityEngine;

namespace SYDATO.Game.Logic
{
    public class PlayAnimJob : JobBase
    {
        private const string NameInternal = "PlayAnimJob";

        #region Properties
        public override string Name
        {
            get { return NameInternal; }
        }
        #endregion Properties

        /// <summary>
        /// Taken from DateTime.Now, so duration mode follows real time rather than logic ticks.
        /// </summary>
        private DateTime startTime;
        private GameEntity targetEntity;
        private EntityAnimation animToPlay;
        private EntityAnimation prevAnim;
        private float prevAnimTime;
        private bool autoRestore;
        private bool hasAnimStarted;
        private int loopCount = 1;
        private int currentLoop;
        /// <summary>
        /// Negative means no duration limit; any positive value switches the loop callback to time
        /// mode.
        /// </summary>
        private float playDuration = -1f;

        public PlayAnimJob(GameEntity targetEntity, string animName, bool restorePrevAnim, bool allowStop)
            : base(allowStop)
        {
            this.targetEntity = targetEntity;
            this.autoRestore = restorePrevAnim;
            this.animToPlay = targetEntity.GetAnimByName(animName);

            if (this.animToPlay == null || targetEntity.SpriteAnimPlayer == null)
            {
                Debug.LogErrorFormat("PlayAnimJob: animation '{0}' not found in AnimSet for entity '{1}', or entity is missing SpriteAnimPlayer component", animName, targetEntity.name);
            }

            this.loopCount = 1;
            this.hasAnimStarted = false;
        }

        public PlayAnimJob(GameEntity targetEntity, string animName, int loopCount, bool restorePrevAnim, bool allowStop)
            : this(targetEntity, animName, restorePrevAnim, allowStop)
        {
            this.loopCount = loopCount;
        }

        public PlayAnimJob(GameEntity targetEntity, string animName, float playDuration, bool restorePrevAnim, bool allowStop)
            : this(targetEntity, animName, restorePrevAnim, allowStop)
        {
            this.loopCount = 1;
            this.playDuration = playDuration;
        }

        public static PlayAnimJob Create(GameEntity targetEntity, string animName, bool restorePrevAnim, bool allowStop)
        {
            return new PlayAnimJob(targetEntity, animName, restorePrevAnim, allowStop);
        }

        public static PlayAnimJob Create(GameEntity targetEntity, string animName, int loopCount, bool restorePrevAnim, bool allowStop)
        {
            return new PlayAnimJob(targetEntity, animName, loopCount, restorePrevAnim, allowStop);
        }

        public static PlayAnimJob Create(GameEntity targetEntity, string animName, float playDuration, bool restorePrevAnim, bool allowStop)
        {
            return new PlayAnimJob(targetEntity, animName, playDuration, restorePrevAnim, allowStop);
        }

        public override bool Run(ActorBrain thisBrain)
        {
            if (!this.hasAnimStarted)
            {
                this.startTime = DateTime.Now;

                if (this.animToPlay == null || this.targetEntity.SpriteAnimPlayer == null)
                {
                    this.SignalOnJobFinished(thisBrain);
                    return true;
                }

                this.prevAnim = this.targetEntity.CurrentAnim;
                this.prevAnimTime = this.targetEntity.SpriteAnimPlayer.CurrentAnimTime;
                this.currentLoop = 1;
                this.targetEntity.PlayAnim(this.animToPlay, this.HandleLoopFinished);
                this.hasAnimStarted = true;
            }
            else if (this.currentLoop > this.loopCount || (this.playDuration > 0 && (DateTime.Now - this.startTime).TotalSeconds > this.playDuration))
            {
                // Reached once the loops are used up or the time is over; the time check here can
                // end playback mid-loop without waiting for the callback.
                if (this.autoRestore)
                {
                    this.targetEntity.PlayAnimFromTime(this.prevAnim, this.prevAnimTime);
                }

                this.SignalOnJobFinished(thisBrain);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Called by the entity at the end of each loop. In loop mode with loopCount 3, the ends of
        /// loops 1 and 2 raise currentLoop to 2 and 3 and rewind; the third end makes it 4 and
        /// pauses, and the next Run finishes. In duration mode the counter stays at 1, so the
        /// animation rewinds until the time is exceeded, then the counter is pushed past loopCount
        /// to pause it.
        /// </summary>
        private void HandleLoopFinished()
        {
            if (this.playDuration > 0)
            {
                if ((DateTime.Now - this.startTime).TotalSeconds > this.playDuration)
                {
                    this.currentLoop = this.loopCount + 1;
                }
            }
            else
            {
                this.currentLoop++;
            }

            if (this.currentLoop <= this.loopCount)
            {
                this.targetEntity.RewindCurrentAnim();
            }
            else
            {
                this.targetEntity.PauseCurrentAnim();
            }
        }
    }
}
