/*
 * Post takes a non-null action; Update is the context's periodic step.
 */
using System;
using JetBrains.Annotations;

namespace Assets.Platforms.Dalvevio.Threading {
	public interface ISynchronizationContext {
		void Post([NotNull] Action action);
		void Update();
	}
}
