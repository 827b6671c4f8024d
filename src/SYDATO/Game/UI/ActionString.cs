/*
 * Verb choices; Examine is zero, so default(ActionString) is Examine.
 */
namespace SYDATO.Game.UI
{
	public enum ActionString
	{
		Examine = 0,
		Goto,
		Hide,
		Look,
		Open,
		Take,
		UnHide,
		Use,
		With
	}
}
