/*
 * Names this level's objects as string constants of the form room/object, where the room part is
 * one of this level's Rooms values, such as bridge or bottomleft. Objects that change state get
 * one constant per state, for example Grog, GrogManip and GrogGuarded, or HatchOpen and
 * HatchClosed, each with a _manip twin. Since the fields are const, their text is built into
 * callers when they compile.
 */
using System;

namespace SYDATO.Game.LevelPanic
{
	public static class WorldObjects
	{
		public const String Pistol = "bottomleft/pistol";
		public const String PistolManip = "bottomleft/pistol_manip";
		public const String PistolGround = "bottomleft/pistol_ground";
		public const String Grog = "bridge/grog";
		public const String GrogManip = "bridge/grog_manip";
		public const String GrogGuarded = "bridge/grog_guarded";
		public const String HatchOpen = "bottomright/hatch_open";
		public const String HatchOpenManip = "bottomright/hatch_open_manip";
		public const String HatchClosed = "bottomright/hatch_closed";
		public const String HatchClosedManip = "bottomright/hatch_closed_manip";
		public const String Glass = "bridge/glass";
		public const String GlassClean = "bridge/glass_clean";
		public const String Steering = "bridge/steering";
		public const String SteeringCaptain = "bridge/steering_captain";
		public const String SteeringManip = "bridge/steering_manip";
		public const String Bouquet = "topleft/bouquet";
		public const String BouquetManip = "topleft/bouquet_manip";
		public const String BouquetEmpty = "topleft/bouquet_empty";
		/// <summary>
		/// The closed and open door states use unrelated texts, door_closed and bridge, under the
		/// same topright room.
		/// </summary>
		public const String BridgeDoor = "topright/door_closed";
		public const String BridgeDoorOpen = "topright/bridge";
		public const String DeckChair = "topright/deckchair";
		public const String Reling = "bottomright/reling";
		public const String Shower = "bottomleft/shipshower";
		public const String ShowerGuarded = "bottomleft/shipshower_guarded";
		public const String Bucket = "bottomleft/washbucket";
		public const String BucketManip = "bottomleft/washbucket_manip";
		public const String Swiffer = "bottomleft/swiffer";
		public const String Pillar = "topleft/pillar";
		/// <summary>
		/// The Parrot constants use parakeet in their values, so the C# name and the stored text
		/// differ.
		/// </summary>
		public const String Parrot = "topleft/parakeet";
		public const String ParrotDead = "topleft/parakeet_dead";
		public const String Fish = "bottomright/fish";
	}
}
