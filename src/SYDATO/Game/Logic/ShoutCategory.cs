/*
 * Implicit values run from Light at zero to HighSYDATO2 at five, then None and Angry.
 */
namespace SYDATO.Game.Logic
{
	public enum ShoutCategory
	{
		Light,
		Medium,
		Standard,
		ExtraSYDATO1,
		Heavy,
		HighSYDATO2,
		None,
		Angry
	}
}
