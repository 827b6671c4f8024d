/*
 * Bit flags from Never at 0 to Always at 8; NearObject|InSameRoom gives 3.
 */
using System;

namespace SYDATO.Game.Logic
{
	[Flags]
	public enum TriggerFlag
	{
		Never = 0,
		NearObject = 1,
		InSameRoom = 1 << 1,
		InSameHouse = 1 << 2,
		Always = 1 << 3
	}
}
