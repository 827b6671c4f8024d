namespace SYDATO.Game.Logic
{
    // Enters a hideout and hides the actor in it.
    public class HideJob : EnterJob
    {
        private const string NameInternal = "HideJob";
        private const string HideAnimName = "hide";
        private const string EnterAnimName = "enter";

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

        protected override void OnEntered(ActorBrain theBrain)
        {
            theBrain.Entity.IsHidden = true;
        }
    }
}
