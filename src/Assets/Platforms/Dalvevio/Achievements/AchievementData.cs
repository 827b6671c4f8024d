using System;
using System.Collections.Generic;

namespace Assets.Platforms.Dalvevio.Achievements

{
    /// <summary>
    /// This class contains local achievement data, such as achievements triggered offline
    /// \see IAchievementSystem
    /// </summary>
    [Serializable]
    public class AchievementData
    {
        // Dictionary for AchievementSnapshots (Achievements progress)
        public readonly Dictionary<Type, IAchievementSnapshot> AchievementSnapshots;


        public AchievementData()
        {
            this.AchievementSnapshots = new Dictionary<Type, IAchievementSnapshot>();
        }
    }
}
