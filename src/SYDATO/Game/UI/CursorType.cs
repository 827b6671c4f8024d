/*
 * Explicit values 0 to 14 keep each member's number fixed if members are reordered.
 */
namespace SYDATO.Game.UI
{
	public enum CursorType
	{
		Empty = 0,
		Default = 1,
		Camera = 2,
		DoorX = 3,
		DoorY = 4,
		Move = 5,
		Hide = 6,
		UnHide = 7,
		Look = 8,
		NoCombine = 9,
		Use = 10,
		UseGame = 11,
		UseWith = 12,
		UseWithGame = 13,
		EndGame = 14
	}
}
