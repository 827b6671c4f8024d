/*
 * Slot kinds; Undefined is zero, then Button1 is one through ButtonPlus at eight, then the shoulder
 * and trigger slots.
 */
namespace SYDATO.Game.UI
{
	public enum HintIconSlot
	{
		Undefined = 0,
		Button1,
		Button2,
		Button3,
		WorldObject,
		HotWorldObject,
		TrickCamReady,
		TrickCamActive,
		ButtonPlus,
		LeftShoulder,
		LeftTrigger,
		RightShoulder
	};
}
