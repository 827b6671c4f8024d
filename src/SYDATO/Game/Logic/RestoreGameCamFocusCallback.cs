namespace SYDATO.Game.Logic

{
	/// <summary>
	/// A callback to restore the game camera to focus on its backup.
	/// </summary>
	public class RestoreGameCamFocusCallback : IJobCallback
	{
		public RestoreGameCamFocusCallback() { }
		
		
		#region IJobCallback implementation
		
		public virtual bool Do(ActorBrain theBrain)
		{
			theBrain.Logic.RestoreGameCamFocus();
			return true;
		}
		
		#endregion
	}
}
