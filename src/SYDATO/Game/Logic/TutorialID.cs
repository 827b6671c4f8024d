/*
 * Alphabetical IDs numbered 1 to 20 after None; inserting one shifts all later values.
 */
namespace SYDATO.Game.Logic
{
	public enum TutorialID
	{
		None = 0,
		Alert,
		Avoid,
		Beating,
		Chain,
		Collect,
		Combine,
		Combo,
		Container,
		Escape,
		Explore,
		Goal,
		Habits,
		Hide,
		Lives,
		MinigameDexterity,
		MinigameHide,
		MinigameSearch,
		Perishable,
		Setup,
		Sneak
	}
}
