/*
 * Panel button layouts; Empty is zero and thus the default.
 */
namespace SYDATO.Game.UI
{
	public enum NavPanelStyle
	{
		Empty,
		SubmitCancel,
		Submit,
		Cancel
	}
}
