/*
 * Room names for this level; they match the object name prefixes.
 */
namespace SYDATO.Game.LevelShot
{
	public static class Rooms
	{
		public const string TopLeft = "topleft";
		public const string TopRight = "topright";
		public const string BottomLeft = "bottomleft";
		public const string BottomRight = "bottomright";
	}
}
