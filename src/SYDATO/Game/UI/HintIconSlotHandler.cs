/*
 * Shows or hides one hint slot and writes a sprite and label into its child Image and
 * TextMeshProUGUI, which are looked up on Awake and again whenever visuals are set while inactive.
 */
using SYDATO.Game.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


namespace SYDATO.Game.UI
{
    public class HintIconSlotHandler : MonoBehaviour
    {
        public HintIconSlot slotID;

        private Image iconImage;
        private TextMeshProUGUI label;


        private void Awake()
        {
           Initialize();
        }

        public void Show()
        {
            this.gameObject.SetActive(true);
        }

        public void Hide()
        {
            this.gameObject.SetActive(false);
        }

        public void SetVisuals(Sprite newSprite, string labelText)
        {
            
            // Awake has not run on an object that was never activated, so the child references are
            // fetched here before use.
            if(isActiveAndEnabled==false)
            {
                Initialize();
            }

            // A null sprite keeps the current picture, but the label is always replaced.
            if(newSprite!=null)
            {
                iconImage.sprite = newSprite;
            }


            label.text = labelText;
        }


        private void Initialize()
        {
            iconImage=GetComponentInChildren<Image>(true);
            label=GetComponentInChildren<TextMeshProUGUI>(true);
        }
    }
}
