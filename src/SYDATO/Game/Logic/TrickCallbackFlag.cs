/*
 * Bit flags to combine with |; Default equals None, which is zero, so HasFlag(Default) is always
 * true.
 */
using System;

namespace SYDATO.Game.Logic
{
	[Flags]
	public enum TrickCallbackFlag
	{
		None = 0,
		Start = 1 << 0,
		DontPauseMother = 1 << 1,
		DontPauseWoody = 1 << 2,
		FocusRoom = 1 << 3,
		EnableTrickCam = 1 << 4,
		NoGrumbleAnim = 1 << 5,
		Default = None,
		DefaultWithActiveMother = DontPauseMother
	}
}
