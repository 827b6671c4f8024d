using UnityEngine;





namespace SYDATO.Game.Logic

{
	/// <summary>
	/// Callback to set an objects lock state.
	/// </summary>
	public class SetObjectLockedCallback : IJobCallback
	{
		private GameEntity targetEntity;
		private bool isLockedFlag;


		/// <param name="targetEntity">
		/// The entity to set the locked status on.
		/// </param>
		/// <param name="isLockedFlag">
		/// True if the entity should be locked, otherwise it will be unlocked.
		/// </param>
		public SetObjectLockedCallback(GameEntity targetEntity, bool isLockedFlag)
		{
			this.targetEntity = targetEntity;
			this.isLockedFlag = isLockedFlag;
		}


		#region IJobCallback implementation
		//This class is used as a callback from other jobs.

		public virtual bool Do(ActorBrain theBrain)
		{
			if (targetEntity != null) {
				targetEntity.IsLocked = isLockedFlag;
			}

			return true;
		}

		#endregion
	}
}
