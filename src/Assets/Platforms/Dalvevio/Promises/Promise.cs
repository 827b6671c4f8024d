/*
 * Implements a holder that finishes once, with either a value or an error. Success callbacks wait
 * in a queue until then, and the holder keeps a single error callback. Set stores the outcome and
 * marks the holder finished, then runs the success or error callbacks and after them the one
 * on-finish action. The extension methods chain holders by registering Then and OnError on a
 * source, so its value (optionally transformed) or its error is set on a target.
 */
using System;

#pragma warning disable 1591

namespace Assets.Platforms.Dalvevio.Promises {
	public sealed class Promise<TValue> : IPromise<TValue> {
		/// <summary>
		/// When true, an error set while no error callback is registered is thrown again as
		/// PromiseHasError once the callbacks have run; ForwardTo copies this flag to the holder it
		/// creates.
		/// </summary>
		internal readonly bool mThrowUnhandledError;
		Action<IPromise<TValue>> mErrorCallback;
		TValue mValue;
		Action mThenActions;
		Exception mError;

		/// <summary>
		/// Starts as a no-op, and SetOnFinishAction replaces it rather than adding to it, so only
		/// the last action set will run.
		/// </summary>
		Action mOnDidFinishAction = () => { };

		public Promise(bool throwUnhandledError) {
			mThrowUnhandledError = throwUnhandledError;
		}

		public Promise() : this(true) {
		}

		/// <summary>
		/// A second Set of either kind throws PromiseAlreadySet; success callbacks run before the
		/// on-finish action.
		/// </summary>
		public Promise<TValue> Set(TValue value) {
			if (HasFinished)
				throw new PromiseAlreadySet(mValue, mError);

			Value = value;
			HasFinished = true;

			DispatchThenActions();
			DispatchOnFinishAction();
			return this;
		}

		void DispatchThenActions() {
			if (mThenActions == null)
				return;

			mThenActions();
		}

		public Promise<TValue> Set(Exception error) {
			if (HasFinished)
				throw new PromiseAlreadySet(mValue, mError);

			Error = error;
			HasFinished = true;

			DispatchErrorCallback();
			DispatchOnFinishAction();
			// Runs last, so the callbacks and the on-finish action have already seen the error
			// before an unhandled one is thrown to whoever called Set.
			ThrowErrorIfNecessary(error);
			return this;
		}

		void ThrowErrorIfNecessary(Exception error) {
			if (HasFinished && Error != null && mErrorCallback == null && mThrowUnhandledError)
				throw new PromiseHasError(error);
		}

		void DispatchErrorCallback() {
			if (!HasFinished || Error == null || mErrorCallback == null)
				return;

			mErrorCallback(this);
		}

		void DispatchOnFinishAction() {
			if (mOnDidFinishAction == null)
				return;

			mOnDidFinishAction();
		}

		public TValue Value {
			get {
				if (!HasFinished)
					throw new PromiseNotFinished();

				if (Error != null)
					throw new PromiseHasError(Error);

				return mValue;
			}
			private set { mValue = value; }
		}

		public bool HasFinished { get; private set; } = false;

		public Exception Error {
			get {
				if (!HasFinished)
					throw new PromiseNotFinished();

				return mError;
			}
			private set { mError = value; }
		}

		/// <summary>
		/// If the holder has finished with a value, the action runs at once; otherwise it is
		/// queued, and queued actions run only from Set with a value, so after an error they never
		/// run.
		/// </summary>
		public IPromise<TValue> Then(Action<IPromise<TValue>> action) {
			if (HasFinished && Error == null)
				action(this);
			else
				AddThenAction(() => Call(action));

			return this;
		}

		void AddThenAction(Action action) {
			mThenActions += action;
		}

		void Call(Action<IPromise<TValue>> action) {
			action(this);
		}

		/// <summary>
		/// Only one error callback is allowed, and if the error is already set it runs immediately.
		/// </summary>
		public void OnError(Action<IPromise<TValue>> action) {
			if (mErrorCallback != null)
				throw new global::Dalvevio.Core.Compatibility.Promises.PromiseOnErrorSetTwice();

			mErrorCallback = action;
			DispatchErrorCallback();
		}

