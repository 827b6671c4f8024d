/*
 * Logging with five severities, each offered with and without format arguments, plus an on/off
 * switch and a LogMessage overload for errors.
 */
using JetBrains.Annotations;
namespace Assets.Platforms.Dalvevio.Logging {
	public interface ILogger {
		bool IsEnabled { get; set; }
		void Error(LogMessage message);

		/// <summary>
		/// StringFormatMethod tells JetBrains code analysis that message is a composite format
		/// string, so placeholders such as {0} are checked against the parameters that follow.
		/// </summary>
		[StringFormatMethod("message")]void Fatal(string message, params object[] parameters);
		[StringFormatMethod("message")]void Fatal(string message);
		[StringFormatMethod("message")]void Error(string message, params object[] parameters);
		[StringFormatMethod("message")]void Error(string message);
		[StringFormatMethod("message")]void Warning(string message, params object[] parameters);
		[StringFormatMethod("message")]void Warning(string message);
		[StringFormatMethod("message")]void Info(string message, params object[] parameters);
		[StringFormatMethod("message")]void Info(string message);
		[StringFormatMethod("message")]void Debug(string message, params object[] parameters);
		[StringFormatMethod("message")]void Debug(string message);
	}
}
