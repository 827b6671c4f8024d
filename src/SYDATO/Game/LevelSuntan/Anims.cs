/*
 * Animation names for this level as string constants. Several come in pairs where the second text
 * extends the first, such as sunbath_cream and sunbath_cream_sweet, or water and water_to_death.
 */
namespace SYDATO.Game.LevelSuntan
{
	public static class Anims
	{
		public const string Shocked = "shocked";
		public const string BrushTeeth = "brush_teeth";
		public const string BrushBlackTeeth = "brush_black_teeth";
		public const string ShowBlackTeeth = "show_black_teeth";
		public const string MakeCoffee = "make_coffee";
		public const string DrinkCoffee = "drink_coffee";
		public const string DrinkSoilCoffee = "drink_soil_coffee";
		/// <summary>
		/// SunBathe's value is sunbath, without a trailing e.
		/// </summary>
		public const string SunBathe = "sunbath";
		public const string ApplyLotion = "sunbath_cream";
		public const string ApplyHoney = "sunbath_cream_sweet";
		public const string BeeAttack = "beeattack";
		public const string WaterFlower = "water";
		public const string WaterFlowerToDeath = "water_to_death";
	}
}
