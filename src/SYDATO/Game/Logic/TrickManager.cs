/*
 * Counts how many distinct level tricks have been performed and how often each was played, using a
 * private copy of the given list. The coin maximum is the sum of the coins over all tricks.
 */
using System.Collections.Generic;
using UnityEngine;
using SYDATO.Core;

namespace SYDATO.Game.Logic
{
	public class TrickManager
	{
		public const int PerTrickPlayCountMax = 3;

		private int _numberOfTricksDone;
		private List<LevelTrick> _tricks;

		public TrickManager(List<LevelTrick> trickAssets)
		{
			_tricks = new List<LevelTrick>(trickAssets);
			Reset();

			_numberOfTricksDone = 0;
		}

		public List<LevelTrick> Tricks
		{
			get { return _tricks; }
		}

		public int TrickCount
		{
			get { return _tricks.Count; }
		}

		public int TricksDoneCount
		{
			get { return _numberOfTricksDone; }
		}

		public int CoinCountMax
		{
			get
			{
				int sum = 0;
				foreach (var trick in _tricks) sum += trick.CoinCount;
				return sum;
			}
		}

		public void Reset()
		{
			_numberOfTricksDone = 0;
			foreach (var trick in _tricks)
			{
				if (trick == null)
				{
					Debug.LogErrorFormat("TrickManager: <null> trick found and removed...");
				}
				else
				{
					trick.TimesPlayed = 0;
				}
			}
		}

		public LevelTrick GetTrickByName(string trickName)
		{
			foreach (var t in _tricks)
			{
				if (t.TrickName.EqualsIgnoreCase(trickName)) return t;
			}
			return null;
		}

		/// <summary>
		/// A non-dummy trick adds one to the done count only on its first play. A trick played five
		/// times ends with TimesPlayed 3 and is counted once.
		/// </summary>
		public void IncreaseTrickCount(LevelTrick trick)
		{
			if (trick.TimesPlayed == 0 && !trick.IsDummy)
			{
				_numberOfTricksDone++;
				Debug.LogFormat("TrickManager: played trick '{0}' ( #{1} )", trick.TrickName, trick.TimesPlayed + 1);
			}
			trick.TimesPlayed = Mathf.Min(trick.TimesPlayed + 1, PerTrickPlayCountMax);
		}
	}
}
