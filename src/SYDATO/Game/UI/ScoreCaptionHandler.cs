/*
 * Shows coin progress for a level set. It displays an optional required-coins label colored by
 * whether that amount is reached, plus an achieved count with an optional total. It also exposes
 * toggles for a bonus image and the CanvasGroup alpha.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace SYDATO.Game.UI
{
    public class ScoreCaptionHandler : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI requiredLabel;
        [SerializeField] private TextMeshProUGUI scoreLabel;
        [SerializeField] private Image bonusImage;

        /// <summary>
        /// Without a CanvasGroup, the getter returns 1 and the setter does nothing.
        /// </summary>
        public float CanvasAlpha
        {
            get 
            {
                CanvasGroup cg;
                if (TryGetComponent(out cg))
                    return cg.alpha;

                return 1;
            }
            set
            {
                CanvasGroup cg;
                if (TryGetComponent(out cg))
                    cg.alpha = value;
            }
        }

        // --------------------------
        // informational for caption
        // --------------------------
        public bool ShowBonusImage
        {
            set
            {
                if (bonusImage != null)
                    bonusImage.enabled = value;
            }
        }

        /// <summary>
        /// -1 means no requirement, which hides the required label.
        /// </summary>
        public void SetCoinCounts(int achieved, int totalAchievable) => 
            SetCoinCounts(-1, achieved, totalAchievable);

        public void SetCoinCounts(int required, int achieved, int totalAchievable)
        {
            if(requiredLabel != null)
            {
                if (required >= 0)
                {
                    requiredLabel.enabled = true;
                    // Red while required exceeds achieved, otherwise green. For example, 30
                    // required with 25 achieved shows red; with 30 achieved it shows green.
                    requiredLabel.text = UIColors.Colorize(required.ToString(), required > achieved ? "#CE0300" : "#58CD24");
                }
                else
                {
                    requiredLabel.enabled = false;
                }
            }

            // A total of 0 or less shows only the achieved count: "12" instead of "12/40".
            if(totalAchievable > 0)
            {
                scoreLabel.text = achieved + "/" + totalAchievable;
            }
            else
            {
                scoreLabel.text = achieved.ToString();
            }
        }
    }
}
