/*
 * Object names for this level in room/object form; OtherGrease's value ends in grease_exchanged,
 * so it is not simply the constant's name in lower case.
 */
using System;

namespace SYDATO.Game.LevelPie
{
	public static class WorldObjects
	{
		public const String ApplePie = "kit/applepie";
		public const String WhippedCream = "kit/whippedcream";
		public const String FoamCream = "kit/foamcream";
		public const String Basin = "toi/basin";
		public const String Aftershave = "toi/aftershave";
		public const String AftershaveGlue = "toi/aftershave_glue";
		public const String Grease = "toi/grease";
		public const String OtherGrease = "toi/grease_exchanged";
	}
}
