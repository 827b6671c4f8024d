/*
 * Console hardware variants the platform can report; Default is the zero value.
 */
namespace Assets.Platforms.Dalvevio.Platform.Commons {
	public enum HardwareVersion {
		Default,
		XboxOne,
		XboxOneS,
		XboxOneX,
		Ps4,
		Ps4Pro,
		NSW
	}
}
