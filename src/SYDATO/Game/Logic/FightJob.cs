/*
 * Run moves through Start, WaitForOpponent and Finish. Start stops the attacker and starts a
 * countdown for the opponent. The wait ends when the opponent is fighting or the ticks run out,
 * and the fight action runs only in the first case. Afterwards the job clears its lock and keeps
 * returning false while the opponent is still fighting; only then does it clear its own fighting
 * flag and signal its end.
 */
namespace SYDATO.Game.Logic
{
    // The attacker's side of a fight: makes the opponent die (through its "die" trigger) and plays the fight action on it.
    public class FightJob : JobBase
    {
        private const string NameInternal = "FightJob";
        private const string FightActionName = "fight";
        private const string DieTriggerName = "die";
        private const float OpponentWaitSeconds = 3f;

        public override string Name
        {
            get { return NameInternal; }
        }

        private enum FightJobState { Start, WaitForOpponent, Finish }

        private ActorBrain opponent;
        private FightJobState state;
        private int ticksLeft;

        private FightJob(ActorBrain opponent)
            : base(false)
        {
            this.opponent = opponent;
            this.state = FightJobState.Start;
        }

        public static FightJob Create(ActorBrain opponent)
        {
            return new FightJob(opponent);
        }

        public override bool Run(ActorBrain theBrain)
        {
            // With no opponent, the switch is skipped; the null test below then lets the job
            // finish at once.
            if (this.opponent == null)
            {
                this.state = FightJobState.Finish;
            }

            switch (this.state)
            {
                case FightJobState.Start:
                    theBrain.DeactivateDirectMove();
                    theBrain.StopMovement();
                    this.logic.TheTriggerHandler.CauseTrigger(DieTriggerName, this.opponent, theBrain.Entity);
                    // Example: at ten ticks a second, the 3 second wait is 30 ticks.
                    this.ticksLeft = this.logic.ConvertSecondsToLogicTicks(OpponentWaitSeconds);
                    this.state = FightJobState.WaitForOpponent;
                    return false;

                case FightJobState.WaitForOpponent:
                    // The job keeps waiting while the opponent has not started fighting and ticks
                    // remain; once either ends the wait, it moves on.
                    if (!this.opponent.IsFighting && --this.ticksLeft > 0)
                    {
                        return false;
                    }
                    this.state = FightJobState.Finish;
                    // If the wait timed out with the opponent not fighting, no action runs and the
                    // job goes straight to the release below.
                    if (this.opponent.IsFighting && this.opponent.Entity.HasActorAction(theBrain, FightActionName))
                    {
                        ActionJob fightAction = ActionJob.Create(this.opponent.Entity, FightActionName, false, false);
                        if (fightAction != null)
                        {
                            theBrain.AddAndRunJob(fightAction);
                            return false;
                        }
                    }
                    break;
            }

            // letting go ends the opponent's DieJob; stay fighting until it has ended
            theBrain.LockingEntity = null;
            if (this.opponent != null && this.opponent.IsFighting)
            {
                return false;
            }
            theBrain.IsFighting = false;
            this.SignalOnJobFinished(theBrain);
            return true;
        }
    }
}
