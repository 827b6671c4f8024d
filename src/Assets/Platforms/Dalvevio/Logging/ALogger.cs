/*
 * Filters log calls by level in front of the concrete loggers. Each string overload of Fatal,
 * Error, Warning, Info and Debug checks IsEnabled and LogLevel first, then wraps the text in a
 * LogMessage with no context. It passes that message to the abstract LogMessage overload of the
 * same level, which a subclass writes out. The constructor starts every logger enabled at Info
 * level.
 */
using JetBrains.Annotations;

namespace Assets.Platforms.Dalvevio.Logging
{
    public abstract class ALogger : ILogger
    {
        /// <summary>
        /// A call at level L passes when LogLevel &lt;= L in the Loglevel enum's order, so raising
        /// LogLevel drops every level that sorts below it.
        /// </summary>
        public Loglevel LogLevel { get; set; }

        protected ALogger()
        {
            this.IsEnabled = true;
            this.LogLevel = Loglevel.Info;
        }

        public bool IsEnabled { get; set; }

        /// <summary>
        /// StringFormatMethod lets the IDE check that the placeholders in message match the
        /// supplied parameters.
        /// </summary>
        [StringFormatMethod("message")]
        public void Fatal(string message, params object[] parameters)
        {
            if (this.IsEnabled == true && this.LogLevel <= Loglevel.Fatal)
            {
                // The check runs before the LogMessage is built, so a rejected call skips creating
                // and formatting it. The params array itself is still created at the call site.
                Fatal(new LogMessage(null, message, parameters));
            }
        }

        [StringFormatMethod("message")]
        public void Fatal(string message)
        {
            if (this.IsEnabled == true && this.LogLevel <= Loglevel.Fatal)
            {
                // Passing no arguments still hands LogMessage an empty parameters array. If
                // message holds a placeholder such as {0}, string.Format then fails in ToString,
                // and the raw text is logged instead.
                Fatal(new LogMessage(null, message));
            }
        }

        [StringFormatMethod("message")]
        public void Error(string message, params object[] parameters)
        {
            if (this.IsEnabled == true && this.LogLevel <= Loglevel.Error)
            {
                Error(new LogMessage(null, message, parameters));
            }
        }

        [StringFormatMethod("message")]
        public void Error(string message)
        {
            if (this.IsEnabled == true && this.LogLevel <= Loglevel.Error)
            {
                Error(new LogMessage(null, message));
            }
        }

        [StringFormatMethod("message")]
        public void Warning(string message, params object[] parameters)
        {
            if (this.IsEnabled == true && this.LogLevel <= Loglevel.Warning)
            {
                Warning(new LogMessage(null, message, parameters));
            }
        }

        [StringFormatMethod("message")]
        public void Warning(string message)
        {
            if (this.IsEnabled == true && this.LogLevel <= Loglevel.Warning)
            {
                Warning(new LogMessage(null, message));
            }
        }

        [StringFormatMethod("message")]
        public void Info(string message, params object[] parameters)
        {
            if (this.IsEnabled == true && this.LogLevel <= Loglevel.Info)
            {
                Info(new LogMessage(null, message, parameters));
            }
        }

        [StringFormatMethod("message")]
        public void Info(string message)
        {
            if (this.IsEnabled == true && this.LogLevel <= Loglevel.Info)
            {
                Info(new LogMessage(null, message));
            }
        }

        [StringFormatMethod("message")]
        public void Debug(string message, params object[] parameters)
        {
            if (this.IsEnabled == true && this.LogLevel <= Loglevel.Debug)
            {
                Debug(new LogMessage(null, message, parameters));
            }
        }

        [StringFormatMethod("message")]
        public void Debug(string message)
        {
            if (this.IsEnabled == true && this.LogLevel <= Loglevel.Debug)
            {
                Debug(new LogMessage(null, message));
            }
        }


        /// <summary>
        /// These overloads do no level check of their own. Only calls made through the string
        /// overloads above are filtered.
        /// </summary>
        public abstract void Error(LogMessage message);

        public abstract void Warning(LogMessage message);

        public abstract void Info(LogMessage message);

        public abstract void Debug(LogMessage message);

        public abstract void Fatal(LogMessage message);
    }
}
