/*
 * Icon names for this level, held as string constants.
 */
namespace SYDATO.Game.LevelShot
{
	public static class Icons
	{
		public const string BringPillow = "pillow_bring";
		public const string GetPillow = "pillow_bring";
		public const string ShootTeddy = "teddy_shoot";
	}
}
