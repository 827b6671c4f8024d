/*
 * A panel that is hidden at start when the running platform differs from the configured one.
 */
using UnityEngine;

namespace SYDATO.Game.UI
{
    public class PlatformSelectivePanel : PanelHandlerBase
    {
        [Space] 
        [SerializeField]
        private SupportedRuntimePlatforms platform;
        [SerializeField]
        private bool keepVisibleInEditMode = true;


        protected override void Awake()
        {
            base.Awake();

            // A match does not force the panel visible, so the inspector's hideAtStart still
            // decides then. This runs after base.Awake and before Start reads the flag.
            if (CheckPlatform() == false)
            {
                SetHideAtStart(true);
            }
        }

        private bool CheckPlatform()
        {
            SupportedRuntimePlatforms current = (SupportedRuntimePlatforms)Application.platform;
            return (platform == current);
        }
    }
}
