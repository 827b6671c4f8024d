/*
 * Looks up a host name or address and returns System.Net's IPHostEntry.
 */
using System.Net;

namespace Assets.Platforms.Dalvevio.Utilities {
	public interface IDnsApiWrapper {
		IPHostEntry GetHostEntry(string hostNameOrAddress);
	}
}
