/*
 * Object names for this level as room/object strings, with broken and laxative variants beside
 * their base objects.
 */
using System;

namespace SYDATO.Game.LevelSofa
{
	public static class WorldObjects
	{
		public const String Sofa = "lir/sofa";
		public const String SofaBroken = "lir/sofa_broken";
		public const String Fridge = "kit/fridge";
		public const String Beer = "kit/beer";
		public const String LaxativeBeer = "kit/laxativebeer";
	}
}
