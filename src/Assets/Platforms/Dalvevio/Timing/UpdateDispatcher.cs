/*
 * Updates its registered systems and scheduled tasks once per Update call. A task is updated until
 * it reports Completed; it is then dropped and its Callback runs. A root dispatcher is updated by
 * its owner; a child, made by CreateChildDispatcher, is registered with its parent, updated by it
 * and unregistered again when disposed.
 */
using System.Collections.Generic;
using Assets.Platforms.Dalvevio.Time;

namespace Assets.Platforms.Dalvevio.Timing {
	public sealed class UpdateDispatcher : IUpdateDispatcher, IUpdatableSystem {
		readonly bool mIsRoot;
		UpdateDispatcher mParent;
		readonly List<IUpdatableSystem> mSystems = new List<IUpdatableSystem>();
		readonly List<IUpdatableTask> mTasks = new List<IUpdatableTask>();

		public UpdateDispatcher(bool isRoot) {
			mIsRoot = isRoot;
		}

		public void Schedule(IUpdatableTask task) {
			mTasks.Add(task);
		}

		public void Register(IUpdatableSystem system) {
			if (!mSystems.Contains(system))
				mSystems.Add(system);
		}

		public void Unregister(IUpdatableSystem system) {
			mSystems.Remove(system);
		}

		public IUpdateDispatcher CreateChildDispatcher() {
			var child = new UpdateDispatcher(false) { mParent = this };
			Register(child);
			return child;
		}

		public void Update(IDeltaTime delta) {
			foreach (var system in mSystems.ToArray())
				system.Update(delta);

			foreach (var task in mTasks.ToArray()) {
				if (!task.Completed)
					task.Update(delta);
				if (task.Completed) {
					mTasks.Remove(task);
					task.Callback?.Invoke();
				}
			}
		}

		public void Dispose() {
			mSystems.Clear();
			mTasks.Clear();
			if (!mIsRoot && mParent != null)
				mParent.Unregister(this);
			mParent = null;
		}
	}
}
