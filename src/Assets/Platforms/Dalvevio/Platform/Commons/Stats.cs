/*
 * Maps each StatName to a StatRecord with a fixed integer id, filled once by the static
 * constructor before Stats is first used, so for example
 * Stats.StatRecords[StatName.StealthKill].StatId is 2.
 */
using System.Collections.Generic;

namespace Assets.Platforms.Dalvevio.Platform.Commons
{
    public struct StatRecord
    {
        public readonly int StatId;

        public StatRecord(int statId)
        {
            StatId = statId;
        }
    }

    public static class Stats
    {
        public enum StatName
        {
            EnemiesDefeated,
            StealthKill,
            ExplosiveKill,
        }

        public static readonly Dictionary<StatName, StatRecord> StatRecords;

        static Stats()
        {
            StatRecords = new Dictionary<StatName, StatRecord>();
            StatRecords.Add(StatName.EnemiesDefeated, new StatRecord(1));
            StatRecords.Add(StatName.StealthKill, new StatRecord(2));
            StatRecords.Add(StatName.ExplosiveKill, new StatRecord(3));
        }
    }
}
