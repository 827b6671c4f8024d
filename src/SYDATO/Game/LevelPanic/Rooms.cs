/*
 * Room names for this level; they match the prefixes in this level's object names.
 */
namespace SYDATO.Game.LevelPanic
{
	public static class Rooms
	{
		public const string Bridge = "bridge";

		public const string TopLeft = "topleft";
		public const string TopRight = "topright";
		
		public const string BottomLeft = "bottomleft";
		public const string BottomRight = "bottomright";
	}
}
