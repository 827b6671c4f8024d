/*
 * The full-screen player for the intro and outro movies. One screen exists at a time and is reached
 * through static members; UIControllerBase.CreateVideoScreen makes it from its prefab. No movie is
 * decoded: a started video runs until the next frame (longer while paused), then the screen hides
 * and raises OnVideoFinished, so the flow that waits on the video goes on. Stop ends a video
 * without that event.
 */
using System;
using System.Collections;
using UnityEngine;

namespace SYDATO.Game.UI
{
    public class VideoScreen : MonoBehaviour
    {
        /// <summary>
        /// A plain delegate field, so callers may also assign null to drop every handler.
        /// </summary>
        public static Action OnVideoFinished;

        private static VideoScreen _instance;

        private Coroutine playback;
        private bool isPlaying;
        private bool isPaused;

        public static bool HasInstance => _instance != null;

        public static bool IsVisible
        {
            get => HasInstance && _instance.gameObject.activeInHierarchy;
            set
            {
                if (HasInstance)
                {
                    _instance.gameObject.SetActive(value);
                }
            }
        }

        public static bool IsPlaying => HasInstance && _instance.isPlaying;

        public static bool IsPaused => HasInstance && _instance.isPaused;

        public static VideoScreen CreateFromPrefab(VideoScreen prefab)
        {
            if (!HasInstance)
            {
                _instance = Instantiate(prefab);
            }
            return _instance;
        }

        public static void PlayIntro(Action onFinished)
        {
            Play("intro", onFinished);
        }

        public static void PlayOutro(Action onFinished)
        {
            Play("outro", onFinished);
        }

        public static void Pause()
        {
            if (IsPlaying)
            {
                _instance.isPaused = true;
            }
        }

        public static void UnPause()
        {
            if (HasInstance)
            {
                _instance.isPaused = false;
            }
        }

        public static void Stop()
        {
            if (HasInstance)
            {
                _instance.StopPlayback();
            }
        }

        public void SetUICamera(Camera camera)
        {
            Canvas canvas = GetComponent<Canvas>();
            if (canvas != null)
            {
                canvas.worldCamera = camera;
            }
        }

        private void Awake()
        {
            if (_instance == null)
            {
                _instance = this;
            }
        }

        private void OnDisable()
        {
            // Hiding the screen ends a running video, as its coroutine stops with the object.
            playback = null;
            isPlaying = false;
            isPaused = false;
        }

        private void OnDestroy()
        {
            if (_instance == this)
            {
                _instance = null;
            }
        }

        private static void Play(string videoName, Action onFinished)
        {
            // Without a screen there is nothing to show, and the video counts as finished at once.
            if (!HasInstance)
            {
                Debug.LogWarning("VideoScreen: no screen to play the " + videoName + " on ...");
                onFinished?.Invoke();
                OnVideoFinished?.Invoke();
                return;
            }

            _instance.StopPlayback();
            IsVisible = true;
            _instance.playback = _instance.StartCoroutine(_instance.PlayVideo(videoName, onFinished));
        }

        private void StopPlayback()
        {
            if (playback != null)
            {
                StopCoroutine(playback);
            }
            playback = null;
            isPlaying = false;
            isPaused = false;
        }

        private IEnumerator PlayVideo(string videoName, Action onFinished)
        {
            Debug.Log("VideoScreen: playing " + videoName);
            isPlaying = true;
            isPaused = false;

            do
            {
                yield return null;
            }
            while (isPaused);

            playback = null;
            isPlaying = false;
            IsVisible = false;

            onFinished?.Invoke();
            OnVideoFinished?.Invoke();
        }
    }
}
