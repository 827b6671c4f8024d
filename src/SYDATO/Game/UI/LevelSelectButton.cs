/*
 * Shows a level-choice button with the level's icon, title and coin score, taken from an attached
 * DescriptionHandler. Awake records the original parent and sibling index, fills in missing
 * references, then refreshes the visuals. Selecting the button scales and punches it with DOTween,
 * recolors the caption and reparents it to an anchor so it draws on top. Deselecting kills those
 * tweens and restores scale, color, caption alpha and hierarchy position. Selection and pointer
 * entry are reported to the PanelHandlerBase found among the parents.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

using TMPro;

using DG.Tweening;

namespace SYDATO.Game.UI
{
    public class LevelSelectButton : MonoBehaviour, ISelectHandler, IDeselectHandler, IDescribable, IPointerEnterHandler
    {
        [SerializeField]
        private Image iconImage;
        [SerializeField]
        private TextMeshProUGUI caption;
        [SerializeField]
        private string _sceneName;
        [SerializeField]
        private MaskedPhotoStyle buttonStyle;
        [SerializeField]
        private RectTransform contentTransform;
        [SerializeField]
        private Sprite disabledSprite;
        /// <summary>
        /// When true, Awake skips applying buttonStyle.
        /// </summary>
        [SerializeField]
        private bool lockStyle = true;
        /// <summary>
        /// Parent used to draw the button above its siblings while selected; Awake defaults it to
        /// the original parent.
        /// </summary>
        [SerializeField]
        private Transform makeTopMostAnchor;
        /// <summary>
        /// Target uniform scale while selected; 1.3 grows the button to 130 percent.
        /// </summary>
        [SerializeField]
        private float selectedScaleFactor = 1.3f;
        /// <summary>
        /// Punch strength relative to the current scale; 0 skips the punch step.
        /// </summary>
        [SerializeField]
        private float punchScaleFactor = 0.2f;

        /// <summary>
        /// Sprite restored when the button becomes interactable; captured in Initialize and
        /// replaced by the description icon in UpdateVisuals.
        /// </summary>
        private Sprite interactableIconSprite;

        private Color colorNormal;
        private Color colorHighlighted;

        private PanelHandlerBase owner;

        private Selectable _selectable;

        private DescriptionHandler descrHandler;

        private ScoreCaptionHandler scoreCaption;

        /// <summary>
        /// Score caption alpha from before selection; MakeTopMost forces it to 1 and
        /// RevertMakeTopMost restores this value.
        /// </summary>
        private float originalScoreCaptionAlpha;

        private Transform originalParent;
        private int originalSiblingIndex;

        /// <summary>
        /// Set to the instance ID and shared by all of this button's tweens, so one call can kill
        /// them all.
        /// </summary>
        private int DOTweenID;

        private void Awake()
        {
            DOTweenID = GetInstanceID();

            // Stored before any reparenting so RevertMakeTopMost can put the button back where it
            // was.
            originalParent = this.transform.parent;
            originalSiblingIndex = this.transform.GetSiblingIndex();

            if(makeTopMostAnchor == null)
            {
                makeTopMostAnchor = this.transform.parent;
            }

            // Initialize must run first, because reading scoreCaption and calling UpdateVisuals
            // both use the references it resolves.
            Initialize();

            originalScoreCaptionAlpha = scoreCaption.CanvasAlpha;

            UpdateVisuals();

            if(!lockStyle)
            {
                ApplyStyle(buttonStyle);
            }
        }

        private void OnEnable()
        {
            if(caption != null)
            {
                // OnEnable runs after Awake on first activation, so this also clears the title
                // that UpdateVisuals set; the caption stays empty until UpdateLevelTitle is
                // called.
                caption.text = string.Empty;
                caption.ForceMeshUpdate();
            }
        }

        public void OnDisable()
        {
            // Passing true makes the tweens jump to their end values before they stop.
            DOTween.Kill(DOTweenID, true);
        }

        public void OnSelect(BaseEventData eventData)
        {
            // A non-interactable button gets no animation or reparenting but still notifies its
            // owner below.
            if(_selectable.interactable)
            {
                Sequence sq = DOTween.Sequence();

                sq.SetId(DOTweenID);

                // Scales to selectedScaleFactor in 0.05 s. The punch vector is built now from the
                // current scale, not from the scaled-up one: at scale 1 with factor 0.2, it
                // punches by 0.2 per axis for 1 s with 5 vibrations.
                sq.Append(this.transform.DOScale(Vector3.one * selectedScaleFactor, 0.05f).SetId(DOTweenID));

                if(punchScaleFactor != 0.0f)
                {
                    sq.Append(this.transform.DOPunchScale(punchScaleFactor * this.transform.localScale, 1.0f, 5, 0.0f).SetId(DOTweenID));
                }

                sq.Play();

                caption.color = _selectable.colors.highlightedColor;

                MakeTopMost();
            }

            if(owner != null)
            {
                owner.OnChildSelectionChanged(_selectable);
            }
        }

        public void OnDeselect(BaseEventData eventData)
        {
            // Killed without completing; the scale is then set straight to one, so deselecting
            // mid-animation still leaves unit scale.
            if(DOTween.IsTweening(DOTweenID))
            {
                DOTween.Kill(DOTweenID, false);
            }

            this.transform.localScale = Vector3.one;

            caption.color = _selectable.colors.normalColor;

            RevertMakeTopMost();
        }

        public void OnPointerEnter(PointerEventData evtData)
        {
            if(_selectable.interactable && owner != null)
            {
                owner.OnPointerEnteredChild(_selectable);
            }
        }

        public string SceneName
        {
            get => _sceneName;
            set => _sceneName = value;
        }

        public Selectable Selectable
        {
            get => _selectable;
        }

        /// <summary>
        /// Finds the DescriptionHandler lazily. The getter returns null when the object has no
        /// handler; the setter adds one.
        /// </summary>
        public DescriptionRecord Description
        {
            get
            {
                if(descrHandler == null)
                {
                    descrHandler = GetComponent<DescriptionHandler>();
                }

                return (descrHandler != null) ? descrHandler.Description : null;
            }
            set
            {
                if(descrHandler == null)
                {
                    descrHandler = GetComponent<DescriptionHandler>();
                }

                if(descrHandler == null)
                {
                    descrHandler = gameObject.AddComponent<DescriptionHandler>();
                }

                descrHandler.SetDescription(value);
            }
        }

        public Sprite LevelIconSprite
        {
            // Falls back to the image's current sprite when there is no description.
            get => (Description != null) ? Description.IconSprite : iconImage.sprite;
        }

        public string LevelTitle
        {
            get => Description?.LevelTitle;
        }

        public string BriefingText
        {
            get => Description?.BriefingText;
        }

        public string SubTitleText
        {
            get => Description?.SubTitleText;
        }

        public string HintText
        {
            get => Description?.HintText;
        }

        public string LockedText
        {
            get => Description?.LevelLockedText;
        }

        public PanelHandlerBase GetOwner()
        {
            return owner;
        }

        public string GetLogicName()
        {
            return SceneName;
        }

        public string GetLevelName()
        {
            return SceneName;
        }

        /// <summary>
        /// Removes every existing listener so only the given handler remains; if the Selectable is
        /// not a Button, such as a Toggle, nothing is wired.
        /// </summary>
        public void SetOnClickHandler(UnityAction handler)
        {
            if(_selectable == null)
            {
                Initialize();
            }

            if(_selectable is Button btn)
            {
                btn.onClick.RemoveAllListeners();
                btn.onClick.AddListener(handler);
            }
        }

        public void SetInteractable(bool flag)
        {
            // Switches between the stored interactable sprite and disabledSprite, and shows the
            // score caption only when interactable.
            iconImage.sprite = (flag) ? interactableIconSprite : disabledSprite;

            _selectable.interactable = flag;

            SetScoreCaptionVisible(flag);
        }

        public void UpdateScoreCaption(int achievedCoins, bool showBonusImage)
        {
            // The second count is the description's IntegerData, or 0 without a description.
            scoreCaption.SetCoinCounts(achievedCoins, (Description != null) ? Description.IntegerData : 0);
            scoreCaption.ShowBonusImage = showBonusImage;
        }

        public void SetScoreCaptionVisible(bool visibleFlag)
        {
            scoreCaption.gameObject.SetActive(visibleFlag);
        }

        public void UpdateLevelTitle(string titleOverride = null)
        {
            if(titleOverride != null)
            {
                caption.text = titleOverride;
            }
            else
            {
                // With no description the caption text becomes null.
                caption.text = (Description != null) ? Description.LevelTitle : null;
            }
        }

        private void Initialize()
        {
            if(iconImage == null)
            {
                // Takes the first Image found among this object and its children, inactive ones
                // included.
                iconImage = GetComponentInChildren<Image>(true);
            }

            interactableIconSprite = iconImage.sprite;

            scoreCaption = GetComponentInChildren<ScoreCaptionHandler>(true);

            if(caption == null)
            {
                caption = GetComponentInChildren<TextMeshProUGUI>(true);
            }

            if(owner == null)
            {
                owner = GetComponentInParent<PanelHandlerBase>();
            }

            if(_selectable == null)
            {
                _selectable = GetComponent<Selectable>();
            }

            // Any Selectable on the same object works, such as a Button or a Toggle.
            if(_selectable == null)
            {
                Debug.LogErrorFormat("LevelSelectButton.Initialize(): 'Selectable' component required on {0} ( Button, Toggle etc... )", gameObject.name);
            }

            // The icon becomes the target graphic, so the selectable's state tints apply to it.
            _selectable.targetGraphic = iconImage;

            caption.color = _selectable.colors.normalColor;

            if(descrHandler == null)
            {
                descrHandler = GetComponent<DescriptionHandler>();
            }
        }

        private void UpdateVisuals()
        {
            UpdateLevelTitle(null);

            if((Description != null) && (Description.IconSprite != null))
            {
                iconImage.sprite = Description.IconSprite;
                interactableIconSprite = Description.IconSprite;
            }

            // Reapplies the current interactable state so the icon sprite and score caption
            // visibility match it.
            SetInteractable(_selectable.interactable);
        }

        private void MakeTopMost()
        {
            if(makeTopMostAnchor != null)
            {
                // Passing true keeps the on-screen position during reparenting; being the last
                // sibling makes it draw above the anchor's other children.
                this.transform.SetParent(makeTopMostAnchor, true);
                this.transform.SetAsLastSibling();

                scoreCaption.CanvasAlpha = 1.0f;
            }
        }

        private void RevertMakeTopMost()
        {
            scoreCaption.CanvasAlpha = originalScoreCaptionAlpha;

            // Both checks skip the hierarchy change when the button is already back in place.
            if(this.transform.parent != originalParent)
            {
                this.transform.SetParent(originalParent, true);
            }

            if(this.transform.GetSiblingIndex() != originalSiblingIndex)
            {
                this.transform.SetSiblingIndex(originalSiblingIndex);
            }
        }

        private void ApplyStyle(MaskedPhotoStyle style)
        {
            if((style == null) || (iconImage == null))
            {
                return;
            }

            style.ApplyStyle(iconImage, (contentTransform != null) ? contentTransform : null);
        }
    }

    
}
