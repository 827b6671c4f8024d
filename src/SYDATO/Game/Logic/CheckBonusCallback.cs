namespace SYDATO.Game.Logic

{
	/// <summary>
	/// A callback that checks whether the bonus score was achieved. If so,
	/// the bonus animation is played with a heavy shout, otherwise the 
	/// normal animation with the specified shout. The first call adds the
	/// animation job and returns false; later calls return true.
	/// </summary>
	public class CheckBonusCallback : IJobCallback
	{
		private ShoutCategory shoutCategory;
		private bool finished = false;
		private string animName;
		private string bonusAnimName;


		public CheckBonusCallback(
			string animName, string bonusAnimName, ShoutCategory shoutCategory)
		{
			finished = false;
			this.animName = animName;
			this.bonusAnimName = bonusAnimName;
			this.shoutCategory = shoutCategory;
		}


		#region IJobCallback implementation
		//This class is used as a callback from other jobs.

		public virtual bool Do(ActorBrain theBrain)
		{
			if (!finished) {
				finished = true;
				string useAnim = animName;
				if (theBrain.Logic.TheGameScore.HasAchievedBonus) {
					shoutCategory = ShoutCategory.Heavy;
					useAnim = bonusAnimName;
				}
				ActionJob anim = ActionJob.Create(theBrain.Entity, useAnim, false, false);
				theBrain.AddJob(anim);
				theBrain.Logic.SetNeighborShoutHeadAnim(shoutCategory);
				return false;
			}
			return true;
		}

		#endregion
	}
}
