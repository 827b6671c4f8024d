/*
 * Simpler update contract that takes the delta as a plain float.
 */
namespace Assets.Platforms.Dalvevio.Timing {
	public interface IUpdateable {
		void Update(float delta);
	}
}
