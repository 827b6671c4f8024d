/*
 * No member is zero, so default(SupportedRuntimePlatforms) names no platform.
 */
namespace SYDATO.Game.UI
{
	public enum SupportedRuntimePlatforms
	{
		XboxOne			= 27,
		PS4				= 25,
		Switch			= 32,
		WindowsPlayer	= 2
	}
}
