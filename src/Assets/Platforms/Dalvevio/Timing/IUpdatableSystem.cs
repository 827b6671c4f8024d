/*
 * A system driven by Update calls that pass an IDeltaTime.
 */
using Assets.Platforms.Dalvevio.Time;

namespace Assets.Platforms.Dalvevio.Timing {
	public interface IUpdatableSystem {
		void Update(IDeltaTime delta);
	}
}
