/*
 * Manages the interface of a scene: it finds the UI camera and audio source at startup, sets the
 * starting language, and exposes one controller through a static accessor. Screens pass through
 * ShowScreenInternal and HideScreenInternal, which set the camera, fade, raise the open and close
 * events and move input selection. Only one message box exists at a time. Opening it records the
 * current selection and whether the game was running, and pauses any playing video. Closing it
 * fires the box's handler, hides it, restores the selection and resumes the game and video. Static
 * helpers play interface sounds and create video screens from the assigned prefab.
 */
using System;
using SYDATO.Core;
using SYDATO.Game.Logic;
using Rewired;
using SmartLocalization;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Action = System.Action;



namespace SYDATO.Game.UI
{
    public class UIControllerBase : MonoBehaviour
    {
        public static readonly Vector2 ReferenceResolution = new Vector2(1920.0f, 1080.0f);
        /// <summary>
        /// Layer index for UILayerName; -1 means it has not been looked up yet, which FindUICamera
        /// checks before using it.
        /// </summary>
        private static int uiLayer = -1;
        
        /// <summary>
        /// When true, HideScreenInternal destroys hidden screens after their fade, unless the
        /// screen sets NeverDestroyAfterHide.
        /// </summary>
        [SerializeField] protected bool destroyScreensAfterHide = true;
        [SerializeField] protected float screenEdgeRegion = 0.05f;
        /// <summary>
        /// Copied to LanguageManager.EnableAutoLigatures only when Awake sets the starting
        /// language.
        /// </summary>
        [HeaderAttribute("Localization")]
        [ReadOnly]
        [SerializeField] protected bool automaticLigatures = true;
       

        /// <summary> Event triggered when a screen was opened </summary>
        public Action<ScreenHandler> OnScreenOpened;
        /// <summary> Event triggered when a screen was closed </summary>
        public Action<ScreenHandler> OnScreenClosed;

        public const string UILayerName  = "UI";
        
        [SerializeField] protected Camera _uiCamera = null;
        [SerializeField] private BusyIndicator _busyIndicatorPrefab = null;
        [SerializeField] private MessageBox _messageBoxPrefab = null;
        [SerializeField] private VideoScreen videoScreenPrefab = null;
        /// <summary>
        /// Fade time in seconds for every screen shown or hidden through the internal helpers,
        /// message boxes included.
        /// </summary>
        [SerializeField] protected float _defaultFadeDuration = 0.3f;

        [SerializeField] protected AudioClip uiClickSound = null;
        [SerializeField] protected AudioClip uiSelectSound = null;

        [SerializeField] protected AudioSource _uiAudioSource = null;

        /// <summary>
        /// The single message box this controller owns; it may still point at a box that is no
        /// longer visible, which CurrentMessageBox filters out.
        /// </summary>
        private MessageBox _currentMsgBox;
        private BusyIndicator busyIndicator;

        /// <summary>
        /// Selection state taken when a message box opens; it is restored and then cleared when the
        /// box closes.
        /// </summary>
        private GameObject firstSelectedBackup = null;
        private Selectable selectableBackup = null;
        
        /// <summary>
        /// True only if a level was initialized and not paused when the last message box opened;
        /// closing the box unpauses the game only in that case and then clears the flag.
        /// </summary>
        private bool wasGameUnPausedWhenOpened = false;

        private static UIControllerBase _instance = null;
        

        protected virtual void Awake()
        {
            // The static reference is cleared first and set only at the end, so code reading
            // Instance during Awake falls back to a scene search.
            _instance = null;
            
            uiLayer = LayerMask.NameToLayer( UILayerName );
            
            if( _uiCamera == null)
            {
                // Searched only when none was assigned in the Inspector; FindUICamera falls back
                // to Camera.main.
                _uiCamera = FindUICamera();
            }

            if( _uiAudioSource == null && _uiCamera != null)
            {
                // The audio source comes from the Inspector first, then from the UI camera, and is
                // created here only as a last resort.
                _uiAudioSource = _uiCamera.GetComponent<AudioSource>();
            }
           
            if( _uiAudioSource == null)
            {
                // A created source is meant for one-shots: it neither loops nor starts by itself,
                // and it is routed to the UI mixer group only if the game audio player already
                // exists.
                _uiAudioSource = gameObject.AddComponent<AudioSource>();
                _uiAudioSource.loop = false;
                _uiAudioSource.playOnAwake = false;
                if( GameAudioPlayer.HasInstance)
                    _uiAudioSource.outputAudioMixerGroup = GameAudioPlayer.UIMixer;
            }

            // The busy indicator prefab is not checked here because ShowBusy handles its absence
            // by logging and returning null.
            if( _messageBoxPrefab == null || videoScreenPrefab == null)
            {
                Debug.LogError( "UIControllerBase: some prefab assignments are missing..." );
            }
            
            // Includes inactive children, so an indicator that is disabled in the hierarchy is
            // still found and can be shown later.
            busyIndicator = GetComponentInChildren<BusyIndicator>(true);

            // Runs only when no language manager existed before this read but reading Instance
            // yields one, so the starting language is chosen once: the device culture if it is
            // supported, otherwise the default language.
            if( !LanguageManager.HasInstance && LanguageManager.Instance != null)
            {
                // change the language to device ?
                var deviceLanguageCulture = LanguageManager.Instance.GetDeviceCultureIfSupported();
                if( deviceLanguageCulture != null)
                    LanguageManager.Instance.ChangeLanguage(deviceLanguageCulture);
                else
                    LanguageManager.Instance.ChangeLanguage(LanguageManager.DefaultLanguage);

                LanguageManager.Instance.EnableAutoLigatures = automaticLigatures;
            }

            _instance = this;
        }