		internal void SetOnFinishAction(Action action) {
			mOnDidFinishAction = action;
		}
	}
	
	public class PromiseAlreadySet : Exception {
		public PromiseAlreadySet(object promiseValue, Exception promiseException) : base(CreateMessage(promiseValue, promiseException)) {
		}

		static string CreateMessage(object promiseValue, Exception promiseException) {
			// An error takes precedence over a value in the message; when both are null, the
			// message reports a null result.
			return String.Format("Promise was already set! {0}",
				promiseValue != null || promiseException != null
					? promiseException != null
						? String.Format("Exception: {0} {1}", promiseException.GetType().Name, promiseException.Message)
						: String.Format("Value: {0}", promiseValue)
					: "Value or Exception was set to (null)."
			);
		}
	}

	public static class PromiseExtensions {
		public static Promise<TTarget> ForwardTo<TSource, TTarget>(this IPromise<TSource> sourcePromise, Func<TSource, TTarget> transformer) {
			var sourcePromiseConcrete = sourcePromise as Promise<TSource>;
			// A holder of another class has no throw flag to copy, so the target gets the default
			// of true.
			if (sourcePromiseConcrete == null)
				return sourcePromise.ForwardTo(new Promise<TTarget>(), transformer);
			return sourcePromise.ForwardTo(new Promise<TTarget>(sourcePromiseConcrete.mThrowUnhandledError), transformer);
		}

		public static Promise<TTarget> ForwardTo<TSource, TTarget>(this IPromise<TSource> sourcePromise, Promise<TTarget> targetPromise, Action<TSource, Promise<TTarget>> processAction) {
			sourcePromise
				.Then(p => processAction(p.Value, targetPromise))
				.OnError(p => targetPromise.Set(p.Error));
			return targetPromise;
		}

		public static Promise<T> ForwardTo<T>(this IPromise<T> sourcePromise, Promise<T> targetPromise) {
			return sourcePromise.ForwardTo(targetPromise, v => v);
		}

		public static Promise<TTarget> ForwardTo<TSource, TTarget>(this IPromise<TSource> sourcePromise, Promise<TTarget> targetPromise, Func<TSource, TTarget> transformer) {
			sourcePromise
				.Then(p => TransformPromiseValue(targetPromise, transformer, p))
				.OnError(p => targetPromise.Set(p.Error));
			return targetPromise;
		}

		static void TransformPromiseValue<TSource, TTarget>(Promise<TTarget> targetPromise, Func<TSource, TTarget> transformer, IPromise<TSource> sourcePromise) {
			try {
				targetPromise.Set(transformer(sourcePromise.Value));
			} catch (Exception e) {
				// Being finished here means Set succeeded and a callback of the target threw, so
				// the exception is rethrown instead of setting the target a second time.
				if (targetPromise.HasFinished)
					throw;
				targetPromise.Set(e);
			}
		}

		public static void FollowedBy<T1, T2>(this IPromise<T1> promise1, Func<T1, IPromise<T2>> action, Promise<T2> targetPromise) {
			promise1.FollowedBy(action, targetPromise, v => v);
		}
		
		/// <summary>
		/// The action is called only after promise1 has a value; its result is transformed into
		/// targetPromise, and an error from either stage is set on targetPromise.
		/// </summary>
		public static void FollowedBy<T1, T2, T3>(this IPromise<T1> promise1, Func<T1, IPromise<T2>> action, Promise<T3> targetPromise, Func<T2, T3> transformer) {
			promise1
				.Then(p1 => {
					action(p1.Value)
						.Then(p2 => TransformPromiseValue(targetPromise, transformer, p2))
						.OnError(p2 => targetPromise.Set(p2.Error));
				})
				.OnError(p1 => targetPromise.Set(p1.Error));
		}
	}
	
	public class PromiseNotFinished : Exception {
		public PromiseNotFinished() : base("Promise hasn't finished yet!") {
		}

		public PromiseNotFinished(string message) : base(message) {
		}
	}
}

#pragma warning restore 1591
