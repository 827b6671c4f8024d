
using UnityEngine;


namespace SYDATO.Game.Logic

{
	/// <summary>
	/// A callback to activate or deactivate direct movement for a game actor.
	/// </summary>
	public class SetDirectMoveCallback : IJobCallback
	{
		private bool enableFlag;
		
		
		public SetDirectMoveCallback(bool enable)
		{
			this.enableFlag = enable;
		}
		
		
		#region IJobCallback implementation
		
		public virtual bool Do(ActorBrain theBrain)
		{
            if (enableFlag) {
                theBrain.ActivateDirectMove();
            } else {
                theBrain.DeactivateDirectMove();
            }
            
			return true;
		}
		
		#endregion
	}
}
