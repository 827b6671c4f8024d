using UnityEngine;

using SYDATO.Game;


namespace SYDATO.Game.Logic

{
	/// <summary>
	/// A simple callback which changes the sprite layer an entity is drawn on.
	/// </summary>
	public class SetSpriteLayerCallback : IJobCallback
	{
		private GameEntity targetEntity;
		private int newDrawLayer;

		public SetSpriteLayerCallback(GameEntity targetEntity, int drawLayer)
		{
			this.targetEntity = targetEntity;
			this.newDrawLayer = drawLayer;
		}


		#region IJobCallback implementation
		//This class is used as a callback from other jobs.
		public virtual bool Do(ActorBrain theBrain)
		{
			theBrain.Logic.SetSpriteLayer(targetEntity, newDrawLayer);
			return true;
		}
		
		#endregion
	}
}
