/*
 * Disposable dispatcher that schedules tasks, registers and unregisters systems, and creates child
 * dispatchers.
 */
using System;

namespace Assets.Platforms.Dalvevio.Timing {

	public interface IUpdateDispatcher : IDisposable {
		void Schedule(IUpdatableTask task);

		void Register(IUpdatableSystem system);
		void Unregister(IUpdatableSystem system);

		IUpdateDispatcher CreateChildDispatcher();
	}
}
