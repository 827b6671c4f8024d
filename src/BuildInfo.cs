    /// <summary>
    /// Variables linked to this build of the game.
    /// </summary>
    public static class BuildInfo
    {
        /// <summary>
        /// The date and time of this build.
        /// </summary>
        public static string BUILD_TIME = "202010050939";
        /// <summary>
        /// The version of this build.
        /// </summary>
        public static string BUILD_VERSION = "1.0.2";
        /// <summary>
        /// The SVN revision of this build.
        /// </summary>
        public static string BUILD_SVN_REVISION = "1649";
        /// <summary>
        /// The version of the Unity editor this build used.
        /// </summary>
        public static string BUILD_UNITY_VERSION = "2019.4.2f1";
    }
