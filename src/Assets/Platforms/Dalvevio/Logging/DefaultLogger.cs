/*
 * Writes log messages to the Unity console, sending Error and Fatal to Debug.LogError, Warning to
 * Debug.LogWarning, and both Info and Debug to Debug.Log, each as the message's ToString.
 */
using UnityEngine;

namespace Assets.Platforms.Dalvevio.Logging
{
    public class DefaultLogger : ALogger
    {
        public DefaultLogger()
        {
            this.IsEnabled = true;
        }

        public override void Error(LogMessage message)
        {
            if (this.IsEnabled == true)
            {
                UnityEngine.Debug.LogError(message.ToString());
            }
        }

        public override void Warning(LogMessage message)
        {
            if (this.IsEnabled == true)
            {
                UnityEngine.Debug.LogWarning(message.ToString());
            }
        }

        public override void Info(LogMessage message)
        {
            if (this.IsEnabled == true)
            {
                UnityEngine.Debug.Log(message.ToString());
            }
        }

        public override void Debug(LogMessage message)
        {
            if (this.IsEnabled == true)
            {
                UnityEngine.Debug.Log(message.ToString());
            }
        }

        /// <summary>
        /// Unlike the other overrides, Fatal does not check IsEnabled, so a direct call writes even
        /// on a disabled logger.
        /// </summary>
        public override void Fatal(LogMessage message)
        {
            UnityEngine.Debug.LogError(message.ToString());
        }
    }
}
