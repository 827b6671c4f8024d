/*
 * The menu that an IMenu handles and the layout it is drawn in. IMenu names both; nothing else uses
 * them, so they carry no members.
 */
public class Menu
{
}

public class MenuLayout
{
}
