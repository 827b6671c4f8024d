/*
 * Wraps a player action around a child job over two Run calls. The first Run sets the move type to
 * Walk when sneaking or Run otherwise, queues and runs the child job, shows the action text as
 * status and returns false; the next Run finishes. Finishing and Stop both go through
 * StopInternal, which returns to normal music.
 */
using UnityEngine;

namespace SYDATO.Game.Logic
{
    public class PlayerActionJob : JobBase
    {
        private const string NameInternal = "PlayerActionJob";

        #region Properties
        public override string Name
        {
            get { return NameInternal; }
        }
        #endregion Properties

        private JobBase childJob;
        private string actionText;
        private bool isInitialized;
        private bool playStopSound;
        private bool enableSneak;

        private PlayerActionJob(JobBase theJob, string actionText, bool sneaking, bool playStopSound)
            : base(true)
        {
            this.playStopSound = playStopSound;
            this.actionText = actionText;
            this.childJob = theJob;
            this.enableSneak = sneaking;
            this.isInitialized = false;
        }

        public static PlayerActionJob Create(JobBase theJob, string actionText, bool sneaking, bool playStopSound)
        {
            return new PlayerActionJob(theJob, actionText, sneaking, playStopSound);
        }

        public override bool Run(ActorBrain thisBrain)
        {
            if (this.isInitialized == false)
            {
                thisBrain.SetMoveType(this.enableSneak ? MoveType.Walk : MoveType.Run);

                thisBrain.AddAndRunJob(this.childJob);

                this.logic.SetStatusText(this.actionText);

                this.isInitialized = true;
                return false;
            }
            else
            {
                this.StopInternal(thisBrain);
                this.SignalOnJobFinished(thisBrain);

                return true;
            }
        }

        public override IActorJob Stop(ActorBrain theBrain)
        {
            this.StopInternal(theBrain);

            if (this.playStopSound)
            {
                // The interrupt jingle is played only on Stop, never on normal completion.
                this.logic.PlaySoundFx(JingleType.ActionInterrupt);
            }

            return null;
        }

        private void StopInternal(ActorBrain theBrain)
        {
            this.logic.PlayMusic(MusicType.Normal, false);
        }
    }
}
