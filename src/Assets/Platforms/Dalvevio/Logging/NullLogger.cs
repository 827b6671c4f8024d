namespace Assets.Platforms.Dalvevio.Logging
{
    public class NullLogger : ALogger
    {
        public override void Error(LogMessage message)
        {
            /* do nothing, but consume the message so that string.concatenations don't happen */
        }

        public override void Warning(LogMessage message)
        {
            /* do nothing, but consume the message so that string.concatenations don't happen */
        }

        public override void Info(LogMessage message)
        {
            /* do nothing, but consume the message so that string.concatenations don't happen */
        }

        public override void Debug(LogMessage message)
        {
            /* do nothing, but consume the message so that string.concatenations don't happen */
        }

        public override void Fatal(LogMessage message)
        {
            /* do nothing, but consume the message so that string.concatenations don't happen */
        }
    }
}
