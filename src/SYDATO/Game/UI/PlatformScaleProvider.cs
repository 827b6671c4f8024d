/*
 * Scales this transform uniformly by a per-platform factor. Awake stores the authored scale, and
 * Start waits until the end of the first frame before applying the factor for the override or the
 * running platform. A platform without an entry keeps the authored scale.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SYDATO.Game.UI
{
    public class PlatformScaleProvider : PlatformProviderBase
    {
        [System.Serializable]
        public class PlatformScales
        {
            public SupportedPlatforms platform;
            public float scale = 1.0f;
        }

        [SerializeField]
        private List<PlatformScales> platformScaleFactors = null;

        private Vector3 scaleAtLaunch;


        void Awake()
        {
            scaleAtLaunch = this.transform.localScale;
        }

        // Start is called before the first frame update
        void Start()
        {
            StartCoroutine(ApplyAfterEndOfFrame());
        }

        private Vector3 LookupPlatformScale(RuntimePlatform platform)
        {
            if (platformScaleFactors != null)
            {
                foreach (PlatformScales ps in platformScaleFactors)
                {
                    // The first entry with the same RuntimePlatform value wins, and Undefined
                    // entries are ignored. For example, Desktop with scale 0.8 on a Windows player
                    // gives (0.8, 0.8, 0.8).
                    if ((ps.platform != SupportedPlatforms.Undefined) && ((int)ps.platform == (int)platform))
                    {
                        return new Vector3(ps.scale, ps.scale, ps.scale);
                    }
                }

                // The error is logged only when a list is set; a null list falls back silently.
                if (suppressErrorLog == false)
                {
                    Debug.LogErrorFormat("PlatformScaleProvider: no scale for platform {0} on {1}", platform.ToString(), gameObject.name);
                }
            }

            return scaleAtLaunch;
        }

        private void ApplyPlatformScale()
        {
            this.transform.localScale = (debugOverride != SupportedPlatforms.Undefined) ? LookupPlatformScale((RuntimePlatform)debugOverride) : LookupPlatformScale(CurrentPlatform);
        }

        private IEnumerator ApplyAfterEndOfFrame()
        {
            yield return new WaitForEndOfFrame();
            ApplyPlatformScale();
        }
    }
}
