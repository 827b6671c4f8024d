/*
 * Engine services: streaming assets path, quitting, a loading flag, coroutines, running an action
 * next frame, and current time.
 */
using System.Collections;


namespace Assets.Platforms.Dalvevio.Platform.Commons {
	public interface IApplication {
		string StreamingAssetsPath { get; }

		void QuitGame();
		bool IsLoading { get; set; }

		void StartCoroutine(IEnumerator routine);
		void ExecuteNextFrame(System.Action action);

		float Time { get; }
	}
}
