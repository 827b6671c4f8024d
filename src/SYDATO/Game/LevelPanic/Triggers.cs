/*
 * Trigger names for this level, held as string constants.
 */
namespace SYDATO.Game.LevelPanic
{
	public static class Triggers
	{
		public const string Flowers = "flowers";
		public const string StandUp = "standup";
		public const string Shout = "shout";
	}
}
