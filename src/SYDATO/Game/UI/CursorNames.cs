/*
 * Cursor names as string constants, one for each member name of CursorType; Default's text is
 * arrow rather than default. The order here differs from CursorType's, where UnHide comes right
 * after Hide.
 */
using System;

namespace SYDATO.Game.UI
{
	public static class CursorNames
	{
		public const String Empty = "empty";
		public const String Default = "arrow";
		public const String Camera = "camera";
		public const String DoorX = "door_x";
		public const String DoorY = "door_y";
		public const String Move = "move";
		public const String Hide = "hide";
		public const String Look = "look";
		public const String NoCombine = "nocombine";
		public const String Use = "use";
		public const String UseGame = "use_game";
		public const String UseWith = "use_with";
		public const String UseWithGame = "use_with_game";
		public const String UnHide = "unhide";
		public const String EndGame = "endgame";
	}
}
