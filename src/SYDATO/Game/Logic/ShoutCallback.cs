namespace SYDATO.Game.Logic

{
	public class ShoutCallback : IJobCallback
	{
		private ShoutCategory category;


		public ShoutCallback(ShoutCategory category)
		{
			this.category = category;
		}


		#region IJobCallback implementation
		//This class is used as a callback from other jobs.

		public virtual bool Do(ActorBrain theBrain)
		{
			theBrain.Logic.SetNeighborShoutHeadAnim(category);
			return true;
		}

		#endregion
	}
}
