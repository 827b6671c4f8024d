namespace Assets.Platforms.Dalvevio.Platform.Commons
{
    public class PlatformSettings
    {
        public bool UseCustomSavegameUi;
        public bool CanSwitchUser;
        public bool AutoAssignJoysticks;
        public int MaxSavegames;

        /// Use this to determine if each user needs an individual copy of the settings file
        public bool SaveSettingPerUser;
    }
}
