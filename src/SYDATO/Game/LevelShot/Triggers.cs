/*
 * Trigger names; MotherFifi's text is fifi_crash, not its constant name.
 */
namespace SYDATO.Game.LevelShot
{
	public static class Triggers
	{
		public const string MotherPillow = "mother_pillow";
		public const string MotherFart = "mother_fart";
		public const string MotherFifi = "fifi_crash";
	}
}
