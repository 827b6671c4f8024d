/*
 * Three-way answer; Yes is zero, so it is the default value.
 */
namespace SYDATO.Game.Logic
{
	public enum HandleAbleTag
	{
		Yes,
		No,
		Later
	}
}
