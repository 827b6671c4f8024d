/*
 * Log levels ordered from All at 0 to None at 5.
 */
namespace Assets.Platforms.Dalvevio.Logging {
	public enum Loglevel {
		All,
		Info,
		Warning,
		Error,
		Fatal,
		None,
	}
}
