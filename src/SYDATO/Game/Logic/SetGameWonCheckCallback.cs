

namespace SYDATO.Game.Logic

{
	/// <summary>
	/// A simple callback to set whether or not game won should be checked.
	/// </summary>
	public class SetGameWonCheckCallback : IJobCallback
	{
		private bool enableFlag;

		
		public SetGameWonCheckCallback(bool enable)
		{
			this.enableFlag = enable;
		}
		
		
		#region IJobCallback implementation
		
		public virtual bool Do(ActorBrain theBrain)
		{
			theBrain.Logic.IsGameWonCheckEnabled = enableFlag;
			return true;
		}
		
		#endregion
	}
}
