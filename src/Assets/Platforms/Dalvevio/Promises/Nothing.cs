/*
 * The value of a promise that carries no result, only the fact that it finished.
 */
namespace Assets.Platforms.Dalvevio.Promises {
	public sealed class Nothing {
	}
}
