/// <summary>
/// Lets a menu handle its own input and drawing, given the layout and the owning Menu.
/// </summary>
public interface IMenu {
	void HandleMenu(MenuLayout layout, Menu self);
}
