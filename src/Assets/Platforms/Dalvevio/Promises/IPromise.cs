/*
 * Minimal promise: value, finished flag and error, with Then returning a promise for chaining and
 * OnError for failures.
 */
using System;

namespace Assets.Platforms.Dalvevio.Promises {
	public interface IPromise<TValue> {
		TValue Value { get; }

		bool HasFinished { get; }
		Exception Error { get; }

		IPromise<TValue> Then(Action<IPromise<TValue>> action);
		void OnError(Action<IPromise<TValue>> action);
	}
}
