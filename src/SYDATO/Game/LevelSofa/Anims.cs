/*
 * Animation names for this level as string constants; UseRemote and SitSofa hold the same texts as
 * the like-named constants of the peep level.
 */
namespace SYDATO.Game.LevelSofa
{
	public static class Anims
	{
		public const string DrinkBeer = "sit_beer";
		public const string UseRemote = "sit_remo";
		public const string SitSofa = "sit";
		public const string FallSofa = "fall";
		public const string SitSurprise = "surprise";
		public const string ShitPaper = "shit_with_paper";
		public const string ShitNoPaper = "shit_without_paper";
		public const string GrabPaper = "grabpaper";
		public const string NoPaper = "nopaper";
	}
}
