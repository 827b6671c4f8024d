/*
 * Exception carrying a PlatformError; the message is "PlatformError: " followed by the enum
 * value's name.
 */
using System;

namespace Assets.Platforms.Dalvevio.Platform.Commons
{
    public class PlatformException : Exception
    {
        public readonly PlatformError PlatformError;
        public PlatformException(PlatformError error) : base("PlatformError: " + error)
        {
            PlatformError = error;
        }
    }
}
