using UnityEngine;

using SYDATO.Game;


namespace SYDATO.Game.Logic

{
	/// <summary>
	/// A very simple callback that causes the target's logic controller to add
	/// noise to the noise manager.
	/// </summary>
	public class MakeNoiseCallback : IJobCallback
	{
		private int noiseLevel;

		public MakeNoiseCallback(int noiseValue)
		{
			noiseLevel = noiseValue;
		}

		#region IJobCallback implementation
		//This class is used as a callback from other jobs.
		
		public virtual bool Do(ActorBrain theBrain)
		{
			theBrain.Logic.TheNoiseManager.AddNoise(noiseLevel);

			return true; 
		}
		
		#endregion
	}
}
