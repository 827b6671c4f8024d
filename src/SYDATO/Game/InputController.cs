/*
 * Reads one Rewired player's mouse, keyboard and gamepad input each frame and turns it into a
 * per-frame queue of InputAction values, plus axis and button properties that other scripts poll,
 * with UI-state input also raised through OnUIStateInput. Awake sets up the singleton, makes sure
 * Rewired and an EventSystem with a RewiredStandaloneInputModule exist, loads the controller maps
 * and picks the starting device. The current InputState and the current device together decide
 * which map layouts are enabled, so every state or device change goes through SetState, which
 * calls RewiredRefreshMapEnabledStates. SetCurrentInputDevice runs ConfigureGamePad or
 * ConfigureMouse, which set the cursor, the input module's pointer flags, the enabled devices and
 * a coroutine that keeps a menu item selected under gamepad control, and then raise
 * OnInputDeviceChanged.
 */
namespace SYDATO.Game
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using Assets.Platforms.Dalvevio.Logging;
    using SYDATO.Core;
    using SYDATO.Game.UI;
    using Rewired;
    using Rewired.Integration.UnityUI;
    using SmartLocalization;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;

    /// <summary>
    /// This class handles the Input from both mouse and keyboard as well as GamePad.
    /// May have to be extended for other peripherals...
    /// </summary>
    [ExecutionOrder(-150)]
    public partial class InputController : MonoBehaviour
    {
        /// <summary>
        /// Static, so listeners can subscribe without an instance; TriggerInputDeviceChange raises
        /// it with the current device, and ConfigureGamePad and ConfigureMouse call that as their
        /// last step.
        /// </summary>
        public static System.Action<InputDevice> OnInputDeviceChanged;
        /// <summary>
        /// Update raises this alongside the queue for UI-state navigation, pause, submit and
        /// cancel, and in every active state for OpenMenu and View.
        /// </summary>
        public System.Action<InputAction> OnUIStateInput;
        /// <summary>
        /// TriggerDropEvent invokes this only for a drag that is still in progress and whose event
        /// is not yet marked used.
        /// </summary>
        public System.Action<PointerEventData> OnEndDrag;

        /// <summary>
        /// launchState is the initial InputState: Awake copies it into previousState, and OnEnable
        /// then makes that the active state.
        /// </summary>
        [Space]
        [SerializeField] private InputState launchState = InputState.UI;
        [SerializeField] private bool dontDestroyOnLoad = true;

        /// <summary>
        /// The serialized device is only a starting value: Awake overwrites it from mouse presence,
        /// preferGamePad and the joystick count, and after that only SetCurrentInputDevice changes
        /// it.
        /// </summary>
        [Header("Input Device specific")]
        ///If set to NONE, the device is auto-detected, prioritizing GamePads over Mouse
        [Tooltip("If set to NONE, the device is auto-detected, prioritizing GamePads over Mouse")]
        [ReadOnly]
        [SerializeField] private InputDevice _currentInputDevice = InputDevice.GamePad; 
        /// <summary>
        /// When true, Update plays the UI click sound on every frame a mouse button goes down while
        /// the mouse is the current device, in any active state.
        /// </summary>
        [SerializeField] private bool playMouseClickSound = true;
        /// <summary>
        /// When preferGamePad is true, Awake skips the mouse branch and picks the gamepad if at
        /// least one joystick is present, otherwise mouse and keyboard.
        /// </summary>
        [Space]
        [SerializeField] private bool preferGamePad = true;

        /// <summary>
        /// ConfigureEventSystem instantiates this prefab only when the scene has no current
        /// EventSystem.
        /// </summary>
        [Space]
        [SerializeField] private EventSystem eventSystemPrefab;
        /// <summary>
        /// ConfigureMouse instantiates this prefab on each switch to mouse, and ConfigureGamePad
        /// destroys the instance.
        /// </summary>
        [SerializeField] private GameCursor cursorPrefab;

        /// <summary>
        /// References to singleton...
        /// </summary>
        private static InputController _instance;
        /// <summary>
        /// Lazily searches the scene when the field is empty; if no InputController exists, every
        /// access repeats the search and returns null.
        /// </summary>
        public static InputController Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<InputController>();
                }
                return _instance;
            }
        }
        /// <summary>
        /// Reads the field directly, so unlike Instance it never searches the scene and stays false
        /// until Awake or an Instance access has assigned it.
        /// </summary>
        public static bool HasInstance => _instance != null;

        /// <summary>
        /// Awake instantiates the initializer prefab only when the scene holds neither a Rewired
        /// InputManager nor an Initializer.
        /// </summary>
        [Header("Rewired specific")]
        [SerializeField] private Rewired.Initializer rewiredInitializerPrefab;
        ///typically set to 0 for multiplayer games.
        public int PlayerId = default;
        /// <summary>
        /// Awake fetches this player for PlayerId, and all map loading, map enabling and button
        /// reads go through it, so PlayerId must be set before Awake runs.
        /// </summary>
        private Rewired.Player mPlayer;
        /// <summary>
        /// Static cache of the controller that Rewired last reported as active;
        /// HandleLastActiveControllerChanged fills it and LastActiveInputDevice reads it.
        /// </summary>
        private static Rewired.Controller lastActiveController;

        /// <summary>
        /// For PS4 only:
        /// an input context sensitive character representing the Enter button. 
        /// The character is dependent on the user's personal settings in the OS
        /// </summary>
        public static bool PS4EnterIsCircle => false;

        #region PRIVATES

        /// <summary>
        /// Update zeroes _moveAxis and _mouseDelta on each active frame, while _cameraPanAxis is
        /// overwritten only in the Game state; SetCurrentInputDevice zeroes all three on a switch.
        /// </summary>
        private Vector2 _moveAxis;
        private Vector2 _cameraPanAxis;
        private Vector2 _mouseDelta;

        private Vector2 _mousePosition;
        private float _mouseWheelAxis;
        /// <summary>
        /// Both flags are reset on every active frame and set only while the mouse is the current
        /// device.
        /// </summary>
        private bool _wasMouseMoved;
        private bool _wasAnyMouseButtonPressed;
        /// <summary>
        /// Update sets this on every active frame from UIConfirm or Speed going down, whatever the
        /// device or state.
        /// </summary>
        private bool _wasConfirmButtonPressed;

        /// <summary>
        /// InputState of type game/UI/mouse
        /// </summary>
        private InputState _state;
        /// <summary>
        /// OnDisable saves _state here and OnEnable restores it, so a disabled controller resumes
        /// in the state it left.
        /// </summary>
        private InputState previousState;
        /// <summary>
        /// List of InputActions
        /// </summary>
        private Queue<InputAction> _actions;
        /// <summary>
        /// Single pending slot rather than a queue: EnqeueMouseAction overwrites it, and on the
        /// next frame the mouse is the current device Update moves it into the queue and resets it
        /// to None; ConfigureMouse also resets it.
        /// </summary>
        private InputAction mouseAction;

        // for sneaking
        private bool wasSneak = false;
        /// <summary>
        /// wasSneak and wasStand let Update queue ActivateSneak, DeactivateSneak and Stand only on
        /// the frame their condition changes, not on every frame it holds.
        /// </summary>
        private bool wasStand = false;

        private GameCursor cursor;
        /// <summary>
        /// Scale for MouseDelta; it stays 1 until ConfigureMouse sets it to the screen width
        /// divided by the UI reference width, for example 2 on a 3840-pixel-wide screen with a 1920
        /// reference.
        /// </summary>
        private float mouseDeltaFactor = 1f;
        private GameObject previousSelected;

        /// <summary>
        /// Handle of the running SetSelectedCoroutine, or null; only the IsEnforceSelectedActive
        /// setter starts and stops it, so at most one runs at a time.
        /// </summary>
        private Coroutine enforceSelectedCoroutine;
        /// <summary>
        /// Seconds between enforce passes, measured in real time, so reselection goes on while the
        /// time scale is zero.
        /// </summary>
        private const float SetSelectedDelay = 0.5f;

        /// <summary>
        /// Set in OnApplicationQuit and never cleared.
        /// </summary>
        private static bool _isQuitting = false;

        /// <summary>
        /// Layer index for UI elements - this is needed for IsPointerOverUI.
        /// </summary>
        private static int uiLayerIndex = -1;
        /// <summary>
        /// Shared buffer reused by the raycast helpers; every raycast overwrites it, so callers
        /// must read the returned list before the next raycast.
        /// </summary>
        private static List<RaycastResult> uiRaycastResults;

        /// <summary>
        /// Localization keys for the switch-controls message box; a missing key shows a placeholder
        /// text that contains the key.
        /// </summary>
        private const string SwitchControlsPromptTitleKey = "UI|MessageBox|SwitchControlsTitle";
        private const string SwitchControlsPromptBodyKey = "UI|MessageBox|SwitchControlsBody";

        #endregion




        void Awake()
        {
            // A second instance destroys its own GameObject and returns before it subscribes to
            // Rewired or touches any shared state; the first instance assigns _instance.
            if (_instance == null)
            {
                _instance = this;
            }
            else if (_instance != this)
            {
                Destroy(gameObject);
                return;
            }


            // NameToLayer returns -1 when no layer is named UI, and then IsPointOverUI never
            // reports a hit.
            uiLayerIndex = LayerMask.NameToLayer("UI");
            uiRaycastResults = new List<RaycastResult>();


            // Rewired must exist before ReInput.players is read below, so the initializer prefab
            // is instantiated here when neither Rewired object is in the scene; without the prefab
            // only an error is logged.
            if (FindObjectOfType<InputManager>() == null && FindObjectOfType<Initializer>() == null)
            {
                if (rewiredInitializerPrefab != null)
                {
                    Instantiate(rewiredInitializerPrefab);
                    Debug.Log("InputController: instantiating Rewired.Initializer...");
                }
                else
                {
                    Debug.LogError("InputController: no RewiredInitializer prefab assigned...");
                }


            }
            else
            {
                Debug.Log("InputController: Rewired.InputManager/Initializer found in scene...");
            }

            // The player and its keyboard, mouse and joystick maps are set up before the device is
            // chosen, so the layouts that SetState later enables already exist.
            mPlayer = ReInput.players.GetPlayer(PlayerId);
            LoadAllInputMaps();


            // Each newly connected controller reloads the maps and re-applies the current state
            // through ControllerConnectedEvent.
            ReInput.ControllerConnectedEvent += ControllerConnectedEvent;
            ReInput.ControllerDisconnectedEvent += ControllerDisConnectedEvent;

            // The queue is created only here, so GetAction must not run before Awake; ClearActions
            // checks for null instead.
            this._actions = new Queue<InputAction>();

            // OnEnable runs after Awake and restores _state from previousState, so launchState
            // becomes the first active state.
            this.previousState = this.launchState;
            
            // The EventSystem and its module must exist before ConfigureGamePad or ConfigureMouse
            // below, because both read CurrentEventSystem.
            ConfigureEventSystem();
            
            // Mouse and keyboard are picked here only when a mouse is present, preferGamePad is
            // off and the serialized device is None or MouseKeyboard; otherwise any connected
            // joystick gives GamePad and none gives MouseKeyboard, so preferGamePad on with no
            // joysticks still ends as MouseKeyboard.
            if (Input.mousePresent && !preferGamePad && (_currentInputDevice == InputDevice.None || _currentInputDevice == InputDevice.MouseKeyboard))
            {
                _currentInputDevice = InputDevice.MouseKeyboard;
            }
            else
            {
                _currentInputDevice = ReInput.controllers.Joysticks.Count > 0 ? InputDevice.GamePad : InputDevice.MouseKeyboard;
            }
            if(_currentInputDevice == InputDevice.None)
            { 
                _currentInputDevice = InputDevice.GamePad;
            }

            
            // The configure methods are called directly because SetCurrentInputDevice returns
            // early when the device is unchanged.
            if (_currentInputDevice == InputDevice.GamePad) ConfigureGamePad();
            else if (_currentInputDevice == InputDevice.MouseKeyboard) ConfigureMouse();

            // Keeps the surviving instance across scene loads, together with any EventSystem and
            // cursor created as its children.
            if (dontDestroyOnLoad) DontDestroyOnLoad(_instance.gameObject);
        }


        void OnEnable()
        {
            // Restores the state saved by OnDisable, or launchState on the first enable.
            this._state = this.previousState;            

            ReInput.controllers.AddLastActiveControllerChangedDelegate(HandleLastActiveControllerChanged);
        }

        void OnDisable()
        {
            // Unregisters only while Rewired is ready, so a disable during shutdown makes no calls
            // into it.
            if(ReInput.isReady)
            {
                ReInput.controllers.RemoveLastActiveControllerChangedDelegate(HandleLastActiveControllerChanged);
            }
                
            // Saving the state before switching to Disabled lets OnEnable resume it, and Update
            // does nothing while the state is Disabled.
            this.previousState = this._state;
            this._state = InputState.Disabled;
        }

        void OnApplicationQuit()
        {
            // Unlocks and shows the operating-system cursor on quit and marks IsQuitting for other
            // scripts.
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
            _isQuitting = true;
        }

        void ControllerDisConnectedEvent(ControllerStatusChangedEventArgs obj)
        {
        }

        void ControllerConnectedEvent(ControllerStatusChangedEventArgs obj)
        {
            // Loading maps with startEnabled true enables them, so SetState(_state) runs
            // afterwards to disable everything and re-enable only the layouts for the current
            // state and device.
            LoadAllInputMaps();
            SetState(_state);

            // While the launch screen is visible a newly connected pad becomes the current device;
            // SetCurrentInputDevice does nothing if it already is.
            if(LaunchUI.HasInstance && LaunchUI.Instance.IsLaunchScreenVisible) //emergency fixx
            {
                SetCurrentInputDevice(InputDevice.GamePad);                
            }
        }

        void HandleLastActiveControllerChanged(Rewired.Controller ctrl)
        {
            // Only caches the controller; no device switch happens here, and LastActiveInputDevice
            // reports it on demand.
            lastActiveController = ctrl;
        }



        /// <summary>
        /// Get the InputSystem in use. 
        /// </summary>
        public static InputSystem InputSystem => InputSystem.Rewired;

        public void LoadAllInputMaps(bool enableAllControllers = false)
        {
            // Returns without loading anything while Rewired is not ready.
            if (!ReInput.isReady) return;

            // The category is 1 only when PS4EnterIsCircle is true; since that property returns
            // false, category 0 is always used here and in RewiredRefreshMapEnabledStates.
            int categoryID = default(int);
            if(PS4EnterIsCircle)
            {
                categoryID = 1;
            }
            
            //get keyboard and mouse
            if (Application.isConsolePlatform)
            {
                // On console platforms the mouse and keyboard maps are only disabled and never
                // loaded.
                mPlayer.controllers.maps.SetAllMapsEnabled(false, ControllerType.Mouse);
                mPlayer.controllers.maps.SetAllMapsEnabled(false, ControllerType.Keyboard);
            }
            else
            {
                // The InputState values serve as Rewired layout ids, so each controller gets one
                // map for the Game layout and one for the UI layout; the keyboard maps are loaded
                // enabled.
                mPlayer.controllers.maps.LoadMap(ControllerType.Keyboard, mPlayer.controllers.Keyboard.id, categoryID, (int)InputState.Game, true);
                mPlayer.controllers.maps.LoadMap(ControllerType.Keyboard, mPlayer.controllers.Keyboard.id, categoryID, (int)InputState.UI, true);

                mPlayer.controllers.maps.LoadMap(ControllerType.Mouse, mPlayer.controllers.Mouse.id, categoryID, (int)InputState.UI);
                mPlayer.controllers.maps.LoadMap(ControllerType.Mouse, mPlayer.controllers.Mouse.id, categoryID, (int)InputState.Game);
            }


            //iterate through all joysticks and get map for game and ui for each controller (PS4 & Xinput)                        
            foreach (Joystick joystick in enableAllControllers ? ReInput.controllers.Joysticks : mPlayer.controllers.Joysticks)
            {
                // With enableAllControllers set, every joystick Rewired knows gets maps, not only
                // the joysticks assigned to this player; the launch-screen path of
                // RewiredRefreshMapEnabledStates uses this.
                mPlayer.controllers.maps.LoadMap(ControllerType.Joystick, joystick.id, categoryID, (int)InputState.UI, true);
                mPlayer.controllers.maps.LoadMap(ControllerType.Joystick, joystick.id, categoryID, (int)InputState.Game, true);
            }
        }

        public void RewiredRefreshMapEnabledStates(InputState state)
        {
            //fixx for launchscreen input
            if (LaunchUI.HasInstance && LaunchUI.Instance.IsLaunchScreenVisible)
            {
                // While the launch screen is visible the state is ignored: every joystick's maps
                // are reloaded enabled and nothing is disabled, so any pad can drive that screen.
                LoadAllInputMaps(true);
                return;
            }

            if (!ReInput.isReady) return;
            int categoryID = default(int);
            if (PS4EnterIsCircle)
            {
                categoryID = 1;
            }

            // Everything is disabled first, then only the layouts for the current device and state
            // are re-enabled, so the Disabled state leaves all maps off.
            mPlayer.controllers.maps.SetAllMapsEnabled(false);
            switch (state)
            {
                case InputState.UI:
                    // IsMouseControlled reads the stored device, so SetCurrentInputDevice must set
                    // it before calling SetState. Under mouse control the UI state enables the
                    // mouse UI layout and the keyboard Game layout; under gamepad control only the
                    // joystick UI layout is enabled.
                    if (IsMouseControlled)
                    {
                        mPlayer.controllers.maps.SetMapsEnabled(true, ControllerType.Mouse, categoryID, (int)InputState.UI);
                        mPlayer.controllers.maps.SetMapsEnabled(true, ControllerType.Keyboard, categoryID, (int)InputState.Game);
                    }
                    else
                    {
                        mPlayer.controllers.maps.SetMapsEnabled(true, ControllerType.Joystick, categoryID, (int)InputState.UI);
                    }
                    break;
                case InputState.Game:                    
                    // The Game state mirrors the UI case: the mouse Game layout with the keyboard
                    // UI layout, or only the joystick Game layout.
                    if (IsMouseControlled)
                    {
                        mPlayer.controllers.maps.SetMapsEnabled(true, ControllerType.Mouse, categoryID, (int)InputState.Game);
                        mPlayer.controllers.maps.SetMapsEnabled(true, ControllerType.Keyboard, categoryID, (int)InputState.UI);
                    }
                    else 
                    {
                        mPlayer.controllers.maps.SetMapsEnabled(true, ControllerType.Joystick, categoryID, (int)InputState.Game);
                    }
                    break;
                case InputState.Disabled:
                    break; 
            }
        }

        #region PROPERTIES

        /// <summary>
        /// Get the InputDevice currently in use (for UI)
        /// </summary>
        public static InputDevice CurrentInputDevice => Instance != null ? _instance._currentInputDevice : InputDevice.None;

        public static bool IsQuitting => _isQuitting;
        /// <summary>
        /// Both device checks are false when no InputController exists, because CurrentInputDevice
        /// then returns None.
        /// </summary>
        public static bool IsMouseControlled => CurrentInputDevice == InputDevice.MouseKeyboard;
        public static bool IsGamePadControlled => CurrentInputDevice == InputDevice.GamePad;

        /// <summary>
        /// Get the current EventSystem.
        /// </summary>
        public static EventSystem CurrentEventSystem => EventSystem.current;

        /// <summary>
        /// Sets/Gets whether navigation events should be sent.
        /// </summary>
        public static bool SendNavigationEvents
        {
            // Reads false when there is no EventSystem, and in that case the setter does nothing.
            get
            {
                return CurrentEventSystem != null && CurrentEventSystem.sendNavigationEvents;
            }
            set
            {
                if (CurrentEventSystem != null)
                {
                    CurrentEventSystem.sendNavigationEvents = value;
                }
            }
        }

        /// <summary>
        /// This flag activates the SetSelectedFix for the event system, 
        /// which is needed when using gamepad input,
        /// </summary>
        public static bool IsEnforceSelectedActive
        {
            get { return Instance != null && _instance.enforceSelectedCoroutine != null; }
            set
            {
                if (Instance != null)
                {
                    // A running coroutine is stopped before a new one starts, so repeated true
                    // assignments restart the cycle instead of stacking; without an instance the
                    // assignment has no effect.
                    if (_instance.enforceSelectedCoroutine != null)
                        _instance.StopCoroutine(_instance.enforceSelectedCoroutine);

                    _instance.enforceSelectedCoroutine = null;
                    if (value)
                        _instance.enforceSelectedCoroutine = _instance.StartCoroutine(_instance.SetSelectedCoroutine());
                }
            }
        }

        public bool IsUIStateActive => _state == InputState.UI;
        public bool IsGameStateActive => _state == InputState.Game;
        public bool WasAnyMouseButtonPressed => _wasAnyMouseButtonPressed;
        public bool WasConfirmButtonPressed => _wasConfirmButtonPressed; // for GamePad specific
        public bool WasMouseMoved => _wasMouseMoved;
        /// <summary>
        /// MouseDelta is the raw axis times the unscaled frame time times mouseDeltaFactor; an axis
        /// of 10, a 0.016 s frame and a factor of 2 give 0.32.
        /// </summary>
        public Vector2 MouseDelta => _mouseDelta * mouseDeltaFactor;
        public Vector2 MouseDeltaUnscaled => _mouseDelta;

        public float MouseWheelAxis => _mouseWheelAxis;
        public Vector2 MoveAxis => _moveAxis;
        public Vector2 CameraPanAxis => _cameraPanAxis;

        #endregion        

        #region CLASSMETHODS

        /// <summary>
        /// Activates the InputModule of the current EventSystem. 
        /// This is needed when e.g. the LevelIntro raises the test pattern
        /// and inputs are blocked until the settings were queried.
        /// </summary>
        public static void ActivateInput()
        {
            // Does nothing when there is no EventSystem or it has no current input module.
            if (EventSystem.current != null && EventSystem.current.currentInputModule != null)
            {
                EventSystem.current.currentInputModule.ActivateModule();
            }
        }

        /// <summary>
        /// Deactivates the InputModule of the current EventSystem. 
        /// This is needed when e.g. the LevelIntro raises the test pattern
        /// and inputs are blocked until the settings were queried.
        /// </summary>
        public static void DeactivateInput()
        {
            if (EventSystem.current != null && EventSystem.current.currentInputModule != null)
            {
                EventSystem.current.currentInputModule.DeactivateModule();
            }
        }

        /// <summary>
        /// Set selected GameObjet for the EventSystem to control.
        /// </summary>
        public static void SetSelected(GameObject newSelected, bool noUIEffect = false)
        {
            if (CurrentEventSystem != null)
            {
                // With noUIEffect, the object's UIEffectHandler is switched off only around the
                // selection call and then set back to its previous enabled value, not forced on.
                if (noUIEffect && newSelected != null && newSelected.TryGetComponent(out UIEffectHandler ueh))
                {
                    bool prev = ueh.enabled;
                    ueh.enabled = false;
                    CurrentEventSystem.SetSelectedGameObject(newSelected);
                    ueh.enabled = prev;
                }
                else
                {
                    CurrentEventSystem.SetSelectedGameObject(newSelected);
                }
            }

            // OnSelect is called directly, even when no EventSystem exists and even when the
            // object was already selected, so it runs on every call, including each pass of the
            // enforce coroutine.
            if (newSelected != null && newSelected.TryGetComponent<Selectable>(out Selectable sel))
            {
                //trigger
                sel.OnSelect(null);
            }
        }

        /// <summary>
        /// Shows a message box prompting to switch the input device.
        /// </summary>
        /// <returns>Handle for the MessageBox</returns>
        public static MessageBox DisplaySwitchControlsPrompt(PanelHandlerBase ownerPanel = null)
        {
            // Show message box for switching input device
            LanguageManager lm = LanguageManager.Instance;
            // The title and body fall back to a placeholder that contains the key; the Ok and
            // Cancel labels are read without that check.
            string title = lm.HasKey(SwitchControlsPromptTitleKey) ? lm.GetTextValue(SwitchControlsPromptTitleKey, true) : "_Missing_Key_ : " + SwitchControlsPromptTitleKey;
            string body = lm.HasKey(SwitchControlsPromptBodyKey) ? lm.GetTextValue(SwitchControlsPromptBodyKey, true) : "_Missing_Key_ : " + SwitchControlsPromptBodyKey;
            // The answer arrives later through HandleSwitchControlsPromptResult; the optional
            // owner panel is attached to the returned box.
            MessageBox msgBox = UIControllerBase.Instance.OpenMessageBox(title, body, lm.GetTextValue("TRC|GENERIC|Ok"), lm.GetTextValue("TRC|GENERIC|Cancel"), MessageType.Warning, HandleSwitchControlsPromptResult);
            msgBox.Owner = ownerPanel;
            return msgBox;
        }

        /// <summary>
        /// Callback handler for the SwitchControlls prompt - creates a restart of the game when going to launch screen...
        /// </summary>
        /// <param name="msgBox"></param>
        /// <param name="evt"></param>
        /// <param name="willBeClosed"></param>
        private static void HandleSwitchControlsPromptResult(MessageBox msgBox, MessageBoxEvent evt, bool willBeClosed)
        {
            // Ok shows the launch screen when one exists, otherwise it loads the startup scene;
            // with neither, only the log line is written.
            if (evt == MessageBoxEvent.Ok)
            {
                Debug.Log("SwitchControlsPrompt: 'Ok' was pressed");
                if (LaunchUI.HasInstance)
                {
                    LaunchUI.Instance.ShowLaunchScreen();
                }
                else if (SceneController.HasInstance)
                {
                    SceneController.Instance.LoadStartupScene(true, false); //we don't know where we came from...                    
                }
            }
            else
            {
                Debug.Log("SwitchControlsPrompt: 'Cancel' was pressed");
                // Cancel closes the box itself only when the box is not already closing.
                if (!willBeClosed && UIControllerBase.Instance != null)
                    UIControllerBase.Instance.CloseMessageBox();
            }
        }

        /// <summary>
        /// Switch input devices. 
        /// </summary>
        /// <param name="newDevice"></param>
        /// <returns>True, when switching successful</returns>
        public static bool SetCurrentInputDevice(InputDevice newDevice)
        {
            bool foundSwitch = false;

            // With no instance, or when the device is already current, nothing happens and false
            // is returned; otherwise the axes are cleared so no motion from the old device carries
            // over.
            if (Instance != null && (newDevice != _instance._currentInputDevice))
            {
                _instance._mouseDelta = Vector2.zero;
                _instance._moveAxis = Vector2.zero;
                _instance._cameraPanAxis = Vector2.zero;

                switch (newDevice)
                {
                    // GamePad is accepted without checking that any joystick is connected.
                    case InputDevice.GamePad:

                        _instance._currentInputDevice = InputDevice.GamePad;

                        _instance.ConfigureGamePad();

                        foundSwitch = true;
                        break;

                    case InputDevice.MouseKeyboard:
                        // The switch to mouse fails when Unity reports no mouse: the device stays
                        // unchanged and false is returned, though SetState below still runs.
                        if (Input.mousePresent)
                        {
                            _instance._currentInputDevice = InputDevice.MouseKeyboard;
                            _instance.ConfigureMouse();

                            foundSwitch = true;
                        }
                        else
                        {
                            foundSwitch = false;
                        }
                        break;

                    // Any other value, such as None, reports success without changing the device
                    // or configuring anything.
                    default:
                        foundSwitch = true;
                        break;
                }

                // Re-applies the current state, so the map layouts for the device just set are
                // enabled and, under mouse control, the HUD pointer flag is updated.
                _instance.SetState(_instance._state); 
            }
            return foundSwitch;
        }

        public static void TriggerInputDeviceChange()
        {
            if (OnInputDeviceChanged != null) OnInputDeviceChanged(CurrentInputDevice);
        }


        /// <summary>
        /// Enable/Disable all input devices
        /// </summary>
        /// <param name="enableFlag"></param>
        /// <param name="deviceLimit">For pause menu and LaunchUI</param> 
        public static void EnableInputDevices(bool enableFlag, InputDevice deviceLimit = InputDevice.None)
        {
            if (!ReInput.isReady) return;

            // Examples: (true, GamePad) turns pads on and the mouse off, (true, MouseKeyboard)
            // turns pads off and the mouse on, and (false, anything) turns both off.
            bool setPadEnabled = enableFlag && (deviceLimit == InputDevice.None || deviceLimit == InputDevice.GamePad);
            bool setMouseEnabled = enableFlag && (deviceLimit == InputDevice.None || deviceLimit == InputDevice.MouseKeyboard);
            // The keyboard ends up following enableFlag alone, so it stays enabled under either
            // device limit.
            bool setKeyboardEnabled = setMouseEnabled; setKeyboardEnabled = enableFlag;

            if (Instance != null)
            {
                // With an instance, the mouse and keyboard are switched through this player's
                // hasMouse and hasKeyboard, while joysticks are enabled or disabled globally for
                // every pad Rewired knows.
                _instance.mPlayer.controllers.hasMouse = setMouseEnabled;
                _instance.mPlayer.controllers.hasKeyboard = setKeyboardEnabled;                
                foreach (Joystick joy in ReInput.controllers.Joysticks)
                {       
                    joy.enabled = setPadEnabled; //will do the job               
                }                                               
            }
            else
            {
                //in case the mouse is the only enabled input device...
                foreach(Joystick joy in ReInput.controllers.Joysticks)
                {
                    joy.enabled = setPadEnabled;
                }

                IsEnforceSelectedActive = setPadEnabled;
                // Without an instance, the Rewired mouse and keyboard controllers themselves are
                // toggled instead of a player's assignments.
                ReInput.controllers.Mouse.enabled = setMouseEnabled;
                ReInput.controllers.Keyboard.enabled = setKeyboardEnabled;
            }

            //We might also need this (for PS4)...?!
            RewiredStandaloneInputModule rsim = CurrentEventSystem?.currentInputModule as RewiredStandaloneInputModule;
            // The UI module's mouse input follows the same mouse flag, so a GamePad limit also
            // stops the mouse from driving menus.
            if (rsim != null)
            {
                rsim.allowMouseInput = setMouseEnabled;
            }
        }

        /// <summary>
        /// When inside of MENUS we need to check if +another+ InputDevice is/was available...
        /// </summary>
        public static bool HasOtherInputDevice => (IsMouseControlled && HasInputDevice(InputDevice.GamePad)) || (IsGamePadControlled && HasInputDevice(InputDevice.MouseKeyboard));

        /// <summary>
        /// Do we have ANY (at least one) of this device connected/recognised?
        /// </summary>
        public static bool HasInputDevice(InputDevice device)
        {
            // GamePad counts the connected joysticks, MouseKeyboard checks only that Rewired has a
            // mouse controller, and None is true only when there is no mouse, keyboard or
            // joystick.
            if (device == InputDevice.GamePad)
            {
                return ReInput.controllers.joystickCount > 0;
            }
            else if (device == InputDevice.MouseKeyboard)
            {
                return (ReInput.controllers.Mouse != null);
            }
            else if (device == InputDevice.None)
            {
                return (ReInput.controllers.Mouse == null && ReInput.controllers.Keyboard == null && ReInput.controllers.joystickCount == 0);
            }
            return false;
        }

        // Last active device based upon Rewired users ActiveController
        public static InputDevice LastActiveInputDevice
        {
            get
            {
                // Maps the cached controller's type to a device: joystick to GamePad, mouse or
                // keyboard to MouseKeyboard; other types, an empty cache or Rewired not ready give
                // None.
                if (ReInput.isReady && lastActiveController != null)
                {
                    if (lastActiveController.type == Rewired.ControllerType.Joystick)
                        return InputDevice.GamePad;
                    else if (lastActiveController.type == Rewired.ControllerType.Mouse || lastActiveController.type == Rewired.ControllerType.Keyboard)
                        return InputDevice.MouseKeyboard;
                }
                return InputDevice.None;
            }
        }



        //UI Event....
        public void TriggerDropEvent(PointerEventData evtData)
        {
            if (!evtData.used && evtData.dragging && OnEndDrag != null)
            {
                this.OnEndDrag(evtData);
            }
        }

        /// <summary>
        /// Checks if a point on the screen is inside an UI element.
        /// </summary>
        /// <param name="screenPos"></param>
        /// <returns></returns>
        public static bool IsPointOverUI(Vector2 screenPos)
        {
            // Only the HUD raycaster of GameUI is tested; with no GameUI, or with a missing or
            // disabled raycaster, the point counts as not over UI.
            if (GameUI.HasInstance)
            {
                List<RaycastResult> results = DoGraphicRaycast(GameUI.Instance.HUDRaycaster, screenPos);
                // A hit counts only if its GameObject is on the UI layer looked up in Awake.
                if (ContainsElementOnLayer(results, uiLayerIndex))
                {
                    return true;
                }
            }
            return false;
        }

        public void EnqeueMouseAction(InputAction act)
        {
            // Overwrites any action still pending, so only the last call before the next
            // mouse-controlled Update is delivered.
            this.mouseAction = act;
        }

        public InputAction GetAction()
        {
            // Returns None on an empty queue, so callers can drain it with a loop that stops at
            // None.
            if (this._actions.Count > 0)
            {
                return this._actions.Dequeue();
            }
            return InputAction.None;
        }

        public void ClearActions()
        {
            if (this._actions != null)
                this._actions.Clear();
        }

        public void SetState(InputState newState)
        {
            // Only real state changes are logged, but the rest runs on every call, which lets
            // callers re-apply the current state.
            if (newState != _state)
            {
                Assets.Platforms.Dalvevio.Logging.Logger.Default.Info("InputState: " + newState.ToString().ToUpper() + " / " + _currentInputDevice);                
            }

            _state = newState; //change basic input state 
            
            // Under mouse control the HUD takes pointer input only in the Game state; in other
            // states it stops and the cursor is reset to the arrow. Under gamepad control the HUD
            // flag is left as it was.
            if (IsMouseControlled && GameUI.HasInstance)
            {
                if(_state == InputState.Game)
                {
                    GameUI.Instance.HUDReceivesPointerInput = true; 
                }
                else
                {
                    GameUI.Instance.HUDReceivesPointerInput = false; 
                    GameCursor.SetType("arrow");
                }
            }

            RewiredRefreshMapEnabledStates(newState);
        }

        void Update()
        {
            // The Disabled state skips the whole frame, including the queue clear, so anything
            // queued on the last active frame stays until read or cleared.
            if (_state == InputState.Disabled)
                return;

            // The queue and the per-frame values are cleared at the start of each active frame, so
            // actions must be read in the frame they were queued; anything not dequeued by then is
            // lost.
            this._moveAxis = this._mouseDelta = Vector2.zero;
            this._wasConfirmButtonPressed = mPlayer.GetButtonDown((int)Action.UIConfirm) || mPlayer.GetButtonDown((int)Action.Speed);
            this._wasMouseMoved = this._wasAnyMouseButtonPressed = false; _actions.Clear();

            // Mouse
            if (IsMouseControlled)
            {
                if (mouseAction != InputAction.None)
                {
                    this._actions.Enqueue(mouseAction);
                    mouseAction = InputAction.None;
                }

                this._wasAnyMouseButtonPressed = ReInput.controllers.Mouse.GetAnyButtonDown();

                this._mousePosition = (Vector2)Input.mousePosition;               
                // Mouse axes come from Unity's input manager rather than Rewired and are scaled by
                // the unscaled frame time, so the delta keeps working while the time scale is
                // zero.
                this._mouseDelta.x = Input.GetAxis("MouseAxis1");
                this._mouseDelta.y = Input.GetAxis("MouseAxis2");
                this._mouseDelta *= Time.unscaledDeltaTime;
                this._mouseWheelAxis = Input.GetAxis("MouseAxis3");                

                // Any non-zero delta marks the frame as mouse-moved and queues MouseMoved; the UI
                // branch below also treats it as navigation.
                if (this._mouseDelta != Vector2.zero)
                {
                    this._wasMouseMoved = true;
                    this._actions.Enqueue(InputAction.MouseMoved);
                }

                if(_wasAnyMouseButtonPressed && playMouseClickSound)
                {
                    UIControllerBase.PlayClickSound();                    
                }
            }

            if (this._state == InputState.Game)
            {
                // The Game axes come from Rewired actions, fed by whichever maps are enabled for
                // the current device.
                _moveAxis.x = mPlayer.GetAxisRaw((int)Action.MoveX);
                _moveAxis.y = mPlayer.GetAxisRaw((int)Action.MoveY);
                _cameraPanAxis.x = mPlayer.GetAxisRaw((int)Action.CameraX);
                _cameraPanAxis.y = mPlayer.GetAxisRaw((int)Action.CameraY);

                /// GamePad specific
                if (IsGamePadControlled)
                {
                    // hotfix to simulate vectors
                    // only if they're not set already...
                    if (_moveAxis == Vector2.zero)
                    {
                        // When a gamepad gives no analog movement, the positive or negative button
                        // of Right and Forward sets each axis to 1 or -1; holding only the
                        // negative Forward button, for example, gives (0, -1).
                        if (mPlayer.GetButton((int)Action.Right))
                        {
                            _moveAxis.x = 1;
                        }
                        else if (mPlayer.GetNegativeButton((int)Action.Right))
                        {
                            _moveAxis.x = -1;
                        }

                        if (mPlayer.GetButton((int)Action.Forward))
                        {
                            _moveAxis.y = 1;
                        }
                        else if (mPlayer.GetNegativeButton((int)Action.Forward))
                        {
                            _moveAxis.y = -1;
                        }
                    }
                }
                else // for the mouse
                {
                    // Under mouse control the camera falls back to GameCamHandler.MousePan only
                    // when both Rewired camera axes are zero.
                    if (_cameraPanAxis == Vector2.zero)
                    {
                        _cameraPanAxis = GameCamHandler.MousePan;
                    }
                }
                

                // Returns true if the action corresponding to the string name 
                // is currently active or inactive. A button held down will 
                // continually return true.
                if (mPlayer.GetButton((int)Action.Sneak))
                {
                    // ActivateSneak is queued once when Sneak is first held and DeactivateSneak
                    // once when it is released, not on every held frame.
                    if (!wasSneak)
                    {
                        wasSneak = true;
                        _actions.Enqueue(InputAction.ActivateSneak);
                    }
                }
                else
                {
                    if (wasSneak)
                    {
                        wasSneak = false;
                        _actions.Enqueue(InputAction.DeactivateSneak);
                    }
                }

                // Stand is queued only on the first still frame after movement, while Move is
                // queued on every frame with non-zero movement.
                if (_moveAxis == Vector2.zero)
                {
                    if (!wasStand)
                    {
                        wasStand = true;
                        _actions.Enqueue(InputAction.Stand);
                    }
                }
                else
                {
                    wasStand = false;
                    _actions.Enqueue(InputAction.Move);
                }

                // Returns true if the action corresponding to the string name 
                // is currently active and became active this frame. 
                // Similar to Input.GetButtonDown, but can return true for more 
                // than one consecutive frame if the button is held during a hitch.
                if (mPlayer.GetButtonDown((int)Action.Pause))
                {
                    _actions.Enqueue(InputAction.Pause);
                }

                // use selected item
                if (mPlayer.GetButtonDown((int)Action.InventoryUse))
                {
                    _actions.Enqueue(InputAction.DoAction);
                }

                // change selected item
                if (mPlayer.GetButtonDown((int)Action.InventoryLeft))
                {
                    // When both buttons of a pair go down in the same frame, the first one checked
                    // wins; the same holds for the inspect, communicator and camera pairs below.
                    _actions.Enqueue(InputAction.InventoryLeft);
                }
                else if (mPlayer.GetButtonDown((int)Action.InventoryRight))
                {
                    _actions.Enqueue(InputAction.InventoryRight);
                }

                // inspect
                if (mPlayer.GetButtonDown((int)Action.InspectWorld))
                {
                    _actions.Enqueue(InputAction.InspectWorld);
                }
                else if (mPlayer.GetButtonDown((int)Action.InspectInventory))
                {
                    _actions.Enqueue(InputAction.InspectInventory);
                }

                //Communicator
                if (mPlayer.GetButtonDown((int)Action.GameSubmit))
                { 
                    _actions.Enqueue(InputAction.GameSubmit);
                }
                else if (mPlayer.GetButtonDown((int)Action.GameCancel))
                {
                    _actions.Enqueue(InputAction.GameCancel);
                }

                // cameras
                if (mPlayer.GetButtonDown((int)Action.CamZoom))
                {
                    _actions.Enqueue(InputAction.ToggleTrickCam);
                }
                else if (mPlayer.GetButtonDown((int)Action.CamFocus))
                {
                    _actions.Enqueue(InputAction.ToggleZoomCam);
                }

                // camera panning was above WITHOUT mouse activity

                if (_cameraPanAxis != Vector2.zero)
                {
                    // PanCamera is queued on every Game frame with any pan input, whether it comes
                    // from the axes or the mouse fallback.
                    _actions.Enqueue(InputAction.PanCamera);
                }

                //InputAction.OpenMenu (Pausemenu) in common part...
            }
            else if(GameUI.HasInstance && GameUI.Instance.IsFadeInProgress)
            {
                // During a screen fade outside the Game state, no UI navigation, pause, submit or
                // cancel is queued, but the menu, view and DevBack buttons below are still
                // checked.
                Debug.Log("Blocked UIInputAction because of screenfade ");
            }
            else
            {
                // UI movement
                _moveAxis.x = mPlayer.GetAxisRaw((int)Action.UINavigateX);
                // UI navigation reads the UINavigate axes; the shortcut buttons below override
                // them.
                _moveAxis.y = mPlayer.GetAxisRaw((int)Action.UINavigateY);

                // UI shortcuts (ASDW)
                if (mPlayer.GetButtonDown((int)Action.UIAdvance))
                { 
                    _moveAxis.x = 0;
                    _moveAxis.y = -1;
                }
                // UIAdvance sets (0, -1) and UIBackstep sets (0, 1); UIBackstep is checked second,
                // so it wins when both go down together.
                if (mPlayer.GetButtonDown((int)Action.UIBackstep))
                {
                    _moveAxis.x = 0;
                    _moveAxis.y = 1;
                }

                // Navigation is queued and raised whenever the UI axes are non-zero or the mouse
                // moved this frame, so mouse movement alone counts as UI navigation.
                if (_moveAxis != Vector2.zero || _wasMouseMoved)
                {
                    _actions.Enqueue(InputAction.NavigateUI);
                    if (OnUIStateInput != null) OnUIStateInput(InputAction.NavigateUI);
                }

                if (mPlayer.GetButtonDown((int)Action.UIPause))
                {
                    _actions.Enqueue(InputAction.Pause);
                    if (OnUIStateInput != null) OnUIStateInput(InputAction.Pause);
                }

                // Confirm takes priority over Back in the same frame.
                if (mPlayer.GetButtonDown((int)Action.UIConfirm))
                {
                    _actions.Enqueue(InputAction.Submit);
                    if (OnUIStateInput != null) OnUIStateInput(InputAction.Submit);
                }
                else if (mPlayer.GetButtonDown((int)Action.UIBack))
                {
                    _actions.Enqueue(InputAction.Cancel);
                    if (OnUIStateInput != null) OnUIStateInput(InputAction.Cancel);
                }
            }

            // open ui
            if (mPlayer.GetButtonDown((int)Action.UIMenu)) 
            {
                // Checked in every active state, including Game and during a fade; OpenMenu wins
                // over View in the same frame.
                _actions.Enqueue(InputAction.OpenMenu);
                if (OnUIStateInput != null) OnUIStateInput(InputAction.OpenMenu);
            }
            else if (mPlayer.GetButtonDown((int)Action.UIEvidences)) //hijack...
            {
                _actions.Enqueue(InputAction.View);
                if (OnUIStateInput != null) OnUIStateInput(InputAction.View);
            }

            //only during dev?
            if (mPlayer.GetButtonDown((int)Action.DevBack)) //hijack...
            {
                // In any active state the DevBack action asks the platform to switch the user.
                Debug.Log("Switchuser");
                PlatformController.Platform.SwitchUser();
            }

        }

        // Utility methods for Event System and UI
        private static bool ContainsElementOnLayer(List<RaycastResult> castResults, int layer)
        {
            // Null or empty results, as returned when no raycast ran, count as no hit.
            if (castResults == null || castResults.Count == 0)
                return false;
            for (int i = 0; i < castResults.Count; i++)
            {
                if (castResults[i].gameObject.layer == layer)
                {
                    return true;
                }
            }
            return false;
        }

        private static List<RaycastResult> DoGraphicRaycast(GraphicRaycaster rayCaster, Vector2 screenPos)
        {
            // Returns null without raycasting when the raycaster is missing or disabled; otherwise
            // it clears, fills and returns the shared buffer.
            if (rayCaster == null || !rayCaster.enabled)
                return null;

            PointerEventData ped = new PointerEventData(CurrentEventSystem);
            ped.position = screenPos;
            uiRaycastResults.Clear();
            rayCaster.Raycast(ped, uiRaycastResults);
            return uiRaycastResults;
        }

        private static List<RaycastResult> DoRaycastAll(Vector2 screenPos)
        {
            PointerEventData ped = new PointerEventData(CurrentEventSystem);
            ped.position = screenPos;
            CurrentEventSystem.RaycastAll(ped, uiRaycastResults);
            return uiRaycastResults;
        }

        /// <summary>
        /// This is a fix for the EventSystem.SetSelected method, 
        /// which sometimes (erratically randomly) deselects objects when using gamepads. 
        /// This coroutine enforces the selected object for the current menu.
        /// </summary>
        /// <returns></returns>
        private IEnumerator SetSelectedCoroutine()
        {
            // The EventSystem is cached when the coroutine starts and is looked up again only
            // while the cached value is null.
            EventSystem theEventSystem = CurrentEventSystem;
            while (true)
            {
                // Reselection happens only in the UI state with a gamepad; otherwise the loop just
                // waits for the next pass.
                if ((_state == InputState.UI) && _currentInputDevice == InputDevice.GamePad)
                {
                    if (theEventSystem == null)
                        theEventSystem = EventSystem.current;

                    if (theEventSystem != null)
                    {
                        // The current selection is kept when it is active in the hierarchy, has a
                        // Selectable and that Selectable is interactable.
                        if (IsSelectableAndInteractable(theEventSystem.currentSelectedGameObject))
                        {
                            previousSelected = theEventSystem.currentSelectedGameObject;
                        }
                        else
                        {
                            previousSelected = null;
                        }

                        // If null, choose firstSelected or last active Selectable from scene.
                        if (previousSelected == null)
                        {
                            // last resort is to use the most bottom Selectable in scene...
                            if (IsSelectableAndInteractable(theEventSystem.firstSelectedGameObject))
                            {
                                previousSelected = theEventSystem.firstSelectedGameObject;

                            }
                            else
                            {
                                // The fallback takes the first active and enabled Selectable found
                                // in the scene, in an order this code does not set, and does not
                                // check interactable; if none exists, previousSelected is null and
                                // the selection is cleared.
                                Selectable firstSelectable = FindObjectsOfType<Selectable>().FirstOrDefault(s => s.isActiveAndEnabled);
                                previousSelected = firstSelectable != null ? firstSelectable.gameObject : null;
                            }
                        }


                        // Selects again even when nothing changed, which also re-invokes OnSelect
                        // every half second.
                        SetSelected(previousSelected);
                    }
                }
                // Waits in real time, so the cycle keeps running while the game is paused through
                // the time scale.
                yield return new WaitForSecondsRealtime(SetSelectedDelay);
            }
        }

        bool IsSelectableAndInteractable(GameObject theObject)
        {
            // All four checks must pass: the object is not null, is active in the hierarchy, has a
            // Selectable, and that Selectable is interactable.
            return theObject != null && theObject.activeInHierarchy && theObject.TryGetComponent<Selectable>(out Selectable sel) && sel.interactable;
        }

        private void DumpCurrentSelected()
        {
            EventSystem theEventSystem = EventSystem.current;
            Debug.LogFormat("EventSystem: {0} | {1}", theEventSystem.currentSelectedGameObject != null ? theEventSystem.currentSelectedGameObject.name : "<null>", theEventSystem.firstSelectedGameObject != null ? theEventSystem.firstSelectedGameObject.name : "<null>");
        }

        #region Configuration 

        /// <summary>
        /// Configures the Unity Event System for use with this 
        /// input controller.
        /// </summary>
        ///
        private void ConfigureEventSystem()
        {

                EventSystem eSys = CurrentEventSystem;
                // Uses the EventSystem that is already current; one is created from the prefab
                // only when none exists, parented here so it survives scene loads together with
                // this object.
                if (eventSystemPrefab == null)
                {
                    Debug.LogError("InputController: no EventSystem prefab assigned...");
                }
                else if (eSys == null)
                {
                    eSys = Instantiate(eventSystemPrefab, this.transform);
                }
                
                // For Rewired-specific versions
                if (eSys.GetComponent<RewiredStandaloneInputModule>() == null)
                {
                    // An EventSystem without a RewiredStandaloneInputModule gets one added, linked
                    // to the scene's Rewired InputManager, forced active and given these Rewired
                    // action names for menu navigation.
                    Debug.LogWarning("InputController: adding RewiredStandaloneInputModule...");

                    // Set Buttons
                    RewiredStandaloneInputModule rsim = eSys.gameObject.AddComponent<RewiredStandaloneInputModule>();
                    rsim.RewiredInputManager = FindObjectOfType<InputManager>();
                    rsim.forceModuleActive = true;
                    rsim.horizontalAxis = "MenuNavStickX";
                    rsim.verticalAxis = "MenuNavStickY";
                    rsim.submitButton = "MenuConfirm";
                    rsim.cancelButton = "MenuCancel";
                }

        }

        private void ConfigureGamePad()
        {
            // Hides the operating-system cursor and removes the custom cursor, because the gamepad
            // drives menus through selection.
            Cursor.visible = false;

            if (cursor != null)
            {
                Destroy(cursor.gameObject);
                cursor = null;
            }

            // Starts the enforce coroutine so a menu item stays selected.
            IsEnforceSelectedActive = true;

            // Mouse, touch and background-click deselection are turned off on the UI module, so
            // stray pointer input cannot change the selection.
            RewiredStandaloneInputModule rsim = CurrentEventSystem.currentInputModule as RewiredStandaloneInputModule;
            if (rsim != null)
            {
                rsim.allowMouseInput = false;
                rsim.allowMouseInputIfTouchSupported = false;
                rsim.allowTouchInput = false;
                rsim.deselectIfBackgroundClicked = false;
            }


            // On the launch screen all devices stay enabled; elsewhere pads and the keyboard stay
            // on and the mouse goes off, because EnableInputDevices ties the keyboard to the
            // enable flag alone.
            if (LaunchUI.HasInstance && LaunchUI.Instance.IsLaunchScreenVisible)
            {
                EnableInputDevices(true);
            }
            else
            {
                EnableInputDevices(true, InputDevice.GamePad);
            }

            // Listeners are told last, once the module and devices are already configured.
            TriggerInputDeviceChange();
        }

        private void ConfigureMouse()
        {
            GameCursor.Show();
            
            if (cursorPrefab != null)
            {                
                // A new cursor instance is created on each call and kept in cursor, which
                // ConfigureGamePad destroys.
                cursor = Instantiate(cursorPrefab, this.transform);
            }
            GameCursor.SetType("arrow");

            // Stops the enforce coroutine so the selection follows the mouse.
            IsEnforceSelectedActive = false;

            // reset previous mouse action
            this.mouseAction = InputAction.None;
            // The MouseDelta scale is computed only here from the current screen width, so a later
            // resolution change is not reflected until the next switch to mouse.
            mouseDeltaFactor = (Screen.width / UIControllerBase.ReferenceResolution.x);

            RewiredStandaloneInputModule rsim;
            // Mouse, touch and background-click deselection are enabled again on the UI module,
            // undoing what ConfigureGamePad set.
            if (CurrentEventSystem.TryGetComponent<RewiredStandaloneInputModule>(out rsim))
            {
                rsim.allowMouseInput = true;
                rsim.allowMouseInputIfTouchSupported = true;
                rsim.allowTouchInput = true;
                rsim.deselectIfBackgroundClicked = true;
            }

            // Outside the launch screen the device limit disables pads while mouse and keyboard
            // stay on.
            if (LaunchUI.HasInstance && LaunchUI.Instance.IsLaunchScreenVisible)
            {
                EnableInputDevices(true);
            }
            else
            {
                EnableInputDevices(true, InputDevice.MouseKeyboard);
            }

            TriggerInputDeviceChange();
        }



        #endregion
        #endregion
    }
}