        protected virtual void OnEnable()
        {
            if( LanguageManager.HasInstance)
            {
                // Removing the handler before adding it keeps exactly one subscription, even if
                // OnEnable runs again without a matching OnDisable.
                LanguageManager.Instance.OnChangeLanguage -= HandleLanguageChangedBase;
                LanguageManager.Instance.OnChangeLanguage += HandleLanguageChangedBase;
            }
        }

        protected virtual void OnDisable()
        {
            if( LanguageManager.HasInstance)
            {
                LanguageManager.Instance.OnChangeLanguage -= HandleLanguageChangedBase;
            }
            // A visible video screen is hidden whenever the controller is disabled.
            if( VideoScreen.HasInstance && VideoScreen.IsVisible)
            {
                VideoScreen.IsVisible = false;
            }
        }
        
        protected virtual void Start()
        {
            // Runs in Start, after every Awake, and includes inactive children. Each effect
            // handler without its own clip gets the select sound, while handlers that already have
            // a clip keep it.
            var effectHandlers = GetComponentsInChildren<UIEffectHandler>(true);
            foreach (var effectHandler in effectHandlers)
            {
                if( effectHandler.AudioClip == null)
                {
                    effectHandler.AudioClip = uiSelectSound;
                }
            }
        }

        public static bool HasInstance => _instance != null;

        /// <summary>
        /// Searches the scene only when no controller has registered yet, for example when called
        /// before Awake, and caches the object it finds.
        /// </summary>
        public static UIControllerBase Instance
        {
            get
            {
                if( _instance == null)
                    _instance = FindObjectOfType<UIControllerBase>();
                return _instance;
            }
        }

        /// <summary>
        /// Reads _instance directly, so it never triggers a scene search and is false before any
        /// controller registers.
        /// </summary>
        public static bool IsAnyMessageBoxOpen => _instance != null && _instance.CurrentMessageBox != null;
        
        /// <summary>
        /// Play the UI Mixer group sound effect, falls back to the Select sound if any ( instance.uiSelectSound).
        /// If no clip is supplied and there's no default select clip no sound will play.
        /// </summary>
        /// <param name="clip"> any sound clip to be played</param>
        public static void PlaySound( AudioClip clip = null)
        {
            // Reading Instance first caches the controller in _instance, so the _instance access
            // below refers to the same object. A null clip falls back to the select sound.
            if( Instance != null && Instance._uiAudioSource != null)
            {
                
            Instance._uiAudioSource.PlayOneShot( clip != null ? clip : _instance.uiSelectSound);
            }
        }

        /// <summary>
        /// Plays a sound assigned as 'ui select sound'
        /// </summary>
        public static void PlaySelectSound()
        {
            PlaySound();
        }

        /// <summary>
        /// Plays a sound assigned as 'ui click sound'
        /// </summary>
        public static void PlayClickSound()
        {
            // Checking for a click clip first bypasses PlaySound's fallback, so with no click
            // sound assigned nothing plays instead of the select sound.
            if( Instance != null && _instance.uiClickSound != null)
                PlaySound( _instance.uiClickSound);
        }

        /// <summary>
        /// Returns the designated UI camera for this UiController  
        /// </summary>
        public Camera UICamera => _uiCamera;
        

        /// <summary>
        /// Returns the designated UI audio source for this UiController ( from a camera or dynamically created )
        /// </summary>
        public AudioSource UIAudioSource => _uiAudioSource;

      

