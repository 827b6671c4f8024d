/*
 * Holds a player's save state: intro and outro flags, one PlayedLevelStats per level name, and the
 * names of completed tutorials. Both lists stay null until first written, so each reader checks
 * for null and returns zero, null or an empty list. Level records are matched by name ignoring
 * case and replaced at the same position, and GetLevelStats hands out copies of the list rather
 * than the stored one. Tutorials are stored as enum names and parsed back ignoring case.
 */
namespace SYDATO.Game {

  using System.Collections.Generic;
  using System;
  using System.Linq;
  using SYDATO.Core;
  using SYDATO.Game.Logic;

  [Serializable]
  public class SaveGameData {

    public int Version = 1;
    public string PlayerName = "Woody";

    public bool HasWatchedIntro = false;
    public bool HasWatchedOutro = false;
    private List<PlayedLevelStats> levelStats = null;
    private List<string> completedTutorials = null;

    public int LevelStatsCount {
      get { return levelStats == null ? 0 : levelStats.Count; }
    }

    public PlayedLevelStats GetPlayedLevelData(string levelName) {
      if (levelStats == null || levelStats.Count == 0) {
        return null;
      }
      // Returns the first record whose name matches ignoring case, or null when none does.
      return levelStats.FirstOrDefault(ln => ln.LevelName.EqualsIgnoreCase(levelName));
    }

    public List<PlayedLevelStats> GetLevelStats(bool levelNameSorted = false) {
      if (levelStats == null) {
        return new List<PlayedLevelStats>();
      }
      if (!levelNameSorted) {
        // A new list on each call, so callers may add or remove entries without changing the save;
        // the records inside are the same objects.
        return new List<PlayedLevelStats>(levelStats);
      }
      return SortByName(new List<PlayedLevelStats>(levelStats));
    }

    public void GetTotalCoinsAndScore(out int coins, out int score) {
      coins = score = 0;
      if (levelStats != null && levelStats.Count > 0) {
        foreach (PlayedLevelStats ld in levelStats) {
          coins += ld.MaxCoinsAchieved;
          score += ld.MaxScoreAchieved;
        }
      }
    }

    public void GetCoinsAndScoreSumsForLevels(out int coins, out int score, params string[] levelNames) {
      coins = score = 0;
      if (levelStats != null && levelStats.Count > 0) {
        foreach (PlayedLevelStats ld in levelStats) {
          // Unlike the other lookups, this match is exact and case-sensitive, so "Level1" in
          // levelNames does not count a record named "level1".
          if (Array.IndexOf(levelNames, ld.LevelName) >= 0) {
            coins += ld.MaxCoinsAchieved;
            score += ld.MaxScoreAchieved;
          }
        }
      }
    }

    public void SetPlayedLevelData(PlayedLevelStats newData) {
      if (newData == null || string.IsNullOrEmpty(newData.LevelName)) {
        return;
      }
      // The first record ever stored creates the list.
      if (levelStats == null) {
        levelStats = new List<PlayedLevelStats>();
        levelStats.Add(newData);
        return;
      }
      // Replacing at the found index keeps the list order; a name not yet present is appended at
      // the end.
      int idx = levelStats.FindIndex(ld => ld.LevelName.EqualsIgnoreCase(newData.LevelName));
      if (idx >= 0) {
        levelStats.RemoveAt(idx);
        levelStats.Insert(idx, newData);
      }
      else {
        levelStats.Add(newData);
      }
    }

    /// <summary>
    /// Returns true if the tutorial is already recorded, ignoring case; otherwise adds it when
    /// setCompleted is true and returns false, so the first completing call returns false and later
    /// calls return true.
    /// </summary>
    public bool CheckTutorialCompleted(TutorialID id, bool setCompleted) {
      string tutId = id.ToString();
      if (completedTutorials == null) {
        completedTutorials = new List<string>();
      }
      else {
        foreach (string ct in completedTutorials) {
          if (tutId.EqualsIgnoreCase(ct)) {
            return true;
          }
        }
      }
      if (setCompleted) {
        completedTutorials.Add(tutId);
      }
      return false;
    }

    public List<TutorialID> GetCompletedTutorials() {
      if (completedTutorials == null || completedTutorials.Count == 0) {
        return new List<TutorialID>();
      }
      // Stored names are parsed back ignoring case, and duplicates are dropped.
      return completedTutorials.ConvertAll(ct => (TutorialID)Enum.Parse(typeof(TutorialID), ct, true)).Distinct().ToList();
    }

    public void SetCompletedTutorials(List<TutorialID> tuts) {
      if (completedTutorials != null) {
        ClearCompletedTutorials();
      }
      // Duplicates are removed before the names are stored; the new list replaces the old one.
      completedTutorials = tuts.Distinct().ToList().ConvertAll(t => t.ToString());
    }

    public void ClearCompletedTutorials() {
      if (completedTutorials != null) {
        completedTutorials.Clear();
      }
    }

    private List<PlayedLevelStats> SortByName(List<PlayedLevelStats> unsorted, bool reverse = false) {
      if (unsorted == null || unsorted.Count <= 1) {
        return unsorted;
      }
      // OrderBy on the name uses the default string comparer, which is culture-sensitive.
      return reverse ? unsorted.OrderByDescending(ld => ld.LevelName).ToList() : unsorted.OrderBy(ld => ld.LevelName).ToList();
    }
  }
}
