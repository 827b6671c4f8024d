/*
 * Holds an ordered array of level sets and answers level questions across all of them as one flat
 * sequence. Level names are gathered by concatenating each set's names in array order, and that
 * combined list drives the first, last and next level lookups. Unlock state belongs to each set,
 * so a level counts as unlocked when the first set containing its name is unlocked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SYDATO.Core;
using UnityEngine;

namespace SYDATO.Game
{
    public class LevelSetSequence : ScriptableObject
    {
        [SerializeField]
        private LevelSet[] _levelSets;

        #region Properties

        public System.Collections.ObjectModel.ReadOnlyCollection<LevelSet> LevelSets
        {
            get => new System.Collections.ObjectModel.ReadOnlyCollection<LevelSet>(_levelSets);
        }

        /// <summary>
        /// Adds up each set's own count, and gives 0 when the array is null or empty.
        /// </summary>
        public int LevelCount
        {
            get
            {
                if (_levelSets == null || _levelSets.Length == 0)
                    return 0;

                var levelCount = 0;
                foreach (var levelSet in _levelSets)
                    levelCount += levelSet.LevelCount;

                return levelCount;
            }
        }

        /// <summary>
        /// The season properties return the set at positions 0 to 3, or null when the array holds
        /// fewer sets than that position needs.
        /// </summary>
        public LevelSet FirstSeason
        {
            get
            {
                if (_levelSets.Length == 0)
                    return null;
                else
                    return _levelSets[0];
            }
        }

        public LevelSet SecondSeason
        {
            get
            {
                if (_levelSets.Length <= 1)
                    return null;
                else
                    return _levelSets[1];
            }
        }

        public LevelSet ThirdSeason
        {
            get
            {
                if (_levelSets.Length <= 2)
                    return null;
                else
                    return _levelSets[2];
            }
        }

        public LevelSet FourthSeason
        {
            get
            {
                if (_levelSets.Length <= 3)
                    return null;
                else
                    return _levelSets[3];
            }
        }

        /// <summary>
        /// Needs at least one level name across all sets, because it indexes the combined list
        /// directly.
        /// </summary>
        public string FirstLevelName
        {
            get
            {
                return GetAllLevelNames()[0];
            }
        }

        public string LastLevelName
        {
            get
            {
                var levelNames = this.GetAllLevelNames();
                return levelNames[levelNames.Length - 1];
            }
        }

        #endregion

        #region Public Interface

        /// <summary>
        /// Names are added set by set in array order, and only sets whose IsUnlocked is true
        /// contribute.
        /// </summary>
        public string[] GetAllUnlockedLevelNames()
        {
            var levelNames = new List<string>();

            foreach (var levelSet in _levelSets.Where(delegate (LevelSet ls) { return ls.IsUnlocked; }))
                levelNames.AddRange(levelSet.LevelNames);

            return levelNames.ToArray();
        }

        public string[] GetAllLevelNames()
        {
            var levelNames = new List<string>();

            foreach (var levelSet in _levelSets)
                levelNames.AddRange(levelSet.LevelNames);

            return levelNames.ToArray();
        }

        /// <summary>
        /// The first set that contains the name decides the answer, and a name no set contains
        /// counts as locked.
        /// </summary>
        public bool IsLevelUnlocked(string levelName)
        {
            foreach (var ls in _levelSets)
            {
                if (ls.ContainsLevelName(levelName))
                    return ls.IsUnlocked;
            }
            return false;
        }

        /// <summary>
        /// A null or empty name starts the sequence at the first name of the first set. The loop
        /// stops before the final entry, so the last level and unknown names both give null. For
        /// example, with combined names A, B and C, the input "b" matches at index 1 regardless of
        /// case and returns C, while "C" returns null.
        /// </summary>
        public string GetNextLevelName(string levelName)
        {
            if (String.IsNullOrEmpty(levelName))
                return _levelSets[0].LevelNames[0];

            var levelNames = this.GetAllLevelNames();

            for (int i = 0; i < levelNames.Length - 1; ++i)
            {
                if (levelNames[i].EqualsIgnoreCase(levelName))
                    return levelNames[Mathf.Min(levelNames.Length - 1, i + 1)];
            }
            return null;
        }

        /// <summary>
        /// Returns the first set in array order that contains the name, or null when none does.
        /// </summary>
        public LevelSet GetLevelSet(string levelName)
        {
            if (_levelSets == null || _levelSets.Length == 0)
                return null;

            foreach (var ls in _levelSets)
            {
                if (ls.ContainsLevelName(levelName))
                    return ls;
            }

            return null;
        }

        /// <summary>
        /// Each set is asked in turn, and the first non-null record is returned.
        /// </summary>
        public DescriptionRecord GetDescriptionByName(string levelName)
        {
            if (_levelSets == null || _levelSets.Length == 0)
                return null;

            foreach (var ls in _levelSets)
            {
                var descrRecord = ls.GetDescriptionByName(levelName);
                if (descrRecord != null)
                    return descrRecord;
            }

            return null;
        }

        #endregion
    }
}
