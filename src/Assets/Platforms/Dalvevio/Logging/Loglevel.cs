/*
 * Log levels ordered from All at 0 to None at 6.
 */
namespace Assets.Platforms.Dalvevio.Logging {
	public enum Loglevel {
		All,
		Debug,
		Info,
		Warning,
		Error,
		Fatal,
		None,
	}
}
