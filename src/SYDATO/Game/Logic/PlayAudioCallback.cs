namespace SYDATO.Game.Logic

{
	/// <summary>
	/// A callback to play a sound effect by name, or a jingle.
	/// </summary>
	public class PlayAudioCallback : IJobCallback
	{
		private string sfxName;
		private JingleType jingle;
		private bool playJingle;


		public PlayAudioCallback(string sfxName)
		{
			this.sfxName = sfxName;
		}

		public PlayAudioCallback(JingleType jingle)
		{
			playJingle = true;
			this.jingle = jingle;
		}


		#region IJobCallback implementation
		//This class is used as a callback from other jobs.

		public virtual bool Do(ActorBrain theBrain)
		{
			if (playJingle) {
				theBrain.Logic.PlaySoundFx(jingle);
			} else {
				theBrain.Logic.PlaySoundFx(sfxName);
			}
			return true;
		}

		#endregion
	}
}
