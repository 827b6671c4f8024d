/*
 * Base behaviour for UI panels. It sets up an own Canvas and raycaster when needed, picks the
 * background sprite, and shows or hides the panel either at once or by fading its CanvasGroup with
 * DOTween. Awake sets isInitialStart and Start reads it to apply hideAtStart once; while the flag
 * is set, every show or hide is immediate and submit/cancel events are consumed. Show and Hide go
 * through FadeIn and FadeOut, which cancel each other's tween by a per-instance ID and then toggle
 * the canvas, the GameObject and the completion events. OnEnable and OnDisable add and remove the
 * InputController subscriptions that drive device-change handling and keyboard navigation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using SYDATO.Core;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;


namespace SYDATO.Game.UI
{
    public class PanelHandlerBase : MonoBehaviour, ICancelHandler, ISubmitHandler
    {
        /// <summary>
        /// When set, or when no Canvas is found above the parent, Awake gives the panel its own
        /// Canvas, and IsVisible then follows that canvas instead of the parent's.
        /// </summary>
        [Space]
        [SerializeField]
        protected bool forceOwnCanvas = false;
        [SerializeField]
        protected bool fadeVisibility = false;
        [SerializeField]
         protected bool hideAtStart = true;
        [SerializeField]
        protected bool _hasCaption = false;
        [SerializeField]
        [ConditionalHide("_hasCaption", true)]
        protected TextMeshProUGUI caption;

        [Header("Input specific")]
        [SerializeField]
        protected bool handleInputDeviceChanges = false;
        [SerializeField]
        protected bool handleKeyboardUIActions = false;

        [SerializeField]
        protected bool _isInteractable = false;
        [SerializeField]
        [ConditionalHide("_isInteractable", true)]
        private GameObject _defaultSelected;

        /// <summary>
        /// Seconds used by the IsVisible setter when fadeVisibility is on; Show() and Hide()
        /// without arguments pass 0 instead.
        /// </summary>
        [SerializeField]
        [ConditionalHide("fadeVisibility", true)]
        protected float fadeDuration = 0.1f;

        /// <summary>
        /// Raised on the immediate as well as the animated paths of FadeIn and FadeOut, with this
        /// panel as the argument.
        /// </summary>
        public event Action<PanelHandlerBase> OnFadeInComplete;
        public event Action<PanelHandlerBase> OnFadeOutComplete;

        protected Canvas _panelCanvas;
        protected Canvas parentCanvas;
        protected Image panelBackground;
        protected Sprite backgroundSpriteAtStart;

        /// <summary>
        /// True from the end of Awake until the end of the first Start; while set, FadeIn and
        /// FadeOut skip animation and OnSubmit/OnCancel mark their events as used.
        /// </summary>
        protected bool isInitialStart;
        private CanvasGroup _panelCanvasGroup;
        /// <summary>
        /// CanvasGroup alpha as authored, or 1 without a CanvasGroup; fade-ins end at this value
        /// rather than at full opacity.
        /// </summary>
        private float alphaAtLaunch;
        private bool _isFading = false;

        private const string DestroyInternalMethodName = "DestroyInternal";

        /// <summary>
        /// Made unique per panel in Awake so that DOTween.Kill and IsTweening only touch this
        /// panel's fades.
        /// </summary>
        private string FadeOutTweenID = "FadeOut";
        private string FadeInTweenID = "FadeIn";


        protected virtual void Awake()
        {
            // Appends the instance ID in hex, e.g. ID 255 gives "FadeInFF", so panels with
            // different instance IDs get different tween IDs.
            FadeInTweenID += string.Format("{0:X}", GetInstanceID());
            FadeOutTweenID += string.Format("{0:X}", GetInstanceID());

            if (transform.parent != null)
            {
                // Searching from the parent upward ignores a Canvas on this object, so the panel's
                // own Canvas is not taken for a parent canvas.
                parentCanvas = transform.parent.GetComponentInParent<Canvas>();
            }

            if (forceOwnCanvas || (parentCanvas == null))
            {
                // Reuses a Canvas already on the object before adding one, so a Canvas configured
                // in the editor keeps its settings.
                _panelCanvas = GetComponent<Canvas>();
                if (_panelCanvas == null)
                {
                    _panelCanvas = gameObject.AddComponent<Canvas>();
                }

                if (_isInteractable)
                {
                    GraphicRaycaster raycaster = GetComponent<GraphicRaycaster>();
                    if (raycaster == null)
                    {
                        Debug.LogWarningFormat("Panel '{0}': interactable flag set, but no raycaster attached. Consider adding a GraphicRaycaster in the editor ... ", gameObject.name);
                        raycaster = gameObject.AddComponent<GraphicRaycaster>();

                    }
                    // Applied to an existing raycaster as well as an added one: 3D objects on the
                    // UI layer block its raycasts.
                    raycaster.blockingObjects = GraphicRaycaster.BlockingObjects.ThreeD;
                    raycaster.SetBlockingMask(LayerMask.GetMask("UI"));

                }
            }

            panelBackground = GetComponent<Image>();
            _panelCanvasGroup = GetComponent<CanvasGroup>();
            alphaAtLaunch = _panelCanvasGroup != null ? _panelCanvasGroup.alpha : 1.0f;

            if (panelBackground != null)
            {
                backgroundSpriteAtStart = panelBackground.sprite;
            }

            Initialize();
            isInitialStart = true;

        }

        protected virtual void OnEnable()
        {
            _isFading = false;

            // Sprite priority: a random pick when the provider randomizes this panel's own Image,
            // else the provider's fixed Background, else the sprite seen at Awake. With an
            // explicit target, the provider randomizes that target in its own OnEnable.
            if (panelBackground != null && TryGetComponent(out PanelSpriteProvider spriteProvider))
            {
                if (spriteProvider.EnableRandomizer && !spriteProvider.UsesExplicitiTarget)
                {
                    panelBackground.sprite = spriteProvider.RandomizedSprite;
                }
                else if (spriteProvider.Background != null)
                {
                    panelBackground.sprite = spriteProvider.Background;
                }
                else if (panelBackground.sprite != backgroundSpriteAtStart)
                {
                    panelBackground.sprite = backgroundSpriteAtStart;
                }
            }

            // Removing before the flag check drops an earlier subscription when
            // handleInputDeviceChanges is off. Remove-then-add keeps a single subscription across
            // repeated enables.
            InputController.OnInputDeviceChanged -= HandleInputDeviceChanged;
            if (handleInputDeviceChanges == true)
            {
                InputController.OnInputDeviceChanged -= HandleInputDeviceChanged;
                InputController.OnInputDeviceChanged += HandleInputDeviceChanged;
                // Called once right away so the panel matches the current device without waiting
                // for the next change.
                HandleInputDeviceChanged(InputController.CurrentInputDevice);
            }

            // Keyboard navigation is hooked only if the mouse controls input at enable time; in
            // this class a later device change does not add or remove the subscription.
            if ((handleKeyboardUIActions == true) && (InputController.IsMouseControlled == true))
            {
                InputController.Instance.OnUIStateInput -= HandleUIStateInput;
                InputController.Instance.OnUIStateInput += HandleUIStateInput;
            }
        }

        protected virtual void OnDisable()
        {

            // Avoids reading Instance when no InputController exists.
            if (InputController.HasInstance == true)
            {
                InputController.Instance.OnUIStateInput -= HandleUIStateInput;
            }

            InputController.OnInputDeviceChanged -= HandleInputDeviceChanged;
            // A running fade-in is dropped as it is. A running fade-out is completed, so its
            // callback still disables the canvas and raises OnFadeOutComplete.
            DG.Tweening.DOTween.Kill(FadeInTweenID);
            DG.Tweening.DOTween.Kill(FadeOutTweenID, true);

            _isFading = false;
        }


        protected virtual void Start()
        {
            // Because isInitialStart is still set here, the Hide or Show below takes effect
            // immediately without a fade; the flag is cleared afterwards so that later calls can
            // animate.
            if (isInitialStart && hideAtStart)
            {
                Hide();
            }
            else
            {
                Show();
            }

            isInitialStart = false;
        }

        protected virtual void OnDestroy()
        {

        }

        /// <summary>
        /// Runs once, from Awake, before isInitialStart is set.
        /// </summary>
        private void Initialize()
        {
            if (forceOwnCanvas && (_panelCanvas == null))
            {
                _panelCanvas = GetComponent<Canvas>();
            }

            // With _hasCaption off, an assigned caption is dropped, so SetCaption and
            // IsCaptionVisible do nothing. With it on and no caption assigned, the first
            // TextMeshProUGUI on the panel or below it is used.
            if (_hasCaption == false)
            {
                caption = null;
            }
            else if (caption == null)
            {
                caption = GetComponentInChildren<TextMeshProUGUI>();
            }

            // Applies the provider's fixed Background; OnEnable may replace it right after with a
            // random or restored sprite.
            if ((panelBackground != null) && (TryGetComponent(out PanelSpriteProvider spriteProvider)))
            {
                if (spriteProvider.Background != null)
                {
                    panelBackground.sprite = spriteProvider.Background;
                }
            }
        }

        public virtual void OnChildSelectionChanged(Selectable newSelected)
        {

        }

        public virtual void OnPointerEnteredChild(Selectable newHighLit)
        {

        }

        public virtual void HandleInputDeviceChanged(InputDevice newDevice)
        {

        }

        public virtual bool IsInteractable => _isInteractable;
        public GameObject DefaultSelected
        {
            get => _defaultSelected;
            set => _defaultSelected = value;

        }
        public Canvas PanelCanvas => _panelCanvas;
        public CanvasGroup PanelCanvasGroup => _panelCanvasGroup;

        public virtual bool IsVisible
        {
            get
            {
                // With an own canvas, visibility means that canvas is enabled and the object is
                // active in the hierarchy. Otherwise the object's own active flag and the parent
                // canvas's enabled flag decide.
                if (_panelCanvas != null)
                {
                    return _panelCanvas.enabled && gameObject.activeInHierarchy;
                }
                else
                {
                    return gameObject.activeSelf && (parentCanvas != null) && parentCanvas.enabled;
                }
            }
            set
            {
                if (value != IsVisible)
                {
                    if (value == true)
                    {
                        Show(fadeVisibility ? fadeDuration : 0f);
                    }
                    else
                    {
                        Hide(fadeVisibility ? fadeDuration : 0f);
                    }
                }
            }
        }

        public virtual bool IsFading => _isFading;
        public virtual bool HasCaption => _hasCaption;
        public virtual bool IsCaptionVisible
        {
            get
            {
                return _hasCaption && (caption != null) && caption.isActiveAndEnabled;
            }
            set
            {
                // Toggles both the text component and its GameObject, so the getter, which checks
                // isActiveAndEnabled, reports the new value.
                if (_hasCaption && (caption != null))
                {
                    caption.enabled = value;
                    caption.gameObject.SetActive(value);
                }
            }
        }

        public virtual void FirstInit()
        {
            // Has an effect only between Awake and the first Start, while isInitialStart is set.
            if (isInitialStart)
            {
                gameObject.SetActive(true);
            }
        }
        public virtual void Show()
        {
            Show(0);
        }

        public virtual void Show(float thisFadeDuration)
        {
            FadeIn(thisFadeDuration);
        }
        public virtual void Hide()
        {
            Hide(0);
        }
        public virtual void Hide(float thisFadeDuration)
        {
            FadeOut(thisFadeDuration);
        }

        /// <summary>
        /// The delay doubles as the fade-out duration, and the object is destroyed 0.1 s after it
        /// (delay 0.5 destroys at 0.6 s). The Hide() call returns early while that fade-out tween
        /// runs; otherwise it hides at once.
        /// </summary>
        public virtual void HideAndDestroy(float delay = 0)
        {
            FadeOut(delay);
            Hide();

            Invoke(DestroyInternalMethodName, delay + 0.1f);
        }
        public virtual void FadeIn(float duration)
        {
            // Stopping the fade-out without completing it skips its callback, so the canvas is not
            // disabled and the object is not deactivated under the fade-in.
            DG.Tweening.DOTween.Kill(FadeOutTweenID, false);

            // A fade-in that is already running is left alone: the new duration is ignored and no
            // extra completion event is raised.
            if (DG.Tweening.DOTween.IsTweening(FadeInTweenID))
            {
                return;
            }

            // Activating an inactive object here runs OnEnable before the fade starts.
            gameObject.SetActive(true);

            if (_panelCanvas != null)
            {
                _panelCanvas.enabled = true;
            }

            // Animation needs a finished Start and a positive duration; every other case takes the
            // immediate branch.
            if ((isInitialStart == false) && (duration > 0f))
            {
                _isFading = true;

                if (_panelCanvasGroup != null)
                {
                    // Starts from fully transparent, so this fade covers the full range from 0 to
                    // alphaAtLaunch.
                    _panelCanvasGroup.alpha = 0.0f;

                    // Whether completion is announced is decided when the tween starts. If no
                    // handler is subscribed then, the tween only clears the fading flag.
                    if (OnFadeInComplete != null)
                    {
                        _panelCanvasGroup
                            .DOFade(alphaAtLaunch, duration)
                            .SetId(FadeInTweenID)
                            .OnComplete(() =>
                            {
                                OnFadeInComplete?.Invoke(this);

                                _isFading = false;
                            });
                    }
                    else
                    {
                        _panelCanvasGroup
                            .DOFade(alphaAtLaunch, duration)
                            .SetId(FadeInTweenID)
                            .OnComplete(() =>
                            {
                                _isFading = false;
                            });
                    }

                }
                else
                {
                    // Without a CanvasGroup nothing can be faded, so the panel appears and
                    // completion is raised at once.
                    if (OnFadeInComplete != null)
                    {
                        OnFadeInComplete.Invoke(this);
                    }

                    _isFading = false;
                }

            }
            else
            {
                if (_panelCanvasGroup != null)
                {
                    // Restores the authored alpha in case an earlier fade-out left the group at 0.
                    _panelCanvasGroup.alpha = alphaAtLaunch;
                }

                // just invoke callback and notify any listener, like onFadeInComplete in different scenarios would
                if (OnFadeInComplete != null)
                {
                    OnFadeInComplete.Invoke(this);
                }

                _isFading = false;
            }
        }


        public virtual void FadeOut(float duration)
        {
            // Stops a fade-in without completing it, so its completion event is not raised.
            DG.Tweening.DOTween.Kill(FadeInTweenID, false);

            // A fade-out in progress keeps its original duration; repeated calls return here.
            if (DG.Tweening.DOTween.IsTweening(FadeOutTweenID))
            {
                return;
            }

            // Animation also needs the panel to be visible. Hiding a panel that is already hidden
            // goes to the immediate branch and still raises OnFadeOutComplete.
            if ((isInitialStart == false) && (IsVisible == true) && (duration > 0))
            {
                _isFading = true;
                if (_panelCanvasGroup != null)
                {
                    _panelCanvasGroup
                        .DOFade(0f, duration)
                        .SetId(FadeOutTweenID)
                        .OnComplete(() =>
                        {
                            // The canvas is disabled and the event raised before the object is
                            // deactivated, so handlers still see an active panel.
                            if (_panelCanvas != null)
                            {
                                _panelCanvas.enabled = false;
                            }
                            if (OnFadeOutComplete != null)
                            {
                                OnFadeOutComplete?.Invoke(this);
                            }

                            _isFading = false;

                            gameObject.SetActive(false);
                        });
                }
                else
                {
                    if (_panelCanvas != null)
                    {
                        _panelCanvas.enabled = false;
                    }

                    // Here the object is deactivated before OnFadeOutComplete fires, which is the
                    // reverse of the tween callback's order.
                    gameObject.SetActive(false);

                    if (OnFadeOutComplete != null)
                    {
                        OnFadeOutComplete?.Invoke(this);
                    }

                    _isFading = false;
                }
            }
            else
            {
                if (_panelCanvas != null)
                {
                    _panelCanvas.enabled = false;
                }

                gameObject.SetActive(false);

                if (OnFadeOutComplete != null)
                {
                    OnFadeOutComplete?.Invoke(this);
                }

                _isFading = false;
            }
        }

        /// <summary>
        /// Only matters before Start runs, since Start is the only reader of hideAtStart.
        /// </summary>
        public virtual void SetHideAtStart(bool flag)
        {
            hideAtStart = flag;
        }

        public virtual void SetCaption(string text)
        {
            if ((_hasCaption == true) && (caption != null))
            {
                caption.text = text;
            }
        }

        public virtual void SetUICamera(Camera camera)
        {
            // Panels that draw into a parent canvas are not changed; only an own Canvas gets the
            // camera.
            if (_panelCanvas != null)
            {
                _panelCanvas.worldCamera = camera;
            }
        }

        private void DestroyInternal()
        {
            Destroy(gameObject);
        }


        private IEnumerator TriggerCallbackAfterEndOfFrame(Action<PanelHandlerBase> callback)
        {
            yield return new WaitForEndOfFrame();
            callback(this);
        }

        public virtual void OnSubmit(BaseEventData evt)
        {
            // While isInitialStart is set, the event is marked as used. After Start, the base
            // class leaves it untouched.
            if (isInitialStart && (evt != null))
            {
                evt.Use();
            }
        }

        public virtual void OnCancel(BaseEventData evt)
        {
            if (isInitialStart && (evt != null))
            {
                evt.Use();
            }
        }

        public virtual MessageBox ShowMessageBox(string title, string content, string okButtonText, string cancelButtonText = null, MessageType msgBoxType = MessageType.Info, Action<MessageBox, MessageBoxEvent, bool> msgBoxEventHandler = null)
        {
            // Opens the box through UIControllerBase.Instance and records this panel as its Owner
            // before returning it.
            MessageBox mBox = UIControllerBase.Instance.OpenMessageBox(title, content, okButtonText, cancelButtonText, msgBoxType, msgBoxEventHandler);
            mBox.Owner = this;
            return mBox;
        }

        private void OnMessageBoxClosed(MessageBox msgBox)
        {
            Debug.Log("msgBox was closed");
        }

        protected virtual void HandleUIStateInput(InputAction act)
        {
            if (act == InputAction.Cancel)
            {
                // Cancel is forwarded to the overridable OnCancel with fresh event data for the
                // current EventSystem.
                OnCancel(new BaseEventData(InputController.CurrentEventSystem));
            }
            else if ((act == InputAction.NavigateUI) && (handleKeyboardUIActions == true))
            {
                // Only the vertical axis is used: a positive value moves up and a negative one
                // moves down.
                float vAxis = InputController.Instance.MoveAxis.y;

                if (vAxis != 0)
                {
                    // With no selection, or with a selection that has gone inactive, navigation
                    // starts at DefaultSelected if that is active, instead of moving.
                    if ((InputController.CurrentEventSystem.currentSelectedGameObject == null) || (InputController.CurrentEventSystem.currentSelectedGameObject.activeInHierarchy == false))
                    {
                        if ((DefaultSelected != null) && DefaultSelected.activeInHierarchy)
                        {
                            InputController.SetSelected(DefaultSelected);
                        }
                    }
                    else
                    {
                        if (InputController.CurrentEventSystem.currentSelectedGameObject.TryGetComponent<Selectable>(out Selectable currentSelectable))
                        {
                            Selectable next = vAxis > 0 ? currentSelectable.FindSelectableOnUp() : currentSelectable.FindSelectableOnDown();

                            // Skips neighbours that are not interactable or not active and
                            // enabled, stepping the same way until one fits or the chain ends. For
                            // example, with the axis at 0.7 and the button above disabled, the one
                            // above that is tried next.
                            while ((next != null) && ((next.interactable == false) || (next.isActiveAndEnabled == false)))
                            {
                                next = vAxis > 0 ? next.FindSelectableOnUp() : next.FindSelectableOnDown();
                            }


                            if (next != null)
                            {
                                InputController.SetSelected(next.gameObject);
                            }
                        }
                    }
                    Debug.Log("NAVUI " + InputController.CurrentEventSystem.currentSelectedGameObject);
                }
                else
                {
                    // A zero vertical axis clears the selection.
                    InputController.SetSelected(null);
                }
            }
        }

    }
}
