/*
 * Stores a designer-edited list of achievement records as an asset and lets callers enumerate it.
 * Each record pairs an AchievementID with display text, a medal grade, and per-platform IDs and
 * point values.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Malee;
using UnityEngine;
using UnityEngine.Events;

namespace SYDATO.Game
{
	[Serializable]
	public class AchievementSet : ScriptableObject, IEnumerable
	{
		[SerializeField][Reorderable("id")] AchievementArray _achievements;

		IEnumerator IEnumerable.GetEnumerator()
		{
			// Creates an empty array when none was serialized, so enumeration yields nothing
			// instead of failing.
			if (_achievements == null)
				_achievements = new AchievementArray();

			return _achievements.GetEnumerator();
		}

		[Serializable]
		class AchievementArray : ReorderableArray<AchievementRecord>
		{
		}
	}

	[Serializable]
	public class AchievementRecord
	{
		public enum MedalGrade
		{
			Bronze = 0,
			Silver,
			Gold,
		}

		public AchievementID id;
		[HideInInspector] public string idSteam;
		[Space] public int PointsPS4;
		public int PointsXbox;
		[HideInInspector] public int PointsSteam;
		[HideInInspector] public int PointsSwitch;

		[Space] public string DisplayName;
		public string Description;

		public MedalGrade Grade = MedalGrade.Bronze;

		public int idPS4 = -1;
		public int idXbox = -1;
		[HideInInspector] public int idSwitch = -1;
	}
}