        /// <summary>
        /// Returns the Message Box prefab set in the Inspector.
        /// This can be used to create a message box programmatically with <see> OpenMessageBox </see>
        /// </summary>
        public MessageBox MessageBoxPrefab => _messageBoxPrefab;

        /// <summary>
        /// returns a reference to currently assigned message box
        /// Only visible message boxes are returned, else if no message box is visible it returns null.
        /// </summary>
        public MessageBox CurrentMessageBox => _currentMsgBox != null && _currentMsgBox.IsVisible ? _currentMsgBox : null;
        
        /// <summary>
        /// Displays a messsage box
        /// </summary>
        /// <param name="title">caption of the message box</param>
        /// <param name="content">body of the message</param>
        /// <param name="okButtonText">text of the Ok button</param>
        /// <param name="cancelButtonText">text of the Cancel button</param>
        /// <param name="msgBoxType">type of the message box, determines icon and colors</param>
        /// <param name="msgBoxEventHandler">delegate fired when the message box closes</param>
        public MessageBox OpenMessageBox( string title, string content, string okButtonText, string cancelButtonText = null, 
                                          MessageType msgBoxType = MessageType.Info, 
                                          Action<MessageBox, MessageBoxEvent, bool> msgBoxEventHandler = null )
        {
            // Only one box is kept. Terminating the previous box fires its handler with Terminate,
            // hides it, restores and clears its backups, and runs the unblocking step.
            if( _currentMsgBox != null)
            {
                TerminateMessageBox();
            }

            // Captured after the previous box is terminated so it reflects the moment of opening. For example, a
            // running, unpaused level gives true, and the later close will then call UnPauseGame.
            wasGameUnPausedWhenOpened =
                LogicController.HasInstance && LogicController.Instance.IsCurrentLevelInitialized &&
                !LogicController.Instance.IsPaused;
            
            // Pauses a visible, playing video before the box appears; the game itself is not
            // paused here.
            SetMessageBoxBlocking( true);
            
            // The current selection is backed up before the box takes focus, so closing can return
            // focus to the same control.
            firstSelectedBackup = InputController.CurrentEventSystem != null
                ? InputController.CurrentEventSystem.firstSelectedGameObject
                : null;
            selectableBackup =
                InputController.CurrentEventSystem != null && InputController.CurrentEventSystem.currentSelectedGameObject != null
                    ? InputController.CurrentEventSystem.currentSelectedGameObject.GetComponent<Selectable>()
                    : null;

            // The new box is parented under this controller's transform.
            _currentMsgBox = Instantiate( _messageBoxPrefab, Vector3.zero, Quaternion.identity, transform);
            _currentMsgBox.SetCaption( title);
            _currentMsgBox.SetContent( content);
            _currentMsgBox.SetMessageType( msgBoxType);
            _currentMsgBox.SetOkButtonText( okButtonText);
            _currentMsgBox.SetCancelButtonText( cancelButtonText);
           
            
            // The handler is attached after the texts are set and before the box is shown;
            // CloseMessageBox invokes it with the closing event.
            if( msgBoxEventHandler != null)
            {
                _currentMsgBox.OnMessageBoxEvent += msgBoxEventHandler;
            }

            // set the combo of buttons
            var numButtons = (string.IsNullOrEmpty(okButtonText) ? 0 : 1) + (string.IsNullOrEmpty(cancelButtonText) ? 0 : 2);
            // The message box prefab must contain a SubmitCancelPanel, because SetComboStyle is
            // called on it without a check.
            var submitCancelPanel = _currentMsgBox.gameObject.GetComponentInChildren<SubmitCancelPanel>();
            // The button count works as bits: ok adds 1 and cancel adds 2. With ok text "OK" and a
            // null cancel text the value is 1, giving Submit. Cancel text alone gives 2 and
            // Cancel, both give 3 and SubmitCancel, and neither keeps Empty.
            var navStyle = NavPanelStyle.Empty;
            switch (numButtons)
            {
                case 1:
                    navStyle = NavPanelStyle.Submit;
                    break;
                case 2:
                    navStyle = NavPanelStyle.Cancel;
                    break;
                case 3:
                    navStyle = NavPanelStyle.SubmitCancel;
                    break;
            }
            submitCancelPanel.SetComboStyle( navStyle);

            // ShowScreenInternal returns the object it receives, so the cast keeps the same
            // reference; moving the box to the last sibling draws it above the other screens under
            // this controller.
            _currentMsgBox = ShowScreenInternal( _currentMsgBox) as MessageBox;
            _currentMsgBox.transform.SetAsLastSibling();
            
            return _currentMsgBox;
        }

