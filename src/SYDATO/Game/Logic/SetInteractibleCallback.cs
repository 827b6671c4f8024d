namespace SYDATO.Game.Logic

{
	/// <summary>
	/// A callback to set an is interactable state for an entity.
	/// </summary>
	public class SetInteractibleCallback : IJobCallback
	{
		private GameEntity targetEntity = null;
		private bool isInteractibeFlag = false;


		public SetInteractibleCallback(GameEntity targetEntity, bool interactible)
		{
			this.targetEntity = targetEntity;
			this.isInteractibeFlag = interactible;
		}


		#region IJobCallback implementation
		//This class is used as a callback from other jobs.
		
		public virtual bool Do(ActorBrain theBrain)
		{
			if (targetEntity != null) {
				targetEntity.IsInteractible = isInteractibeFlag;
			}
			return true;
		}
		
		#endregion
	}
}
