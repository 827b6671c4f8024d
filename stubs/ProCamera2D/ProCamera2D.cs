// Stand-in for ProCamera2D's main camera component (the ProCamera2D asset is not available outside Unity).
using System.Collections.Generic;
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    // Follows its targets at once (each frame, the influence-weighted mean of their positions); zooms ease over their duration.
    public class ProCamera2D : MonoBehaviour
    {
        public List<CameraTarget> CameraTargets = new List<CameraTarget>();

        private bool zooming;
        private float zoomFrom, zoomTo, zoomDuration, zoomElapsed, zoomWritten;
        private EaseType zoomEase;

        public CameraTarget AddCameraTarget(Transform targetTransform, float targetInfluenceH = 1f, float targetInfluenceV = 1f, float duration = 0f)
        {
            // The duration argument is ignored here, and the target gets its full influence at
            // once. ProCamera2D eases a new target's influence in over that duration.
            var target = new CameraTarget { TargetTransform = targetTransform, TargetInfluenceH = targetInfluenceH, TargetInfluenceV = targetInfluenceV };
            CameraTargets.Add(target);
            return target;
        }

        public void RemoveCameraTarget(Transform targetTransform, float duration = 0f)
        {
            // Matching targets are removed at once whatever the duration. ProCamera2D fades their
            // influence out over the duration first.
            CameraTargets.RemoveAll(t => t.TargetTransform == targetTransform);
        }

        public void RemoveAllCameraTargets(float duration = 0f)
        {
            // The duration is ignored here too, so all targets are dropped at once.
            CameraTargets.Clear();
        }

        public void MoveCameraInstantlyToPosition(Vector2 cameraPos)
        {
            transform.position = new Vector3(cameraPos.x, cameraPos.y, transform.position.z);
        }

        // The stand-in caches no screen size: it reads the camera's size when it needs it.
        public void CalculateScreenSize()
        {
        }

        // A positive amount zooms out: the camera's orthographic size grows by it.
        public void Zoom(float zoomAmount, float duration = 1f, EaseType zoomEase = EaseType.EaseInOut)
        {
            Camera cam = GetComponent<Camera>();
            if (cam == null)
                return;
            zoomFrom = cam.orthographicSize;
            zoomTo = zoomFrom + zoomAmount;
            zoomDuration = duration;
            zoomElapsed = 0f;
            zoomWritten = zoomFrom;
            this.zoomEase = zoomEase;
            zooming = true;
            StepZoom(cam, 0f);
        }

        private void LateUpdate()
        {
            if (zooming)
                StepZoom(GetComponent<Camera>(), Time.deltaTime);
            if (TryGetComponent(out ProCamera2DCinematics cinematics) && cinematics.IsPlaying)
                return;
            if (TryGetFollowPosition(out Vector2 goal))
                MoveCameraInstantlyToPosition(goal);
        }

        // A size set by anyone else ends the zoom.
        private void StepZoom(Camera cam, float deltaTime)
        {
            if (cam == null || !Mathf.Approximately(cam.orthographicSize, zoomWritten))
            {
                zooming = false;
                return;
            }
            zoomElapsed += deltaTime;
            float k = zoomDuration > 0f ? Mathf.Clamp01(zoomElapsed / zoomDuration) : 1f;
            cam.orthographicSize = zoomWritten = Mathf.Lerp(zoomFrom, zoomTo, Ease(zoomEase, k));
            zooming = k < 1f;
        }

        internal bool TryGetFollowPosition(out Vector2 position)
        {
            position = transform.position;
            float x = 0f, y = 0f, weightH = 0f, weightV = 0f;
            foreach (CameraTarget target in CameraTargets)
            {
                if (target == null || target.TargetTransform == null)
                    continue;
                Vector3 p = target.TargetTransform.position;
                x += p.x * target.TargetInfluenceH;
                y += p.y * target.TargetInfluenceV;
                weightH += target.TargetInfluenceH;
                weightV += target.TargetInfluenceV;
            }
            if (weightH > 0f)
                position.x = x / weightH;
            if (weightV > 0f)
                position.y = y / weightV;
            return weightH > 0f || weightV > 0f;
        }

        internal static float Ease(EaseType type, float t)
        {
            switch (type)
            {
                case EaseType.Linear: return t;
                case EaseType.EaseIn: return t * t;
                case EaseType.EaseOut: return t * (2f - t);
                default: return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
            }
        }
    }

    [System.Serializable]
    public class CameraTarget
    {
        public Transform TargetTransform;
        public float TargetInfluenceH = 1f;
        public float TargetInfluenceV = 1f;
    }
}
