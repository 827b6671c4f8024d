/*
 * Forwards host lookups to Dns.GetHostEntry behind an interface, so callers can substitute another
 * implementation.
 */
using System.Net;
using System.Net.Sockets;

namespace Assets.Platforms.Dalvevio.Utilities
{
	public class DnsApiWrapper : IDnsApiWrapper
	{
		public IPHostEntry GetHostEntry( string hostNameOrAddress )
		{
			return Dns.GetHostEntry( hostNameOrAddress );
		}
	}
}
