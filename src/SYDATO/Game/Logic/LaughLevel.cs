/*
 * Ordered from None at zero up to VeryBig at four.
 */
namespace SYDATO.Game.Logic
{
	public enum LaughLevel
	{
		None = 0,
		Small,
		Medium,
		Big,
		VeryBig
	}
}
