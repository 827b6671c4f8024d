using UnityEngine;


namespace SYDATO.Game.Logic

{
	/// <summary>
	/// Callback to instantly set an objects hidden status.
	/// </summary>
	public class SetObjectHiddenCallback : IJobCallback
	{
		private GameEntity targetEntity;
		private bool isHiddenFlag;

		/// <param name="entity">
		/// The entity to set hidden status on.
		/// </param>
		/// <param name="isHiddenFlag">
		/// True if the object should be hidden, otherwise it will be visible
		/// </param>
		public SetObjectHiddenCallback(GameEntity entity, bool isHiddenFlag)
		{
			this.targetEntity = entity;
			this.isHiddenFlag = isHiddenFlag;
		}


		#region IJobCallback implementation
		//This class is used as a callback from other jobs.

		public virtual bool Do(ActorBrain theBrain)
		{
			if (targetEntity != null) {
				targetEntity.IsHidden = isHiddenFlag;
			}

			return true;
		}

		#endregion
	}
}
