/*
 * Static session flags that last for the whole process; Reset sets all three to false and leaves
 * DefaultFrameRate alone.
 */
using UnityEngine;

    public static class PersistentData
    {
        public const int DefaultFrameRate = 60;
        public static bool DidShowLaunchScreen;
        public static bool BlockInputDetection;
        public static bool AreAutoLigaturesEnabled;
        
        public static void Reset()
        {
            DidShowLaunchScreen = false;
            BlockInputDetection = false;
            AreAutoLigaturesEnabled = false;
        }
    }