        /// <summary>
        /// Closes ( and optionally destroys) the current message box if any is assigned
        /// </summary>
        public void TerminateMessageBox()
        {
            CloseMessageBox( MessageBoxEvent.Terminate);
        }
        
        /// <summary>
        /// Closes ( and optionally destroys) the current message box if any is assigned
        /// with MessageBoxEvent.None this can be trapped by the message box event handler and used
        /// like a init completed message
        /// </summary>
        public void CloseMessageBox()
        {
            CloseMessageBox( MessageBoxEvent.None);
        }

        /// <summary>
        /// Closes ( and optionally destroys) the current message box if any is assigned with a specific event.
        /// </summary>
        /// <param name="closeEvt"> the event to trigger ( ie : Ok, Cancel, Timeout, Terminate ) and any other type of events supported in the future</param>
        public void CloseMessageBox( MessageBoxEvent closeEvt = MessageBoxEvent.None)
        {
            // With no box, nothing is closed, but the unblocking step below still runs, so this
            // call can still resume a paused video.
            if( _currentMsgBox != null)
            {
                if( _currentMsgBox.OnMessageBoxEvent != null)
                {
                    // The handler receives the box, the event and true before the box is hidden,
                    // so it can still read the box's state.
                    _currentMsgBox.OnMessageBoxEvent(_currentMsgBox, closeEvt, true);

                }

                // Depending on destroyScreensAfterHide, the box is either destroyed after fading
                // or just hidden; in both cases the reference is dropped below.
                HideScreenInternal( _currentMsgBox);

                // Focus is restored through InputController, then the first-selected object; both
                // backups are cleared so a later close cannot reuse them.
                if( selectableBackup != null)
                {
                    InputController.SetSelected(selectableBackup.gameObject, true);
                    selectableBackup = null;
                } 

                if (firstSelectedBackup != null)
                {
                    InputController.CurrentEventSystem.firstSelectedGameObject = firstSelectedBackup;
                    firstSelectedBackup = null;
                }

                _currentMsgBox = null;
            }
            SetMessageBoxBlocking( false);
        }

        /// <summary>
        /// Shows the screen busy indicator if any. The method also attempts to lookup the BusyIndicator object
        /// in hierarchy if not assigned it will instantiate a new prefab and add to the
        /// passed parent or the hierarchy.
        /// </summary>
        /// <param name="parent"></param>
        /// <returns>the busyIndicator</returns>
        public BusyIndicator ShowBusy( RectTransform parent = null)
        {
            // Awake already searched the children; the search is repeated while the field is null,
            // and the prefab is used only if nothing is found.
            if( busyIndicator == null)
            {
                // lookup for the busy indicator in our hierarchy
                busyIndicator = GetComponentInChildren<BusyIndicator>(true);

                if( busyIndicator == null && _busyIndicatorPrefab != null)
                {
                    // instantiate the busyIndicator prefab and assign it to the parent
                    if( parent == null)
                    {
                        var screenHandler = GetComponentInChildren<ScreenHandler>();
                        parent = (screenHandler != null ? screenHandler.transform : transform) as RectTransform;
                    }
                    busyIndicator = Instantiate( _busyIndicatorPrefab, Vector3.zero, Quaternion.identity, parent);
                    busyIndicator.SetUICamera( _uiCamera);
                }
            } 

            // Logs and returns null when there is neither a child indicator nor a prefab.
            if( busyIndicator != null)
            {
                busyIndicator.Show();
                return busyIndicator;
            }
            
            Debug.Log( "UIController: no BusyIndicator found and no prefab assigned...");
            return null;
        }        

        /// <summary>
        /// Hides the busy indicator if any
        /// </summary>
        public void HideBusy()
        {
            // Does nothing when no indicator was found or created.
            if( busyIndicator != null)
            {
                busyIndicator.Hide();
            }
        }

        public static VideoScreen CreateVideoScreen()
        {
            // Reads _instance without a scene search, so a controller must already be registered
            // through Awake or Instance.
            if( _instance.videoScreenPrefab != null)
            {
                var videoScreen = VideoScreen.CreateFromPrefab(_instance.videoScreenPrefab);
                // The new screen gets the UI camera and is activated before it is returned.
                videoScreen.SetUICamera(_instance._uiCamera);
                videoScreen.gameObject.SetActive(true);
                return videoScreen;
            }

            Debug.LogError("UIControllerBase: can't create VideoScreen without a prefab assigned ... ");
            return null;
        }
        
