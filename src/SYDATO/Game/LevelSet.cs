/*
 * Extends DescriptionSet for levels: each key is a scene name, and each record's IntegerData is
 * the number of coins available in that level. Sets form a chain through NextLevelSet, and each
 * set has coin and score thresholds. The unlocked flag is not serialized. It starts false on a new
 * instance and holds whatever RefreshLockedState or the setter last stored.
 */
using System;
using System.Linq;
using RotaryHeart.Lib.SerializableDictionary;
using UnityEngine;

namespace SYDATO.Game
{
	/// <summary>
	/// LevelSet is a DescriptionSet, where each entry has a Coin Count which represents the maximum number of Coins obtainable in
	/// the corresponding level. A LevelSet refers to the next level set and holds the coins and score needed to unlock it.
	/// </summary>
	public class LevelSet : DescriptionSet
	{
		private const string SceneNamePrefix = "level_";
		private const char SplitChar = '_';

		[Header("LevelSet Chaining and Unlocking")] 
		[SerializeField] 
		private LevelSet _nextLevelSet;

		[SerializeField]
		private int minCoinsToUnlock;

		[SerializeField] 
		private int minScoreToUnlock;
		
		[NonSerialized]
		private bool _isUnlocked;

		#region Properties
		
		public string[] SceneNames
		{
			// Builds a new array on each call from the dictionary keys, in dictionary order.
			get { return (descriptions == null ? new string[0] : descriptions.Keys.ToArray()); }
		}
		
		public string[] LevelNames
		{
			get { return SceneNames; }
		}

		public int LevelCount
		{
			get { return descriptions == null ? 0 : descriptions.Keys.Count; }
		}

		public LevelSet NextLevelSet
		{
			get { return _nextLevelSet; }
		}
		
		public bool IsUnlocked
		{
			get { return _isUnlocked; }
			set { _isUnlocked = value; }
		}
		#endregion
		
		/// <summary>
		/// Both thresholds are inclusive and both must be met: 10 coins against a minimum of 10,
		/// but a score of 500 against a minimum of 600, leaves the set locked.
		/// </summary>
		public void RefreshLockedState(int coins, int score)
		{
			this._isUnlocked = (coins >= minCoinsToUnlock && score >= minScoreToUnlock);
		}
		
		public int GetAchievableCoins(string levelName)
		{
			DescriptionRecord s1;
			if (descriptions != null && descriptions.TryGetValue(levelName, out s1))
			{
				return s1.IntegerData;
			}
			
			return 0;
		}
		
		public int GetTotalAchievableCoins()
		{
			if (descriptions == null)
			{
				return 0;
			}
			
			var coinsSum = 0;
			foreach (var recs in descriptions.Values)
			{
				// Sums IntegerData over all records, for example levels worth 3, 5 and 2 coins
				// give 10.
				coinsSum += recs.IntegerData;
			}
			
			return coinsSum;
		}

		public int GetMinCoinsToUnlock()
		{
			return minCoinsToUnlock;
		}

		public int GetMinScoreToUnlock()
		{
			return minScoreToUnlock;
		}

		/// <summary>
		/// Unknown level names are ignored; no record is created.
		/// </summary>
		public void SetAchievableCoins(string levelName, int newValue)
		{
			DescriptionRecord s1;
			if (descriptions != null && descriptions.TryGetValue(levelName, out s1))
			{
				s1.IntegerData = newValue;
			}
		}

		public bool ContainsLevelName(string levelName)
		{
			if (LevelCount == 0)
            {
                return false;
            }

            return descriptions.Keys.Contains(levelName, System.StringComparer.InvariantCultureIgnoreCase);
		}

		public bool TrySanitizeSceneName(string fatName, out string sanitizedName)
		{
			sanitizedName = string.Empty;
			// Lowercased first, so the prefix check and the result ignore case.
			fatName = fatName.ToLowerInvariant();
			// The name must be longer than the prefix, so "level_" alone fails. The result keeps
			// the first two underscore-separated parts: "Level_03_Forest" gives "level_03".
			// Passing the prefix check guarantees at least two parts.
			if (fatName.Length > SceneNamePrefix.Length && fatName.StartsWith(SceneNamePrefix))
			{
				String[] split = fatName.Split(SplitChar);
				if (split.Length > 0)
				{
					sanitizedName = split[0] + "_" + split[1];
					return true;
				}
			}

			return false;
		}
	} // class
} // namespace
