using UnityEngine;
using SYDATO.Core;
using SYDATO.Game.Logic;

namespace SYDATO.Game
{
	/// <summary>
	///  an unknown entity on a level room
	/// </summary>
	public class UnknownEntity : GameEntity
	{
        protected override void Awake()
        {
            base.Awake();
            _class = ObjectClass.Unknown;
        }
    }
}
