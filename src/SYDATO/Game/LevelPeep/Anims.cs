/*
 * Animation names for this level; UseRemote and SitSofa reuse the texts of the sofa level's
 * constants.
 */
namespace SYDATO.Game.LevelPeep
{
	public static class Anims
	{
		public const string UseRemote = "sit_remo";
		public const string SitSofa = "sit";
		public const string SitSofaSurprise = "surprise";
		public const string Peep = "peep";
		public const string PeepGlue = "peep_glue";
		public const string PeepNoBinocluars = "peep_no_binoculars";
	}
}
