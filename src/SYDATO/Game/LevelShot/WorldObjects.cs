/*
 * Object names for this level as string constants, mostly room/object paths whose room part is one
 * of this level's Rooms values. Many objects have a _manip twin beside them, and Fifi appears
 * under several rooms and as fifialone. The class mixes string and String, which C# treats as one
 * type.
 */
using System;

namespace SYDATO.Game.LevelShot
{
	public static class WorldObjects
	{
		public const string DynamiteBox = "topright/dynamitebag";
		public const string DynamiteBoxManip = "topright/dynamitebag_manip";
		public const string DeckChair = "topleft/deckchair";
		public const string Pillows = "topright/pillows";
		public const string PillowsManip = "topright/pillows_manip";
		public const String Reling = "topright/reling";
		public const String Ramp = "bottomleft/ramp";
		public const String AnimalBox = "bottomleft/animalbox";
		public const String AnimalBoxManip = "bottomleft/animalbox_manip";
		public const String Harpoon = "bottomleft/harpoon";
		public const String HarpoonManip = "bottomleft/harpoon_manip";
		public const String Dumbbell = "bottomright/dumbbell";
		public const String DumbbellManip = "bottomright/dumbbell_manip";
		public const String TopleftRabbit = "topleft/rabbit";
		public const String TopleftFleaBlanket = "topleft/fleablanket";
		/// <summary>
		/// Hideout's value names a vent pipe, so its text differs from the constant's name.
		/// </summary>
		public const String Hideout = "topright/ventpipe";
		public const String Toybox = "bottomleft/toybox";
		/// <summary>
		/// Fartbag has no room prefix, unlike its neighbours.
		/// </summary>
		public const String Fartbag = "fartbag";
		public const String BottomleftRabbit = "bottomleft/rabbit";
		public const string TopLeftFifiAlone = "topleft/fifialone";
		public const string TopLeftUsedBlanket = "topleft/usedblanket";
		public const string TopLeftFifi = "topleft/fifi";
		// Manipualted Anims
		public const String RampManip = "bottomleft/ramp_manip";
		// Just Anims
		public const string BottomRightFifi = "bottomright/fifi";
		/// <summary>
		/// BottomLeftFifi and BottomLeftFifi2 differ only by the trailing 2 in their values.
		/// </summary>
		public const string BottomLeftFifi = "bottomleft/fifi";
		public const string BottomLeftFifi2 = "bottomleft/fifi2";
	}
}
