/*
 * Object names for this level as room/object strings; items with a changed state, like Flower and
 * StinkyFlower, share the same room prefix.
 */
using System;

namespace SYDATO.Game.LevelPiano
{
	public static class WorldObjects
	{
		public const String PianoScore = "lir/score";
		public const String PianoScoreSmeared = "lir/scoresmeared";
		public const String Football = "kit/football";
		public const String BowlingFootball = "kit/bowlingball";
		public const String Flower = "anc/flower";
		public const String StinkyFlower = "anc/stinkflower";
		public const String Phone = "anc/phone";
		public const String RingingPhone = "anc/phoneringing";
	}
}
