/*
 * Anchor names for this level, kept as string constants.
 */
namespace SYDATO.Game.LevelShot
{
	public static class Anchors
	{
		public const string Fifi1 = "fifi_1";
		public const string Fifi3 = "fifi_3";
	}
}
