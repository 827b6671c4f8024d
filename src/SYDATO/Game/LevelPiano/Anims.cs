/*
 * Animation names for this level as string constants. PlayPianoNormal and PlayPianoNormal2 hold
 * different texts, normally and noangry, so choosing one selects a different clip name.
 */
namespace SYDATO.Game.LevelPiano
{
	public static class Anims
	{
		public const string Kick = "kick";
		public const string FlyIntoKitchen = "fly_into_kitchen";
		public const string PlayPianoNormal = "play_piano_normally";
		public const string PlayPianoNormal2 = "play_piano_noangry";
		public const string PlayPianoOffkey = "play_piano_offkey";
		public const string LookAngry = "look_angry";
		public const string Sniff = "sniff";
		public const string Phone = "phone";
		public const string Shout = "shout";
		public const string ThrowBowlingball = "throw_bowling";
		public const string Puke = "puke";
	}
}
