/*
 * Swaps the sprite on this object's Image, SpriteRenderer or Selectable image for one chosen per
 * platform, or for a mouse-mode sprite while the mouse controls input. Refresh runs on each enable
 * and, when handleInputDeviceChanges is set, on each input device change. A lookup that yields no
 * sprite leaves the current one in place. Without a debug override, the platform used is Desktop.
 */
using SYDATO.Core;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace SYDATO.Game.UI
{
    public class PlatformSpriteProvider : MonoBehaviour
    {
        [System.Serializable]
        public class PlatformSprite
        {
            public SupportedPlatforms platform;
            public Sprite sprite;
        }

        public enum SupportedPlatforms
        {
            Undefined = 0,
            PS4 = (int)RuntimePlatform.PS4,
            Switch = (int)RuntimePlatform.Switch,
            Desktop = (int)RuntimePlatform.WindowsPlayer,
            XboxOne = (int)RuntimePlatform.XboxOne,
            /// <summary>
            /// Offset by 1000 to keep it apart from the platform values above; Universal implicitly
            /// takes the next value, PS4_ALT + 1.
            /// </summary>
            PS4_ALT = (int)RuntimePlatform.PS4 + 1000,
            Universal
        };

        [SerializeField]
        private SupportedPlatforms debugOverride = SupportedPlatforms.Undefined;
        [SerializeField]
        private bool suppressErrorLog = false;


        [Space]
        [SerializeField]
        private Sprite fallbackSprite = null;
        [SerializeField]
        private System.Collections.Generic.List<PlatformSprite> platformSprites = null;

        [Header("InputDevice specific")]
        [SerializeField]
        private bool handleInputDeviceChanges = false;
        [SerializeField]
        [ConditionalHide("handleInputDeviceChanges")]
        private Sprite mouseModeSprite = null;

        private void Awake()
        {
            // Captures the sprite found on the object at Awake when no fallback is assigned.
            if (fallbackSprite == null)
            {
                fallbackSprite = GetComponentSprite();
            }

        }

        private void OnEnable()
        {
            if (handleInputDeviceChanges == true)
            {
                // Remove-then-add keeps a single subscription across repeated enables.
                InputController.OnInputDeviceChanged -= HandleInputDeviceChanged;
                InputController.OnInputDeviceChanged += HandleInputDeviceChanged;
            }

            Refresh();
        }

        private void OnDisable()
        {
            InputController.OnInputDeviceChanged -= HandleInputDeviceChanged;
        }


        public void Refresh()
        {
            Sprite lookupSprite = (debugOverride != SupportedPlatforms.Undefined) ? LookupPlatformSprite(debugOverride) : LookupPlatformSprite(CurrentPlatform);
            // A null lookup, including a missing mouse-mode sprite, keeps the sprite already
            // shown.
            if (lookupSprite != null)
            {
                SetComponentSprite(lookupSprite);
            }
        }

        private Sprite LookupPlatformSprite(SupportedPlatforms platform)
        {
            if (handleInputDeviceChanges == true)
            {
                // In mouse mode the mouse sprite is returned without consulting the list, even
                // when it is null.
                if (InputController.IsMouseControlled == true)
                {
                    return mouseModeSprite;
                }
            }

            if (platformSprites != null)
            {
                // List order matters because the first Universal entry or exact match returns.
                // With [Universal A, Desktop B], sprite A is used on Desktop.
                foreach (PlatformSprite ps in platformSprites)
                {
                    if (ps.platform != SupportedPlatforms.Undefined)
                    {
                        if (ps.platform == SupportedPlatforms.Universal)
                        {
                            return ps.sprite;
                        }

                        if (ps.platform == platform)
                        {
                            return ps.sprite;
                        }
                    }
                }

                if (suppressErrorLog == false)
                {
                    Debug.LogErrorFormat("PlatformSpriteProvider: no sprite for platform {0} on [{1}{2}]", platform.ToString(), (transform.parent != null) ? transform.parent.name + "/" : string.Empty, gameObject.name);
                }
            }

            return null;
        }

        /// <summary>
        /// Fixed to Desktop; the running platform is not read here.
        /// </summary>
        private SupportedPlatforms CurrentPlatform => SupportedPlatforms.Desktop;

        /// <summary>
        /// Image is checked first, then SpriteRenderer, then a Selectable's target image.
        /// SetComponentSprite uses the same order, so the sprite is read and written on the same
        /// component.
        /// </summary>
        private Sprite GetComponentSprite()
        {
            if (TryGetComponent(out Image img))
            {
                return img.sprite;
            }
            else if (TryGetComponent(out SpriteRenderer render))
            {
                return render.sprite;
            }
            else if (TryGetComponent(out Selectable selectable))
            {
                return selectable.image.sprite;
            }

            return null;
        }

        private void SetComponentSprite(Sprite newSprite)
        {
            if (newSprite == null)
            {
                return;
            }

            if (TryGetComponent(out Image img))
            {
                img.sprite = newSprite;
            }
            else if (TryGetComponent(out SpriteRenderer render))
            {
                render.sprite = newSprite;
            }
            else if (TryGetComponent(out Selectable selectable))
            {
                selectable.image.sprite = newSprite;
            }
        }

        /// <summary>
        /// The device argument is unused; Refresh re-reads IsMouseControlled.
        /// </summary>
        private void HandleInputDeviceChanged(InputDevice newDevice)
        {
            Refresh();
        }
    }
}
