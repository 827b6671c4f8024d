/*
 * Animation name constants for this level, passed around as plain strings.
 */
namespace SYDATO.Game.LevelPanic
{
	public static class Anims
	{
		public const string Flowers = "flowers";
		public const string Return = "return";
		public const string Swiffer = "swiffer";
		public const string Bucket = "bucket";
		public const string Die = "die";
	}
}
