/*
 * Message severities, with Info as zero and Custom last.
 */
namespace SYDATO.Game.UI
{
	public enum MessageType
	{
		Info = 0,
		Warning,
		Error,
		Custom
	}
}
