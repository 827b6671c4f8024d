/*
 * Fixed upper-case state names held as string constants.
 */
using System;

namespace SYDATO.Game.Logic
{
	public static class SpecialStateNames
	{
		public const String Start = "START";
		public const String This = "THIS";
		public const String PrevState = "PREVSTATE";
	}
}
