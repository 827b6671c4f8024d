// Stand-in for ProCamera2D's cinematics extension (the ProCamera2D asset is not available outside Unity).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    // Play walks the camera through its targets frame by frame (Host.FrameUpdate): ease to each, raise OnCinematicTargetReached,
    // hold (a negative hold lasts until Stop), then ease back over EndDuration to where the camera follows and to its start size.
    public class ProCamera2DCinematics : MonoBehaviour
    {
        public List<CinematicTarget> CinematicTargets = new List<CinematicTarget>();
        public float EndDuration = 1f;
        public EaseType EndEaseType = EaseType.EaseOut;
        public UnityEvent<int> OnCinematicTargetReached = new UnityEvent<int>();

        private IEnumerator walk;
        private bool stopRequested;
        private bool ending;
        private Vector2 startPosition;
        private float startSize;

        public bool IsPlaying { get; private set; }

        public void AddCinematicTarget(Transform targetTransform, float easeInDuration = 1f, float holdDuration = 1f, float zoom = 1f,
            EaseType easeType = EaseType.EaseOut, string sendMessageName = "", string sendMessageParam = "")
        {
            CinematicTargets.Add(new CinematicTarget
            {
                TargetTransform = targetTransform,
                EaseInDuration = easeInDuration,
                HoldDuration = holdDuration,
                Zoom = zoom,
                EaseType = easeType,
                SendMessageName = sendMessageName,
                SendMessageParam = sendMessageParam
            });
        }

        public void Play()
        {
            if (IsPlaying && !ending)
                return;
            if (!IsPlaying)
            {
                Camera cam = GetComponent<Camera>();
                startPosition = transform.position;
                startSize = cam != null ? cam.orthographicSize : 0f;
            }
            IsPlaying = true;
            stopRequested = ending = false;
            walk = Walk();
        }

        public void Stop()
        {
            if (IsPlaying)
                stopRequested = true;
        }

        protected virtual void OnEnable()
        {
            Host.FrameUpdate -= Step;
            Host.FrameUpdate += Step;
        }

        protected virtual void OnDisable()
        {
            Host.FrameUpdate -= Step;
        }

        private void Step()
        {
            if (this == null)
                Host.FrameUpdate -= Step;
            else if (walk != null && !walk.MoveNext())
                walk = null;
        }

        private IEnumerator Walk()
        {
            for (int i = 0; i < CinematicTargets.Count && !stopRequested; i++)
            {
                CinematicTarget target = CinematicTargets[i];
                Transform goal = target.TargetTransform;
                IEnumerator glide = Glide(() => goal != null ? (Vector2)goal.position : (Vector2)transform.position,
                    target.Zoom > 0f ? startSize / target.Zoom : startSize, target.EaseInDuration, target.EaseType);
                while (glide.MoveNext())
                    yield return null;
                if (stopRequested)
                    break;
                OnCinematicTargetReached.Invoke(i);
                if (!string.IsNullOrEmpty(target.SendMessageName) && goal != null)
                    goal.SendMessage(target.SendMessageName, target.SendMessageParam, SendMessageOptions.DontRequireReceiver);
                for (float held = 0f; !stopRequested && (target.HoldDuration < 0f || held < target.HoldDuration); held += Time.deltaTime)
                    yield return null;
            }
            ending = true;
            ProCamera2D follow = GetComponent<ProCamera2D>();
            IEnumerator back = Glide(() => follow != null && follow.TryGetFollowPosition(out Vector2 p) ? p : startPosition,
                startSize, EndDuration, EndEaseType);
            while (back.MoveNext())
                yield return null;
            IsPlaying = stopRequested = ending = false;
        }

        private IEnumerator Glide(Func<Vector2> goal, float goalSize, float duration, EaseType ease)
        {
            Camera cam = GetComponent<Camera>();
            Vector2 fromPosition = transform.position;
            float fromSize = cam != null ? cam.orthographicSize : 0f;
            for (float elapsed = 0f; ; elapsed += Time.deltaTime)
            {
                float k = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
                float e = ProCamera2D.Ease(ease, k);
                Vector2 position = Vector2.Lerp(fromPosition, goal(), e);
                transform.position = new Vector3(position.x, position.y, transform.position.z);
                if (cam != null && goalSize > 0f)
                    cam.orthographicSize = Mathf.Lerp(fromSize, goalSize, e);
                if (k >= 1f || (stopRequested && !ending))
                    yield break;
                yield return null;
            }
        }
    }

    [Serializable]
    public class CinematicTarget
    {
        public Transform TargetTransform;
        public float EaseInDuration = 1f;
        public float HoldDuration = 1f;
        public float Zoom = 1f;
        public EaseType EaseType = EaseType.EaseOut;
        public string SendMessageName;
        public string SendMessageParam;
    }
}
