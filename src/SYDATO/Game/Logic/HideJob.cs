/*
 * An EnterJob on a hideout with the "hide" action, falling back to "enter" when the base finds no
 * action name and the hideout offers "enter" for this actor. Once entered, the actor is marked
 * hidden; for the player, a mini game created for the hideout keeps the job running until it fails
 * or is gone. The mini game is then destroyed and a LeaveJob with "leave" is pushed. Stop destroys
 * a running mini game.
 */
using SYDATO.Game.MiniGames;

namespace SYDATO.Game.Logic
{
    // Enters a hideout and hides the actor in it.
    public class HideJob : EnterJob
    {
        private const string NameInternal = "HideJob";
        private const string HideAnimName = "hide";
        private const string EnterAnimName = "enter";

        private bool isPlaying;

        public override string Name
        {
            get { return NameInternal; }
        }

        private HideJob(GameEntity hideout)
            : base(hideout, HideAnimName)
        {
        }

        public static HideJob Create(GameEntity hideout)
        {
            return new HideJob(hideout);
        }

        protected override string GetActionName(ActorBrain theBrain)
        {
            string actionName = base.GetActionName(theBrain);
            if (actionName == null && this.targetEntity.HasActorAction(theBrain, EnterAnimName))
            {
                actionName = EnterAnimName;
            }
            return actionName;
        }

        public override bool Run(ActorBrain theBrain)
        {
            if (!this.isPlaying)
            {
                return base.Run(theBrain);
            }
            MiniGameBase hideGame = this.logic.CurrentMiniGame;
            if (hideGame != null && !hideGame.IsFailed)
            {
                // While the mini game runs and has not failed, the job reports itself unfinished
                // on every run.
                return false;
            }
            // The hide mini game failed (or is gone): the player comes out of the hideout.
            this.isPlaying = false;
            this.logic.DestroyMiniGame();
            theBrain.AddAndRunJob(LeaveJob.Create(this.targetEntity, "leave"));
            return false;
        }

        public override IActorJob Stop(ActorBrain brain)
        {
            if (this.isPlaying)
            {
                this.logic.DestroyMiniGame();
            }
            // Returning null means nothing is pushed back after a stop.
            return null;
        }

        // The player hides by playing the hideout's hide mini game, if it has one.
        protected override bool OnEntered(ActorBrain theBrain)
        {
            theBrain.Entity.IsHidden = true;
            // isPlaying stays false for actors other than the player, or when CreateMiniGame
            // returns null, and the method then returns true.
            this.isPlaying = theBrain.IsPlayer && this.logic.CreateMiniGame(theBrain, this.targetEntity) != null;
            return !this.isPlaying;
        }
    }
}
