/*
 * Holds a log entry whose formatting is put off until it is read. The format string, its arguments
 * and an optional context object are stored as given. Formatting happens only in ToString or in
 * the implicit conversion to string. ToString applies string.Format, falls back to the raw message
 * on a FormatException, and appends the context in square brackets when it is not null.
 */
using System;

namespace Assets.Platforms.Dalvevio.Logging
{
    public struct LogMessage
    {
        /// <summary>
        /// A shared empty array for Create(message), so that overload allocates no parameters array
        /// of its own.
        /// </summary>
        private static readonly object[] sEmptyParameters = new object[0];

        private readonly object mLogContext;
        private readonly string mMessage;
        private readonly object[] mParameters;

        public object LogContext
        {
            get { return mLogContext; }
        }

        public string Message
        {
            get { return mMessage; }
        }

        public object[] Parameters
        {
            get { return mParameters; }
        }

        public LogMessage(object logContext, string message, params object[] parameters)
        {
            mLogContext = logContext;
            mMessage = message;
            mParameters = parameters;
        }

        public static explicit operator LogMessage(string message)
        {
            return new LogMessage(null, message);
        }

        public static LogMessage CreateFromException(object logContext, string message, Exception exception)
        {
            // The message and the exception are both passed as arguments, so braces inside message
            // are printed as written rather than parsed, and the exception shows as its ToString.
            return new LogMessage(logContext, "{0}\n{1}", message, exception);
        }

        public static LogMessage Create(string message, params object[] parameters)
        {
            return new LogMessage(null, message, parameters);
        }

        public static LogMessage Create(string message)
        {
            return new LogMessage(null, message, sEmptyParameters);
        }

        public static implicit operator string(LogMessage message)
        {
            return message.ToString();
        }

        public override string ToString()
        {
            string parsedMessage;

            try
            {
                // Only FormatException is caught. Create("Progress {0}") with no arguments fails
                // to format, so the raw text "Progress {0}" is returned.
                parsedMessage = string.Format(mMessage, mParameters);
            }
            catch (FormatException)
            {
                parsedMessage = mMessage;
            }

            if (mLogContext != null)
            {
                return string.Format("{0} [{1}]", parsedMessage, mLogContext);
            }
            else
            {
                return parsedMessage;
            }
        }
    }
}
