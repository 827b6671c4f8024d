/*
 * Adapts Unity application services for the platform layer: coroutines go to the injected service,
 * time and the streaming-assets path come from Unity, and QuitGame only logs.
 */
using System;
using System.Collections;

namespace Assets.Platforms.Dalvevio.Platform.Commons
{
    public class GameApplication : IApplication
    {
        private readonly ICoroutineService mCoroutineService;

        public GameApplication(ICoroutineService coroutineService)
        {
            mCoroutineService = coroutineService;
        }

        public string StreamingAssetsPath => UnityEngine.Application.streamingAssetsPath;
        public void QuitGame()
        {
            Logging.Logger.Default.Info("Quit Game called");
        }

        public bool IsLoading { get; set; }
        public void StartCoroutine(IEnumerator routine)
        {
            mCoroutineService.StartCoroutine(routine);
        }

        private IEnumerator NextFrameCoroutine(Action action)
        {
            yield return null;
            action?.Invoke();
        }

        /// <summary>
        /// Runs the action one frame later by yielding once inside a coroutine on the same service.
        /// </summary>
        public void ExecuteNextFrame(Action action)
        {
            StartCoroutine(NextFrameCoroutine(action));
        }

        /// <summary>
        /// Unity's scaled game time; it stops while timeScale is zero, which also pauses delays
        /// measured against it.
        /// </summary>
        public float Time => UnityEngine.Time.time;
    }
}
