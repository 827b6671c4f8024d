/*
 * Keeps one level's play record: counters that go up by one, best coins and score and best solve
 * time that change only when improved, and a last-played stamp stored as a long. RefreshFrom
 * merges another record for the same level field by field, keeping the better value of each, so
 * merging never lowers a counter or a best value.
 */
namespace SYDATO.Game {

using System;
using SYDATO.Core;

  [Serializable]
  public class PlayedLevelStats {
    private string _levelName;
    private int _timesPlayed;
    private int _timesSolved;
    private int _timesPerfect;
    private int _maxCoinsAchieved;
    private int _maxScoreAchieved;
    private float _minSolveTime;
    /// <summary>
    /// Holds the long from DateTime.ToBinary; LastPlayedTime converts it both ways.
    /// </summary>
    private long _lastPlayedTime;

    public PlayedLevelStats(string levelName) {
      _levelName = levelName;
      // Reset also sets the min-time sentinel and the current time, so a new record starts in the
      // same state as a reset one.
      Reset();
    }

    // getters:

    public string LevelName { get { return _levelName; } }
    public int TimesPlayed { get { return _timesPlayed; } }
    public int TimesSolved { get { return _timesSolved; } }
    public int TimesPerfect { get { return _timesPerfect; } }

    public int MaxCoinsAchieved {
      get { return _maxCoinsAchieved; }
      // Only raises the stored value; assigning 40 when 55 is stored is ignored.
      set { if (value > _maxCoinsAchieved) { _maxCoinsAchieved = value; } }
    }
    public int MaxScoreAchieved {
      get { return _maxScoreAchieved; }
      set { if (value > _maxScoreAchieved) { _maxScoreAchieved = value; } }
    }
    public float MinSolveTime {
      get { return _minSolveTime; }
      // After Reset this holds float.MaxValue, so any positive time below it is taken; zero or
      // negative times are ignored.
      set { if (value > 0 && value < _minSolveTime) { _minSolveTime = value; } }
    }
    public DateTime LastPlayedTime {
      get { return DateTime.FromBinary(_lastPlayedTime); }
      set {
        long newTime = value.ToBinary();
        // The stamp moves only when the new binary value is larger, so assigning a smaller one
        // leaves it unchanged.
        if (newTime > _lastPlayedTime) {
          _lastPlayedTime = newTime;
        }
      }
    }
    public void Reset() {
      _timesPlayed = 0;
      _timesSolved = 0;
      _timesPerfect = 0;
      _maxCoinsAchieved = 0;
      _maxScoreAchieved = 0;
      // float.MaxValue marks "no solve time yet" and is what MinSolveTime returns until a positive
      // time is set.
      _minSolveTime = float.MaxValue;
      _lastPlayedTime = DateTime.Now.ToBinary();
    }

    public bool RefreshFrom(PlayedLevelStats newStats) {
      // Merges only records whose level names match ignoring case; otherwise returns false and
      // changes nothing.
      if (newStats == null || !_levelName.EqualsIgnoreCase(newStats._levelName)) {
        return false;
      }
      _timesPlayed = Math.Max(_timesPlayed, newStats._timesPlayed);
      _timesSolved = Math.Max(_timesSolved, newStats._timesSolved);
      _timesPerfect = Math.Max(_timesPerfect, newStats._timesPerfect);
      _maxCoinsAchieved = Math.Max(_maxCoinsAchieved, newStats._maxCoinsAchieved);
      _maxScoreAchieved = Math.Max(_maxScoreAchieved, newStats._maxScoreAchieved);
      // Min against float.MaxValue keeps a copy with no solve time from replacing a real best
      // time.
      _minSolveTime = Math.Min(_minSolveTime, newStats._minSolveTime);
      // Goes through the setter so the stamp only advances.
      this.LastPlayedTime = newStats.LastPlayedTime;
      return true;
    }

    public void IncreaseTimesPlayed() {
      _timesPlayed += 1;
    }
    public void IncreaseTimesSolved() {
      _timesSolved += 1;
    }
    public void IncreaseTimesPerfect() {
      _timesPerfect += 1;
    }
  }

}
