

namespace SYDATO.Game.Logic

{
	/// <summary>
	/// A callback to activate or deactivate the trick cam for this brain's
	/// actor.
	/// </summary>
	public class ActivateTrickCamCallback : IJobCallback
	{
		private bool activate;
        private bool force;

		
		/// <param name="activateFlag">Set to true to prepare for a trick to occur,
		/// false to return camera to normal.</param>
		public ActivateTrickCamCallback(bool activateFlag, bool forceFlag=false)
		{
			activate = activateFlag;
            force = forceFlag;
		}
		
		
		#region IJobCallback implementation
		
		public virtual bool Do(ActorBrain theBrain)
		{
			if (activate) {
				theBrain.Logic.ActivateTrickCam(theBrain.Entity);
			} else {
				theBrain.Logic.DeactivateTrickCam(theBrain, force);
			}
			return true;
		}
		
		#endregion
	}
}
