/*
 * An updatable task that reports completion and holds a settable callback.
 */
using System;
using Assets.Platforms.Dalvevio.Time;

namespace Assets.Platforms.Dalvevio.Timing {
	public interface IUpdatableTask {
		bool Completed { get; }
		Action Callback { get; set; }
		void Update(IDeltaTime delta);
	}
}
