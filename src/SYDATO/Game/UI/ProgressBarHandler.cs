/*
 * A panel that shows a 0–1 progress value as the fill of a Filled Image and as a percentage label,
 * optionally hiding itself at zero and showing itself above zero. SetProgress stores the clamped
 * value, updates both views and notifies OnProgressChange.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


namespace SYDATO.Game.UI
{
    public class ProgressBarHandler : PanelHandlerBase
    {

        [SerializeField]
        private Image _progressImage = null;
        [SerializeField]
        private TMP_Text progressLabel = null;
        [SerializeField]
        [Range(0,1)]
        private float defaultValue = 0;
        [SerializeField]
        private bool flippedFill = false;
        [SerializeField]
        private bool autoVisibility = false;
        
        private float internalValue;

        public Action<float> OnProgressChange;
        
        protected override void Awake()
        {
            base.Awake();

            if (_progressImage == null)
            {
                // Takes the first Filled Image on or under the panel, including inactive children.
                foreach (Image img in GetComponentsInChildren<Image>(true))
                {
                    if (img.type == Image.Type.Filled)
                    {
                        _progressImage = img;
                        break;
                    }
                }
            }

            if (progressLabel == null)
            {
                progressLabel = GetComponentInChildren<TMP_Text>();
            }

            if (_progressImage == null)
            {
                Debug.LogErrorFormat("ProgressBarhandler: no fitting image type found ( Image.type == Filled ) on '{0}'", name);
            }

            internalValue = 0;

        }



        protected override void Start()
        {
            // Set before base.Start, so base.Start's hideAtStart decision replaces any show or
            // hide from autoVisibility here.
            SetProgress(defaultValue);
            base.Start();
        }

        public Image ProgressImage => _progressImage;

        public float GetProgress()
        {
            return internalValue;
        }

        public void SetProgress(float progress)
        {
            internalValue = Mathf.Clamp01(progress);

            if (autoVisibility)
            {
                // With autoVisibility on, 0 or below hides the bar, and any positive value shows
                // it if it is hidden.
                if (progress <= 0)
                {
                    Hide();
                }
                else if (IsVisible == false)
                {
                    Show();
                }
            }

            if (_progressImage != null)
            {
                // flippedFill reverses the fill, so 0.25 fills 0.75.
                _progressImage.fillAmount = flippedFill ? 1.0f - progress : progress;
            }

            if (progressLabel != null)
            {
                
                // The label uses the clamped value rounded to a whole percent: 1.3 shows 100% and
                // 0.456 shows 46%.
                progressLabel.SetText(Mathf.RoundToInt(Mathf.Clamp01(progress) * 100) + "%");
            }

            if (OnProgressChange != null)
            {
                // Listeners receive the stored, clamped value.
                OnProgressChange.Invoke(GetProgress());
            }
        }

        public void SetAutoVisibility(bool flag)
        {
            autoVisibility = flag;
            // Reapplies the stored value so the new flag takes effect at once.
            SetProgress(internalValue);
        }
    }
}
