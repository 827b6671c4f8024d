/*
 * Object names for this level as room/object strings under prefixes such as toi, kit, bal and anc.
 * Most objects sit beside a changed variant in the same room, as with ewer and ewer_poisoned or
 * flower and deadflower.
 */
using System;

namespace SYDATO.Game.LevelSuntan
{
	public static class WorldObjects
	{
		public const String ToothBrush = "toi/toothbrushset";
		public const String ShoeBrush = "toi/shoebrushset";
		public const String CoffeeMaker = "kit/coffeebox";
		public const String CoffeeMakerSoil = "kit/coffeebox_soil";
		public const String FoldingChair = "bal/foldingchair";
		public const String FoldingChairPins = "bal/foldingchair_pins";
		public const String SunShade = "bal/sunshade";
		public const String SunShadeClosed = "bal/sunshade_closed";
		public const String Lotion = "bal/suncream";
		public const String HoneyLotion = "bal/suncream_sweet";
		public const String WateringCan = "bal/ewer";
		public const String WateringCanPoison = "bal/ewer_poisoned";
		public const String Flower = "anc/flower";
		public const String DeadFlower = "anc/deadflower";
	}
}