        /// <summary>
        /// Shared path for opening screens: it sets the camera, starts the fade, raises
        /// OnScreenOpened and then decides focus. Under gamepad or keyboard control, an
        /// interactable screen with a default selection receives focus. Under mouse control, or on
        /// a screen without a default, both selection fields are cleared.
        /// </summary>
        protected ScreenHandler ShowScreenInternal( ScreenHandler screen)
        {
            if( screen != null)
            {
                screen.SetUICamera( _uiCamera);
                screen.FadeIn( _defaultFadeDuration);
                if( OnScreenOpened != null)
                {
                    OnScreenOpened(screen);
                }
                    
                var eventSystem = InputController.CurrentEventSystem;
                if( eventSystem != null)
                {
                    // test if the screen is interactable ( default selected as well )
                    if( !InputController.IsMouseControlled && screen.IsInteractable && screen.DefaultSelected != null)
                    {
                        eventSystem.firstSelectedGameObject = screen.DefaultSelected;
                        // if a previous selected GO was assigned this means that this view has been shown previously so
                        // we're going to reassign it.
                        if( eventSystem.currentSelectedGameObject != screen.DefaultSelected)
                        { 
                            InputController.SetSelected(screen.DefaultSelected, false);
                        } 
                    }
                    else
                    {
                        eventSystem.firstSelectedGameObject = null;
                        eventSystem.SetSelectedGameObject(null);
                    }
                }
            }

            return screen;
        }

        /// <summary>
        /// Null or already hidden screens are returned unchanged and OnScreenClosed is not raised.
        /// A destroyed screen returns null so callers drop their reference; a kept screen is hidden
        /// with Hide and returned.
        /// </summary>
        protected ScreenHandler HideScreenInternal( ScreenHandler screen)
        {
            if( screen == null || !screen.IsVisible)
                return screen;
            
            if( OnScreenClosed != null)
            {
                OnScreenClosed(screen);
            }
            
            if( destroyScreensAfterHide && !screen.NeverDestroyAfterHide)
            {
                screen.HideAndDestroy( _defaultFadeDuration);
                return null;
            }
            else
            {
                screen.Hide();
                return screen;
            }
        }


        /// <summary>
        /// Internal blocking of UI flow. Call back method for when the message box is opened or closed.
        /// </summary>
        /// <param name="blockFlag"></param>
        private void SetMessageBoxBlocking( bool blockFlag)
        {
            // Closing unpauses the game only if it was running when the box opened and the level
            // is still initialized, then resumes a visible video that is paused.
            if( blockFlag)
            {
                // pause any video being played if message box opens before or during the video playback 
                if( VideoScreen.IsVisible && VideoScreen.IsPlaying)
                {
                    VideoScreen.Pause();
                }
            }
            else
            {
                // unpause the game if the screen was paused due to message box modal dialog
                if( wasGameUnPausedWhenOpened && LogicController.HasInstance 
                                              && LogicController.Instance.IsCurrentLevelInitialized  )
                {
                    LogicController.Instance.UnPauseGame();
                    wasGameUnPausedWhenOpened = false;
                }
                // continue video if being played
                if( VideoScreen.IsVisible && VideoScreen.IsPaused)
                {
                    VideoScreen.UnPause();
                }
            }
        }
        
        /// <summary>
        /// attempts to locate the UI camera as found in settings otherwise as a main camera tagged object. If there's no
        /// UI camera assigned in scene it falls back on the Camera.main object.
        /// </summary>
        /// <returns></returns>
        private Camera FindUICamera()
        {
            // Awake normally fills uiLayer, but the lookup is repeated here if it is still -1.
            if( uiLayer < 0)
            {
                uiLayer = UnityEngine.LayerMask.NameToLayer( UILayerName);
            }
            // Picks the first camera that sits on the UI layer and also renders it. For example,
            // with uiLayer 5 the mask bit is 1 << 5 = 32, and a camera whose cullingMask lacks
            // that bit is skipped even if its object is on the layer.
            var cameraArray = FindObjectsOfType<Camera>();
            foreach (var c in cameraArray)
            {
                if( c.gameObject.layer == uiLayer)
                {
                    //check that the layer is in c.cullingMask
                    if ((c.cullingMask & (1 << uiLayer)) != 0)
                    {
                        return c;
                    }
                }
            }
            // Camera.main is returned when no camera matches.
            Debug.Log("UIControllerBase: no dedicated UI camera found , falling back to main camera ");
            return Camera.main;
        }

        
        /// <summary>
        /// Subscribed in OnEnable and removed in OnDisable; it is called with the manager whenever
        /// the language changes and does nothing in this class.
        /// </summary>
        private void HandleLanguageChangedBase( LanguageManager langMgr)
        {
            
        }
    }

}
