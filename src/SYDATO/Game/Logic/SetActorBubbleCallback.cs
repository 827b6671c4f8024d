namespace SYDATO.Game.Logic

{
	/// <summary>
	/// Callback to set the bubble on the actor, either by icon definition or
	/// by icon name.
	/// </summary>
	public class SetActorBubbleCallback : IJobCallback
	{
		private string iconName;
        private IconDefinition icon;


		public SetActorBubbleCallback(string iconName)
		{
			this.iconName = iconName;
		}

        public SetActorBubbleCallback(IconDefinition icon)
        {
            this.icon = icon;
            if (icon != null) { iconName = icon.Name; }
        }


		public virtual bool Do(ActorBrain theBrain)
		{
            if (icon != null) {
                theBrain.Logic.SetActorBubble(theBrain, icon);
            } else {
                theBrain.Logic.SetActorBubble(theBrain, iconName); 
            }
			return true;
		}
	}
}
