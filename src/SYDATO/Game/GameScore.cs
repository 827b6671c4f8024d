/*
 * Holds one level's running score as plain counters and works out every score figure from them on
 * each read, so no cached value needs refreshing. Setters and Increase methods change a counter
 * and then raise OnScoreChanged with this object, unless notifications are paused. Changes made
 * while paused are not replayed, so callers batch updates between PauseNotifications and
 * UnPauseNotifications(true). Set MaxCoins before CoinCount, because the coin setter caps at the
 * current maximum. Game time is stored as logic ticks and converted to seconds through
 * LogicController.
 */
using SYDATO.Game.Logic;
using System;
using UnityEngine;

namespace SYDATO.Game {

	public class GameScore {

		public const int LifesMax = 3;
		public const int RageBonusThreshold = 100000;
		private const int PerBonusAchievedScore = 1000;
		private const int PerfectAchievedScore = 5000;
		private const int PerCoinScore = 1000;
		private const int MaxTimeScore = 500000;
		private const float MinTimeSeconds = 10f;
		private const float MaxTimeSeconds = 900f;
		private const int PerLifeScore = 1000;

		private int _coinCount;
		private int _maxCoins;
		private int _minCoins;
		private int _tricksDoneCount;
		private int _bonusCount;
		private int _maxTricks;
		private int _livesCount;
		private int _rageLevel;
		private int _highScore;
		private int _gameTimeTicks;
		private float _respawnTime;

		public event Action<GameScore> OnScoreChanged;

		public GameScore() {
			Reset();
		}

		public int MaxCoins {
			get { return _maxCoins; }
			set {
				_maxCoins = value;
				NotifySubscribers();				
			}
		}

		public int MinCoins {
			get { return _minCoins; }
			set {
				_minCoins = value;
				NotifySubscribers();
			}
		}

		public int CoinCount {
			get { return _coinCount; }
			set {
				// Capped at the current maximum: with MaxCoins 0, as after Reset, setting 5 stores
				// 0.
				_coinCount = Mathf.Min(_maxCoins, value);
				NotifySubscribers();				
			}
		}

		public int CoinsMissingCount
		{
			// Goes negative once more than the minimum is collected, which is why the test below
			// uses <= 0.
			get { return _minCoins - _coinCount; }
		}

		public int TricksDoneCount {
			get { return _tricksDoneCount; }
		}

		public int LivesCount {
			get { return _livesCount; }
			set {
				_livesCount = value;
				NotifySubscribers();				
			}
		}

		public int MaxTricks {
			get { return _maxTricks; }
			set {
				_maxTricks = value;
				NotifySubscribers();				
			}
		}

		public int RageLevel {
			get { return _rageLevel; }
			set {
				_rageLevel = value;
				NotifySubscribers();				
			}
		}

		public float GameTimeSeconds {
			get { return LogicController.Instance.ConvertLogicTicksToSeconds(_gameTimeTicks); }
		}

		public int GameTimeTicks {
			get { return _gameTimeTicks; }
			set { _gameTimeTicks = value; }
		}

		public float RageLevelNormalized {
			// Not clamped: a level of 50000 gives 0.5 and 150000 gives 1.5.
			get { return _rageLevel / ((float)RageBonusThreshold); }
		}

		public bool HasAchievedMinCoins {
			get { return CoinsMissingCount <= 0; }
		}

		public bool HasAchievedBonus {
			get { return _bonusCount > 0; }
		}

		public bool HasAchievedPerfect {
			// Also true when both are zero, as right after Reset, so PerfectScore is then 5000.
			get { return _coinCount == _maxCoins; }
		}

		public int BonusCount {
			get { return _bonusCount; }
		}

		public int BonusScore {
			get { return PerBonusAchievedScore * _bonusCount; }
		}

		public int PerfectScore {
			get { return HasAchievedPerfect ? PerfectAchievedScore : 0; }
		}

		public int LivesScore {
			get { return _livesCount * PerLifeScore; }
		}

		public int CoinScore {
			get { return _coinCount * PerCoinScore; }
		}

		public int TimeScore {
			// Fewer seconds score higher: 100 seconds gives 500000/100 = 5000, anything under 10
			// seconds gives 50000, and 1000 seconds clamps to 900 and rounds to 556.
			get { return Mathf.RoundToInt(MaxTimeScore / Mathf.Clamp(GameTimeSeconds, MinTimeSeconds, MaxTimeSeconds)); }
		}

		public int TotalScore {
			get { return CoinScore + LivesScore + BonusScore + PerfectScore + TimeScore; }
		}

		public void IncreaseCoinCount(int count = 1) {
			// Adds without the MaxCoins cap that the CoinCount setter applies.
			_coinCount += count;
			NotifySubscribers();
		}

		public void SetTricksDoneCount(int newCount) {
			_tricksDoneCount = newCount;
			NotifySubscribers();
		}

		public void IncreaseBonusCount() {
			_bonusCount++;
			NotifySubscribers();
		}

		/// <summary>
		/// Floors at zero, so a level of 30 minus 50 gives 0. No notification is raised.
		/// </summary>
		public void DecreaseRageLevel(int delta) {
			if (_rageLevel > delta) {
				_rageLevel -= delta;
			}
			else {
				_rageLevel = 0;
			}
		}

		/// <summary>
		/// Sets the fields directly, so subscribers are not notified.
		/// </summary>
		public void Reset() {
			_coinCount = 0;
			_bonusCount = 0;
			_tricksDoneCount = 0;
			_livesCount = LifesMax;
			_maxCoins = 0;
			_minCoins = 0;
			_maxTricks = 0;
			_rageLevel = 0;
			_highScore = 0;
			_respawnTime = 0f;
			_gameTimeTicks = 0;
		}
		
		bool pauseNotifications = false;
		
		public void PauseNotifications () {
			pauseNotifications = true;
		}
		
		public void UnPauseNotifications (bool notify = false) {
			pauseNotifications = false;
			if (notify) {
				NotifySubscribers();
			}
		}

		private void NotifySubscribers () {
			if (!pauseNotifications) {
				if (OnScoreChanged != null) {
					OnScoreChanged(this);
				}
			}
		}

	}

}
