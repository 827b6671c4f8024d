/*
 * The first Run stops the victim and starts a countdown. Later runs return false while the
 * attacker still locks this victim and ticks remain. The job then clears the fight state on both
 * sides, signals its end and, for the player only, decreases the life counter.
 */
namespace SYDATO.Game.Logic
{
    // The victim's side of a fight: holds still until the attacker lets go, then the player loses a life.
    public class DieJob : JobBase
    {
        private const string NameInternal = "DieJob";
        private const float MaxFightSeconds = 10f;

        public override string Name
        {
            get { return NameInternal; }
        }

        private ActorBrain attacker;
        private bool isStarted;
        private int ticksLeft;

        private DieJob(ActorBrain attacker)
            : base(false)
        {
            this.attacker = attacker;
            this.isStarted = false;
        }

        public static DieJob Create(ActorBrain attacker)
        {
            return new DieJob(attacker);
        }

        public override bool Run(ActorBrain theBrain)
        {
            if (!this.isStarted)
            {
                this.isStarted = true;
                theBrain.DeactivateDirectMove();
                theBrain.StopMovement();
                // Example: with 0.1 s ticks, 10 seconds gives 100 ticks, so the wait ends after at
                // most that many runs.
                this.ticksLeft = this.logic.ConvertSecondsToLogicTicks(MaxFightSeconds);
                if (theBrain.IsPlayer)
                {
                    this.logic.PlaySoundFx(JingleType.Caught);
                }
            }

            // The counter is decremented only while the attacker still holds this victim, because
            // && stops at the first false test.
            if (this.attacker != null && this.attacker.LockingEntity == theBrain.Entity && --this.ticksLeft > 0)
            {
                return false;
            }

            theBrain.IsFighting = false;
            theBrain.LockingEntity = null;
            // The attacker's lock is cleared only if it still points here, so a lock on another
            // entity is kept.
            if (this.attacker != null && this.attacker.LockingEntity == theBrain.Entity)
            {
                this.attacker.LockingEntity = null;
            }
            this.SignalOnJobFinished(theBrain);

            if (theBrain.IsPlayer)
            {
                this.logic.DecreaseLifesCounter();
            }
            return true;
        }
    }
}
