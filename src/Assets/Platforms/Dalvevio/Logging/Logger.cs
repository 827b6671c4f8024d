/*
 * Holds the global loggers: Default writes to the Unity console, and Debug discards every message.
 */
namespace Assets.Platforms.Dalvevio.Logging
{
    public static class Logger
    {
        public static ILogger Default { get; set; } = new DefaultLogger();

        public static ILogger Debug = new NullLogger();
    }
}
