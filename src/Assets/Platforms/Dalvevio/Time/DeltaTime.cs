/*
 * A frame's scaled and fixed delta, set anew each frame by its owner; equal to another IDeltaTime
 * with the same two values.
 */
namespace Assets.Platforms.Dalvevio.Time {
	public sealed class DeltaTime : IDeltaTime {
		public float ScaledDeltaTime { get; private set; }
		public float FixedDeltaTime { get; private set; }

		public DeltaTime(float scaledDeltaTime, float fixedDeltaTime) {
			Set(scaledDeltaTime, fixedDeltaTime);
		}

		public void Set(float scaledDeltaTime, float fixedDeltaTime) {
			ScaledDeltaTime = scaledDeltaTime;
			FixedDeltaTime = fixedDeltaTime;
		}

		public bool Equals(IDeltaTime other) {
			return other != null && other.ScaledDeltaTime == ScaledDeltaTime && other.FixedDeltaTime == FixedDeltaTime;
		}

		public override bool Equals(object obj) {
			return Equals(obj as IDeltaTime);
		}

		public override int GetHashCode() {
			return ScaledDeltaTime.GetHashCode() * 31 + FixedDeltaTime.GetHashCode();
		}
	}
}
