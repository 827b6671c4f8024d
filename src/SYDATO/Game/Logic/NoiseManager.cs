/*
 * Tracks a noise level in the player's room and raises an alert when that room holds only sleeping
 * enemies. Run must be called each tick after SetPlayer and SetEnemies, and does nothing until
 * both are set. AddNoise is ignored until Run has recorded a room.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SYDATO.Game.Logic
{
    public class NoiseManager
	{
		private int _triggerThreshold;
		private int _decrementPerTick;
		private int _currentNoiseLevel;

		private LevelRoom currentRoom;
		private Actor thePlayer;
		private List<Actor> enemyActors;

		public NoiseManager(int threshold, int decrementPerTick)
		{
			_triggerThreshold = threshold;
			_decrementPerTick = decrementPerTick;
			_currentNoiseLevel = 0;
			thePlayer = null;
			enemyActors = null;
		}

		public int CurrentNoiseLevel
		{
			get { return _currentNoiseLevel; }
		}

		public int TriggerThreshold
		{
			get { return _triggerThreshold; }
		}

		public void SetPlayer(Actor player)
		{
			thePlayer = player;
		}

		public void SetEnemies(IEnumerable<Actor> actors)
		{
			enemyActors = new List<Actor>(actors);
		}

		public void AddNoise(int value)
		{
			if (currentRoom != null)
			{
				_currentNoiseLevel += value;
			}
		}

		public void Run()
		{
			if (thePlayer == null || enemyActors == null) return;

			Actor hiddenEnemy = null;
			Actor nonHiddenEnemy = null;

			// Entering a new room restarts the count from zero.
			if (currentRoom != thePlayer.CurrentRoom)
			{
				_currentNoiseLevel = 0;
				currentRoom = thePlayer.CurrentRoom;
			}

			if (currentRoom != null)
			{
				currentRoom.HasSleepingEnemy = false;

				if (!thePlayer.IsHidden)
				{
					foreach (Actor actor in enemyActors)
					{
						if (!actor.IgnoreInNoiseManager && actor.IsActiveInWorld && actor.CurrentRoom == currentRoom)
						{
							if (actor.IsHidden && !actor.IsNoiseBlocked)
							{
								hiddenEnemy = actor;
								currentRoom.HasSleepingEnemy = true;
							}
							else
							{
								nonHiddenEnemy = actor;
							}
						}
					}
				}
			}

			// Noise decays and is shown only when a sleeping enemy is present and no awake one is;
			// otherwise it drops to zero. Because the clamp comes after the decrement, reaching
			// the threshold needs noise added between ticks: with a threshold of 100 and a
			// decrement of 2, the level must be at least 102 before Run.
			if (hiddenEnemy != null && nonHiddenEnemy == null)
			{
				var lc = LogicController.Instance;

				_currentNoiseLevel = Mathf.Clamp(_currentNoiseLevel - _decrementPerTick, 0, _triggerThreshold);
				if (_currentNoiseLevel >= _triggerThreshold)
				{
					lc.TriggerTutorial(TutorialID.Escape, true);
					lc.TheTriggerHandler.CauseTrigger("run", hiddenEnemy.Brain, thePlayer);
					_currentNoiseLevel = 0;
				}

				// Example: a level of 50 with a threshold of 200 shows 25.
				var uiNoisePercentage = Mathf.RoundToInt((_currentNoiseLevel * 100f) / _triggerThreshold);
				lc.ShowNoiseLevelOnEntity(thePlayer, uiNoisePercentage);
			}
			else
			{
				thePlayer.HideProgressDisplay();
				_currentNoiseLevel = 0;
			}
		}
	}
}
