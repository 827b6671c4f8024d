/*
 * Resolves a host-or-address and port combination given as one string.
 */
namespace Assets.Platforms.Dalvevio.Utilities {
	public interface IDnsResolver {
		string Resolve(string hostNameOrAddressPortCombination);
	}
}
