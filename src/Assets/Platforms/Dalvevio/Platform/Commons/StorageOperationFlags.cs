/*
 * Combinable storage flags held in a short; UseSystemDialog is 1 and DisableCorruptMsg 4, so both
 * together give 5.
 */
using System;

namespace Assets.Platforms.Dalvevio.Platform.Commons {

	[Flags]
	public enum StorageOperationFlags : short {
		None = 0,
		UseSystemDialog = 1 << 0,
		DisableCorruptMsg = 1 << 2
	}

}
