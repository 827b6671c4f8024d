/*
 * Message box outcomes, with None as the zero default.
 */
namespace SYDATO.Game.UI
{
	public enum MessageBoxEvent
	{
		None	= 0,
		Ok,
		Cancel,
		Terminate
	}
}
