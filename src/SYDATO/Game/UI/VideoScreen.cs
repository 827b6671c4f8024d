/*
 * The full-screen player for the intro and outro movies. One screen exists at a time and is reached
 * through static members; UIControllerBase.CreateVideoScreen makes it from its prefab. The screen's
 * VideoPlayer plays the serialized intro or outro clip; when the player reaches the clip's end, the
 * screen hides and raises OnVideoFinished, so the flow that waits on the video goes on. Pause,
 * UnPause and Stop are passed to the player; Stop ends a video without that event.
 */
using System;
using UnityEngine;
using UnityEngine.Video;

namespace SYDATO.Game.UI
{
    public class VideoScreen : MonoBehaviour
    {
        /// <summary>
        /// A plain delegate field, so callers may also assign null to drop every handler.
        /// </summary>
        public static Action OnVideoFinished;

        private static VideoScreen _instance;

        [SerializeField] private VideoClip introClip;
        [SerializeField] private VideoClip outroClip;

        private VideoPlayer videoPlayer;
        private Action finishedCallback;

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

        public static bool IsPlaying => HasInstance && _instance.videoPlayer.isPlaying;

        public static bool IsPaused => HasInstance && _instance.videoPlayer.isPaused;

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
            Play("intro", HasInstance ? _instance.introClip : null, onFinished);
        }

        public static void PlayOutro(Action onFinished)
        {
            Play("outro", HasInstance ? _instance.outroClip : null, onFinished);
        }

        public static void Pause()
        {
            if (IsPlaying)
            {
                _instance.videoPlayer.Pause();
            }
        }

        public static void UnPause()
        {
            if (IsPaused)
            {
                _instance.videoPlayer.Play();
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
            videoPlayer = GetComponent<VideoPlayer>();
            videoPlayer.loopPointReached += HandleLoopPointReached;
        }

        private void OnDisable()
        {
            // Hiding the screen ends a running video, as the player stops with the object.
            StopPlayback();
        }

        private void OnDestroy()
        {
            if (_instance == this)
            {
                _instance = null;
            }
        }

        private static void Play(string videoName, VideoClip clip, Action onFinished)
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
            Debug.Log("VideoScreen: playing " + videoName);
            _instance.finishedCallback = onFinished;
            _instance.videoPlayer.clip = clip;
            _instance.videoPlayer.Play();
        }

        private void StopPlayback()
        {
            finishedCallback = null;
            videoPlayer.Stop();
        }

        private void HandleLoopPointReached(VideoPlayer source)
        {
            Action onFinished = finishedCallback;
            StopPlayback();
            IsVisible = false;

            onFinished?.Invoke();
            OnVideoFinished?.Invoke();
        }
    }
}
