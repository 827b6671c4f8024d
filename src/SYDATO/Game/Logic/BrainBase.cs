/*
 * Abstract base for brain components: Awake caches LogicController.Instance, which overriding
 * Awake methods must keep by calling base.
 */
using UnityEngine;

using SYDATO.Core;

namespace SYDATO.Game.Logic
{
	public abstract class BrainBase : MonoBehaviour
	{
		[SerializeField]
		protected bool debugOutput;

		protected LogicController _logic;

		public abstract void Tick();

		#region Callbacks

		public virtual void Awake()
		{
			_logic = LogicController.Instance;
		}

		#endregion

		#region Public

		public LogicController Logic { get { return _logic; } }

		#endregion
	}
}
