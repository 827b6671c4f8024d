/*
 * Animation names for this level as string constants; several come in pairs whose second text adds
 * a suffix, such as shave and shave_glue or eat and eat_foam.
 */
namespace SYDATO.Game.LevelPie
{
	public static class Anims
	{
		public const string PutPie = "put_apple_pie";
		public const string Cook = "cook";
		public const string TakePie = "take_apple_pie";
		public const string PutCream = "put_cream";
		public const string Eat = "eat";
		public const string EatFoam = "eat_foam";
		public const string Shave = "shave";
		public const string ShaveGlue = "shave_glue";
		public const string GreaseHair = "grease_hair";
		public const string GrowHair = "grow_hair";
	}
}
