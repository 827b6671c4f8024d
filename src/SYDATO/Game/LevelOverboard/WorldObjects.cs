/*
 * Holds this level's object names as compile-time string constants, each a room prefix and an
 * object name joined by a slash, such as topleft/rod. Many objects come in pairs like Rod and
 * RodManip, whose values differ only by the _manip suffix. Because these are const fields, callers
 * get the text copied in when they compile, so a changed value reaches them only after a rebuild.
 */
using System;

namespace SYDATO.Game.LevelOverboard
{
	public static class WorldObjects
	{
		public const String DeckChair = "topright/deckchair";
		public const String Reling = "topleft/reling";
		public const String Boat = "bottomleft/boat";
		public const String BoatManip = "bottomleft/boat_manip";
		public const String BoatGone = "bottomleft/boat_gone";
		public const String Diving = "bottomright/diving";
		public const String DivingManip = "bottomright/diving_manip";
		public const String Rod = "topleft/rod";
		public const String RodManip = "topleft/rod_manip";
		public const String Dish = "topleft/dish";
		public const String DishManip = "topleft/dish_manip";
		public const String Lifevest = "bottomleft/lifevest";
		public const String LifevestManip = "bottomleft/lifevest_manip";
		public const String Ladder = "bottomleft/ladder";
		public const String WCLeft = "topleft/wcleft";
		public const String WCRight = "topleft/wcright";
		public const String WCSign = "topleft/wcsign";
		public const String WCSignManip = "topleft/wcsign_manip";
		public const String CabinPhone = "cabin/phone";
		/// <summary>
		/// Unlike most entries, this value carries no room prefix.
		/// </summary>
		public const String KidManip = "kid_manip";
		public const String Phone = "topleft/phone";
		public const String PhoneManip = "topleft/phone_manip";
		public const String Handbag = "topright/handbag";
		public const String HandbagGuarded = "topright/handbag_guarded";
		public const String FifiManip = "fifi_manip";
	}
}
