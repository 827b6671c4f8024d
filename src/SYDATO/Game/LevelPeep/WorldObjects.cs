/*
 * Object names for this level, each a room prefix, a slash and an object name.
 */
using System;

namespace SYDATO.Game.LevelPeep
{
	public static class WorldObjects
	{
		public const String Sofa = "lir/sofa";
		public const String SofaFartBag = "lir/sofa_fartbag";
		public const String Binoculars = "kit/binoculars";
		public const String BinocularsGlue = "kit/binoculars_glue";
	}
}
