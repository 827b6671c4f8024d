namespace SYDATO.Game.Logic

{
	/// <summary>
	/// A callback to trigger a tutorial, optionally focusing the game camera
	/// on the given focusable while backing up the previous focus.
	/// </summary>
	public class TriggerTutorialCallback : IJobCallback
	{
		private TutorialID id;
		private IFocusable cameraFocus;


		public TriggerTutorialCallback(TutorialID tutId, IFocusable camFocus)
		{
			id = tutId;
			cameraFocus = camFocus;
		}


		#region IJobCallback implementation

		public virtual bool Do(ActorBrain theBrain)
		{
			theBrain.Logic.TriggerTutorial(id, true);
			if (cameraFocus != null) {
				theBrain.Logic.SetGameCamFocus(cameraFocus, true);
			}
			return true;
		}
		
		#endregion
	}
}
