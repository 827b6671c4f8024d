/*
 * Creates a placeholder trick with no coins, no rage and no laugh, that plays the jingle at once
 * and reports itself as a dummy.
 */
using UnityEngine;

namespace SYDATO.Game
{
	public class DummyTrick : LevelTrick
	{
		/// <summary>
		/// This is a new one-argument overload, not an override of the base Initialize. It returns
		/// this so that it can be chained after CreateInstance.
		/// </summary>
		public DummyTrick Initialize(string name)
		{
			this._trickName = name;
			this._coinCount = 0;
			this._rageValue = 0;
			this.LaughLevel = Logic.LaughLevel.None;
			this.PlayJingle = true;
			StartTime = 0.0f;
			return this;
		}

		public override bool IsDummy
		{
			get { return true; }
		}
	}
}
