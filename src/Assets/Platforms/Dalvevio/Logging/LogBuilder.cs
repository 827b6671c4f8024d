/*
 * Collects formatted lines, and Dispose writes them all as a single Info entry through
 * Logger.Default, so a using block emits the collected text once when it ends.
 */
using System.Text;

namespace Assets.Platforms.Dalvevio.Logging
{
    public class LogBuilder : global::System.IDisposable
    {
        private readonly StringBuilder mText = new StringBuilder();

        public void Dispose()
        {
            Logger.Default.Info("{0}", mText);
        }

        public void Log(string format, params object[] parameters)
        {
            mText.AppendLine(string.Format(format, parameters));
        }
    }
}
