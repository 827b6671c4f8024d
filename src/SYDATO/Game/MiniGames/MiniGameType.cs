/*
 * Mini-game kinds; Undefined is zero and so the default value.
 */
namespace SYDATO.Game.MiniGames
{
	public enum MiniGameType
	{
		Undefined = 0,
		TrickMiniGame,
		SearchMiniGame,
		HideMiniGame,
	}
}
