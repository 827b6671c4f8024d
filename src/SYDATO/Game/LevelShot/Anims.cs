/*
 * Animation names for this level as string constants. The class mixes string and String, which are
 * the same type in C#, so every field is an ordinary compile-time string.
 */
using System;

namespace SYDATO.Game.LevelShot
{
	public static class Anims
	{
		public const string Fish = "fish";
		public const string Explode = "explode";
		public const string PillowSlip = "pillow_slip";
		/// <summary>
		/// ShootBear and RubberBear, like the rabbit pair below, give two different clip names for
		/// one animal.
		/// </summary>
		public const string ShootBear = "shootbear";
		public const string RubberBear = "rubberbear";
		public const string ShootRabbit = "shootrabbit";
		public const string RubberRabbit = "rubberrabbit";
		public const string MotherFart = "fart";
		public const string SitdownFart = "sitdown_fart";
		public const String SitdownPillow = "sitdown_pillow";
		public const String SleepPillow = "sleep_pillow";
		public const String Laugh = "laugh";
		public const String Marvel = "marvel";
		public const String Bear = "bear";
		public const String Rabbit = "rabbit";
		public const string SearchRabbit = "search_rabbit";
		public const string FuckRabbit = "fuck_rabbit";
		public const string Load = "load";
	}
}
