/*
 * Fixed and scaled frame delta, comparable for equality with other IDeltaTime values.
 */
using System;

namespace Assets.Platforms.Dalvevio.Time {
	public interface IDeltaTime : IEquatable<IDeltaTime> {
		float FixedDeltaTime { get; }
		float ScaledDeltaTime { get; }
	}
}
