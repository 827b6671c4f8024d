/*
 * Queues platform error messages with confirm and cancel callbacks; Update drives the queue, Clear
 * empties it.
 */
using System;

namespace Assets.Platforms.Dalvevio.Platform.Commons {
	public interface IPlatformNotificationManager {
		void Clear();
		void Enqueue(PlatformError error, Action confirm, Action cancel);
		void Update();
		bool IsMessageShown();
	}
}
