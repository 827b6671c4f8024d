namespace SYDATO.Game.Logic

{
	/// <summary>
	/// A callback to tell the game camera to focus on the given focusable,
	/// optionally backing up the previous focus.
	/// </summary>
	public class SetGameCamFocusCallback : IJobCallback
	{
		private IFocusable focusable = null;
        private bool backupPrevious;

		
		public SetGameCamFocusCallback(IFocusable newFocusable, bool backupPrevious=false)
		{
			focusable = newFocusable;
            this.backupPrevious = backupPrevious;
		}
		
		
		#region IJobCallback implementation
		
		public virtual bool Do(ActorBrain theBrain)
		{
			theBrain.Logic.SetGameCamFocus(focusable, backupPrevious);

			return true;
		}
		
		#endregion
	}
}
