/*
 * Runs one level of gameplay from a single persistent MonoBehaviour. InitializeLevel collects the
 * level's portals, items, containers, actors and brains into case-insensitive name dictionaries
 * and builds the per-level helpers: state machine, noise manager, trick manager and score.
 * StartLogic then schedules CustomUpdate with InvokeRepeating, so UpdateLogic runs once per logic
 * tick. Update drains queued input every frame and turns it into direct movement or control-state
 * events, while UpdateLogic polls triggers, sends movement and hot-zone events, ticks every brain,
 * cools the rage meter and checks the win condition. Mouse play goes through the nested
 * MouseHoverInfo, which HandleMouseClick, RefreshMouseCursor and BuildHoverText read. The expected
 * order is InitializeLevel, then StartLogic or StartGame, then StopLogic or
 * StopAndUnloadCurrentLevel; Time.timeScale, fixedDeltaTime, frame rate and vSync are changed
 * globally and restored on quit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using SYDATO.Core;
using SYDATO.Game;
using SYDATO.Game.UI;
using SYDATO.Game.MiniGames;
using SYDATO.Game.Localization;
using SYDATO.Game.GenericNames;

using Rewired;
using SmartLocalization;




namespace SYDATO.Game.Logic
{
    //===============================================================================
    //=== LogicController.cs
    //==== Main class driving the game logic, collects level elements into dictionaries for fast access
    //==== provides interface methods to manipulate game objects by name
    //=================================
    // ------------------------------
    [ExecutionOrder( -100 )]
	public sealed class LogicController : MonoBehaviour 
	{
        //+++++++++++++++++++++++++++++++++++++++
        public event Action OnLogicStarted;
        /// <summary>
        /// Raised as the last step of StopLogic, after every brain script and job has been stopped
        /// and the repeating CustomUpdate has been cancelled.
        /// </summary>
        public event Action OnLogicStopped;
        /// <summary>
        /// Raised as the very last step of InitializeLevel, with the new level. The level's
        /// TriggerHandler is unsubscribed and then resubscribed on every initialization, so it gets
        /// exactly one call even when the same level is initialized again.
        /// </summary>
        public event Action<LevelRoot> OnLevelWasInitialized;
        /// <summary>
        /// Private hot-entity notification. It is raised by SetHotEntity and RefreshHotEntity only
        /// when the hot entity actually changes. OnEnable wires it to HandleHotEntityChanged, which
        /// turns entity tutorials into tutorial screens.
        /// </summary>
        private event Action<GameEntity> OnHotEntityChanged;
        /// <summary>
        /// Raised by SetLogicTickRate with the clamped rate whenever the requested rate differs
        /// from the stored one. For example, a request for 200 while at 50 raises it with 120.
        /// </summary>
        public event Action<int> OnLogicTickRateChanged;
        /// <summary>
        /// Raised by TriggerControlStateEvent after the state machine has been notified. It is
        /// raised even when no state machine exists yet, so listeners also see events that arrive
        /// before InitializeLevel.
        /// </summary>
        public event Action<ControlState.StateEventType, float> OnControlStateEvent;

        /// <summary>
        /// Set to true by StartLogic. Nothing in this class sets it back to false, so it stays true
        /// after the first start.
        /// </summary>
        public bool HasRunOnce;

        /// <summary>
        /// Bounds for SetLogicTickRate: any requested rate is clamped into 1..120 ticks per second
        /// before the tick length and conversion factors are derived.
        /// </summary>
        public const int TickRateMin = 1;
        public const int TickRateMax = 120;
        /// <summary>
        /// Bounds for the vSync count that Awake writes to QualitySettings; they match the Range
        /// attribute on vsyncValue.
        /// </summary>
        public const int VSyncMin = 0;
        public const int VSyncMax = 4;
        /// <summary>
        /// Divisor for _legacyTickRateConversionFactor. At the default 50 ticks per second the
        /// factor is 50 / 12 ≈ 4.17, so 12 legacy ticks convert to 50 logic ticks.
        /// </summary>
        public const int LegacyTickRate = 12;
        public const float LegacyTicksToSecondsFactor = 0.083333336f;
        public const float LegacyUnitsToWorldUnitsFactor = 0.02f;
        public const float SamePositionTolerance = 0.001f;
        public const float ClosePositionTolerance = 0.8f;
        /// <summary>
        /// Divisor for _tickToAnimFrameFactor. At 50 ticks per second the stored factor is 50 / 24
        /// ≈ 2.083.
        /// </summary>
        public const int SpriteAnimFrameRate = 24;


        /// <summary>
        /// Only the first instance to claim the singleton in Awake is kept across scene loads, and
        /// only while this flag is true.
        /// </summary>
        [Space]
        [SerializeField] private bool dontDestroyOnLoad = true;
        [SerializeField] private bool startedBySceneController = true;
        /// <summary>
        /// When true, Start initializes and starts the level it finds on its own. Otherwise an
        /// outside caller must call InitializeLevel and StartLogic (or StartGame).
        /// </summary>
        [SerializeField] private bool _autoStartLogicLoop = false;
        // ------------------------------
        [Header( "Frame Refresh: !!! Change with Caution !!!" )]
        [SerializeField, ReadOnly]
        private bool lockFrameRate = true;
        /// <summary>
        /// lockFrameRate and targetFrameRate are applied once in Awake. The previous
        /// Application.targetFrameRate is captured first and restored in OnApplicationQuit.
        /// </summary>
        [SerializeField, ReadOnly]
        private int targetFrameRate = 60;
        // ------------------------------
        [Header( "LogicLoop: !!! Locked to Custom Update Mode !!!" )]
        [Space]
        [SerializeField, ReadOnly]
        private UpdateMode updateMode = UpdateMode.FixedUpdate;
        /// <summary>
        /// Ticks per second; the default of 50 gives a tick length of 0.02 s. SetLogicTickRate
        /// clamps it and derives every factor from it. The updateMode above only has an effect
        /// before StartLogic, which forces Custom mode; after that, ticks always come from
        /// InvokeRepeating of CustomUpdate.
        /// </summary>
        [HideInInspector]
        [SerializeField]
        private int _logicTickRate = 50;
        /// <summary>
        /// Passed to every ControlStateMachine built in InitializeLevel. When it is missing, Awake
        /// logs an error and returns early.
        /// </summary>
        [Header("State Machine")]
        [SerializeField]
        private ControlStateSet controlStateSet;
        /// <summary>
        /// StartLogic copies the inverse of this into the state machine's IsProcessingEnabled, so
        /// setting it stops the machine from processing notifications.
        /// </summary>
        [SerializeField]
        private bool blockStateProcessing = false;
        /// <summary>
        /// Clamped into VSyncMin..VSyncMax and written to QualitySettings.vSyncCount in Awake. The
        /// launch value is restored on quit.
        /// </summary>
        [SerializeField, ReadOnly, Range(VSyncMin, VSyncMax)]
        private int vsyncValue;
        /// <summary>
        /// When set, CustomUpdate moves a tick to the end of the frame whenever the last frame took
        /// longer than one logic tick.
        /// </summary>
        [SerializeField, ReadOnly]
        private bool waitForEndOfFrame = false;
        [HideInInspector]
        [SerializeField]
        public bool AutoPickInventory = false;
        [HideInInspector]
        [SerializeField]
        private bool flipToggleObjects = false;
        /// <summary>
        /// When set together with a debugLevel, Start uses debugLevel as the current level instead
        /// of searching the scene.
        /// </summary>
        [HideInInspector]
        [SerializeField]
        private bool launchDebugLevel = false;
        /// <summary>
        /// Logs each handled input action in Update, except the continuous ones (move, pan, UI
        /// navigation, mouse move) that would flood the log.
        /// </summary>
        [HideInInspector]
        [SerializeField]
        private bool logInputActions = false;
        /// <summary>
        /// This and the next two flags are copied into the state machine's logging switches by
        /// StartLogic. logStateSwitches is also read by HandleControlStateChanged.
        /// </summary>
        [HideInInspector]
        [SerializeField]
        private bool logStateSwitches = false;
        [HideInInspector]
        [SerializeField]
        private bool logStateActions = false;
        [HideInInspector]
        [SerializeField]
        private bool logStateNotifications = false;
        /// <summary>
        /// Gates the placeholder warnings that several accessors log when they are read.
        /// </summary>
        [HideInInspector]
        [SerializeField]
        private bool logTODO = false;
        [HideInInspector]
        [SerializeField]
        private LevelRoot debugLevel = null;
        // ------------------------------
        private LevelRoot _currentLevel;
        /// <summary>
        /// Overwritten every tick in UpdateLogic with the player's current velocity. UpdateLogic
        /// writes the field directly, so moveDirX/moveDirY only change through the LogicMoveVector
        /// setter or SetMoveDirX/SetMoveDirY.
        /// </summary>
        private Vector2 _logicMoveVector = Vector2.zero;
        /// <summary>
        /// Seconds per logic tick, always 1 / _logicTickRate. It serves as the repeat interval for
        /// CustomUpdate and as the threshold for the Update-mode timer.
        /// </summary>
        private float _logicTickLength;

        /// <summary>
        /// -1 marks these two factors as not yet computed. The factor properties call
        /// SetLogicTickRate to fill them lazily whenever they are &lt;= 0.
        /// </summary>
        private float _legacyTickRateConversionFactor = -1;
        private float _tickToAnimFrameFactor          = -1;

        /// <summary>
        /// Gates nearly every lookup: the name getters and GetAll* methods return null while it is
        /// false. InitializeLevel sets it and StopAndUnloadCurrentLevel clears it.
        /// </summary>
        private bool _isCurrentLevelInitialized;
        /// <summary>
        /// Name caches keyed by WorldObjectName with case-insensitive comparison. Each is created
        /// lazily by its GetAll* method and rebuilt when forceRefresh is passed.
        /// </summary>
        private Dictionary<string , Portal> _allPortalsDict;
        private Dictionary<string , Item> _allItemsDict;
        private Dictionary<string , Item> _allContainersDict;
        private Dictionary<string , Actor> _allActorsDict;
        /// <summary>
        /// A single list that GetAllActorBrains clears and refills in place. Any reference handed
        /// out earlier sees later refreshes, and UpdateLogic ticks every brain in it.
        /// </summary>
        private List<ActorBrain> allActorBrains;
        private NoiseManager _theNoiseManager;
        private TrickManager _theTrickManager;
        private GameScore _theGameScore;
        private TriggerHandler _theTriggerHandler;
        private CombinationHandler _theCombinationHandler;
        private ControlStateMachine _stateMachine;
        private GameEntity _hotEntity;
        /// <summary>
        /// Integer amount taken off the rage level each tick, set in InitializeLevel by integer
        /// division. For example, 100 per second at 50 ticks per second gives 2 per tick, while 30
        /// per second gives 0, so rage then never drops.
        /// </summary>
        private int unrageDeltaPerTick;
        /// <summary>
        /// Sign of movement on each axis (-1, 0 or 1), read only by CalculateMoveDir.
        /// </summary>
        private int moveDirX;
        private int moveDirY;
        /// <summary>
        /// A non-null value means a mini-game is running. UpdateLogic feeds it stick and wheel
        /// input every tick, and several input, hover and cursor paths are suppressed while it is
        /// set.
        /// </summary>
        private MiniGameBase _currentMiniGame;
        // ------------------------------
        private InputController theInputCtrl;
        private GameUI _theGameUI;
        /// <summary>
        /// The level's "endgame_exit". InitializeLevel locks it, and CheckGameWon unlocks it once
        /// the minimum coin count is reached (and locks it again if the count drops below).
        /// </summary>
        private LevelExit _theEndGameExit;
        /// <summary>
        /// Player brain and movement controller, both taken from the actor named "woody" in
        /// InitializeLevel. Until they are set, the input loop in Update handles nothing.
        /// </summary>
        private ActorBrain thePlayerBrain;
        private WoodyMovement thePlayerMoveCtrl;
        private GameCamHandler _theGameCam;
        // ------------------------------
        private MouseHoverInfo _theHoverInfo;
        private bool _isPaused = false;
        /// <summary>
        /// Found in Start. TriggerTutorial uses it only when no user data enables tutorials, to
        /// force tutorials on for testing.
        /// </summary>
        private TutorialDebugger tutorialDebugger;
        /// <summary>
        /// Enabled by StartLogic and cleared after a win or by StopAndUnloadCurrentLevel, so the
        /// win sequence runs at most once per start.
        /// </summary>
        private bool _isGameWonCheckEnabled;
        private bool _isMotherPausedByTrickCam;
        private bool _isTrickCamReady = false;
        /// <summary>
        /// Captured in Awake before anything is changed. It is restored on quit and whenever
        /// SetLogicTickRate runs in a mode other than FixedUpdate.
        /// </summary>
        private float launchTimeFixedDeltaTime = -1f;



        /// <summary>
        /// Ticks since the last StartLogic. It is copied into the score's GameTimeTicks each tick
        /// and again in EndGame.
        /// </summary>
        private int _logicTicks;
        /// <summary>
        /// Used only in UpdateMode.Update. It resets to 0 instead of subtracting the tick length,
        /// so leftover time is dropped: with a 0.02 s tick and a 0.03 s frame, one tick runs and
        /// 0.01 s is discarded.
        /// </summary>
        private float tickTimer;
        private float lastTickTime;
        /// <summary>
        /// Launch frame rate and vSync count, captured in Awake and restored in OnApplicationQuit.
        /// </summary>
        private int launchTimeUpdateRate;
        private int launchTimeVsyncCount;
        // ------------------------------
        public static readonly Vector2 MinimalActorDistances = new Vector2(0.1f, 0.05f);
        // ------------------------------
        private const float PauseTimeScale = 0.0f;
        /// <summary>
        /// Must match the name of the CustomUpdate method, because InvokeRepeating, IsInvoking and
        /// CancelInvoke find it by this string.
        /// </summary>
        private const string CustomUpdateMethodName = "CustomUpdate";
        /// <summary>
        /// The hunter timer is started with the string overload of StartCoroutine, because only
        /// that form can be stopped again with StopCoroutine by name.
        /// </summary>
        private const string HunterModeCoroutineName = "HunterModeCoroutine";
        private static bool isApplicationQuitting;
        /// <summary>
        /// Singleton backing field. It is filled in Awake or lazily by Instance.
        /// </summary>
        private static LogicController _instance = null;



        //------------------------------

        public enum UpdateMode
        {
            /// <summary>
            /// Selects what drives UpdateLogic. Update accumulates deltaTime in Update; Custom uses
            /// a repeating invoke of CustomUpdate; FixedUpdate only changes Time.fixedDeltaTime to
            /// the tick length inside SetLogicTickRate.
            /// </summary>
            Update,
            LateUpdate,
            FixedUpdate,
            Custom
        }



        //------------------------------

        public static LogicController Instance
        {
            get
            {
                // Finds the controller lazily in the scene on first access. It can still return
                // null when no LogicController exists.
                if ( _instance == null )
                {
                    _instance = FindObjectOfType <LogicController>();
                }

                return _instance;
            }
        }



        //------------------------------

        public static bool HasInstance { get { return _instance != null; } }



        //------------------------------

        public void Awake()
        {
            // The first Awake claims the singleton and, if configured, survives scene loads. A
            // later instance removes only this component.
            if ( _instance == null )
            {
                _instance = this;
                
                if ( dontDestroyOnLoad )
                { 
                    DontDestroyOnLoad( gameObject ); 
                }
            }
            else if ( this != _instance )
            {
                Debug.LogWarning( "LogicController: multiple instances found, destroying this instance..." );
                Destroy( this );
            }


            // Input stays disabled until Start switches it to the UI state, so no gameplay action
            // can arrive before a level is set up.
            theInputCtrl = InputController.Instance;
            theInputCtrl.SetState( InputState.Disabled );

            _theGameUI = GameUI.Instance;
            // Provisional tick length from the serialized rate. Start calls SetLogicTickRate,
            // which clamps the rate and recomputes the length and factors.
            _logicTickLength = 1.0f / _logicTickRate;

            // The current global timing and frame settings are captured before they are changed,
            // so OnApplicationQuit can put them back.
            launchTimeFixedDeltaTime = Time.fixedDeltaTime;
            launchTimeUpdateRate = Application.targetFrameRate;
            launchTimeVsyncCount = QualitySettings.vSyncCount;

            if( lockFrameRate )
            {
                Application.targetFrameRate = targetFrameRate; // attention: calling this sets this script's "Update" method delay between frames to the target frame rate ( could cause logic errors since Unity does not guarantee this frame rate )
            }

            // Applied even when lockFrameRate is false, so the inspector value always replaces the
            // launch vSync count while the game runs.
            QualitySettings.vSyncCount = Mathf.Clamp( vsyncValue , VSyncMin , VSyncMax );

            // Without a state set no state machine can be built; the early return also skips the
            // localization setup below.
            if( controlStateSet == null )
            {
                Debug.LogError( "LogicController: no ControlStateSet assigned..." );
                return;
            }


            // Reading LanguageManager.Instance is done only for its side effect of bringing up the
            // localization manager, which ResolveCategorizedText relies on later.
            if( !LanguageManager.HasInstance )
            {
                LanguageManager languageManager = LanguageManager.Instance;
            }
        }



        //------------------------------

        void Start()
        {
            // Logic starts paused: Update skips ticking and mouse latching, and CustomUpdate skips
            // ticks, until StartLogic clears the flag.
            _isPaused = true;

            // A debug level takes precedence; otherwise any previously assigned level is kept, and
            // the scene is searched only as a last resort.
            if ( launchDebugLevel && ( debugLevel != null ) )
            {
                _currentLevel = debugLevel;
            }
            
            if (_currentLevel == null)
            {
                // Falls back to the first LevelRoot in the scene. If there is none, the level
                // stays null and nothing is auto-started.
                _currentLevel = UnityEngine.Object.FindObjectOfType <LevelRoot>();
            }



            // The main camera must carry a GameCamHandler. _theGameCam is used without null checks
            // in input handling, camera resets and cursor refresh.
            _theGameCam = Camera.main.GetComponent <GameCamHandler>();
            tutorialDebugger = FindObjectOfType <TutorialDebugger>();

            // Passing the stored rate does not count as a change, so this call only clamps the
            // rate and fills the conversion factors; it raises no event and restarts no invoke.
            SetLogicTickRate( _logicTickRate );
            theInputCtrl.SetState( InputState.UI );

            // --------------------

            if( _currentLevel != null )
            {
                // With auto start, the level is initialized and ticking begins immediately;
                // otherwise this waits for an outside call.
                if ( _autoStartLogicLoop )
                {
                    InitializeLevel( _currentLevel );
                    StartLogic();
                }
            }

            // Built last, because it needs GameUI's inventory panel. It is marked invalid until a
            // hover callback validates it.
            _theHoverInfo = new MouseHoverInfo( _instance );
            _theHoverInfo.IsInvalid = true;
        }



        //------------------------------

        private void Update()
        {
            // Drains every action queued since the last frame. The loop also ends when there is no
            // player movement controller, which is the case before InitializeLevel and in scenes
            // without a player.
            for ( var inputAction = theInputCtrl.GetAction();
                  inputAction != InputAction.None && thePlayerMoveCtrl != null; // player move ctrl can be missing in intro scene
                  inputAction = theInputCtrl.GetAction() )
            {
                // Continuous actions are left out so the log only shows discrete presses.
                if( logInputActions )
                {
                    if( inputAction != InputAction.Move && inputAction != InputAction.PanCamera && inputAction != InputAction.NavigateUI && inputAction != InputAction.MouseMoved )
                    {
                        Debug.LogFormat( "InputAction: {0}" , inputAction );
                    }
                }

                switch ( inputAction )
                {
                    // Mouse hover and cursor refresh only happen in mouse mode, in a running and
                    // unpaused level, outside UI input state and with no mini-game.
                    case InputAction.MouseMoved:

                        if ( IsMouseControlled && _isCurrentLevelInitialized && !_isPaused && !theInputCtrl.IsUIStateActive && !IsMiniGameRunning )
                        {
                            _theHoverInfo.RefreshHoverInfo();
                            RefreshMouseCursor();
                        }

                        break;

                    // Sneak is a held state: it is set on press and cleared on release.
                    // HandleMouseClick overwrites it per click from the mouse button.
                    case InputAction.ActivateSneak:

                        thePlayerMoveCtrl.ShouldSneak = true;
                        break;

                    case InputAction.DeactivateSneak:

                        thePlayerMoveCtrl.ShouldSneak = false;
                        break;

                    // Only gamepad play uses direct movement; in mouse mode the player walks by
                    // commands, so Stand is ignored.
                    case InputAction.Stand:

                        if ( !IsMouseControlled )
                        {
                            thePlayerMoveCtrl.UpdateDirectMoveVector(Vector2.zero);
                        }

                        break;

                    // While the trick cam is active the player is held in place by feeding a zero
                    // vector instead of the stick.
                    case InputAction.Move:

                        if ( !IsMouseControlled )
                        {
                            if (_theGameCam.IsTrickCamActive)
                            {
                                thePlayerMoveCtrl.UpdateDirectMoveVector(Vector2.zero);
                            }
                            else
                            {
                                thePlayerMoveCtrl.UpdateDirectMoveVector(theInputCtrl.MoveAxis);
                            }
                        }

                        break;

                    // The main action becomes the GamePadSouth state event, but only outside the
                    // trick cam.
                    case InputAction.DoAction:

                        if (!_theGameCam.IsTrickCamActive)
                        {
                            _stateMachine.Notify(ControlState.StateEventType.GamePadSouth);
                        }
                        
                        break;

                    // Submit maps to the same GamePadSouth event as DoAction, but only while a
                    // mini-game runs.
                    case InputAction.GameSubmit:

                        if ( IsMiniGameRunning )
                        {
                            _stateMachine.Notify(ControlState.StateEventType.GamePadSouth);
                        }
                        
                        break;

                    // Cancel leaves the trick cam by sending GamePadEast, the same event
                    // ToggleTrickCam sends.
                    case InputAction.GameCancel:

                        if (_theGameCam.IsTrickCamActive)
                        {
                            _stateMachine.Notify(ControlState.StateEventType.GamePadEast);
                        }
                        
                        break;

                    // Pause and OpenMenu both open or close the pause screen through
                    // TogglePauseScreen.
                    case InputAction.Pause:
                        TogglePauseScreen();

                        break;

                    case InputAction.PanCamera:

                        // Camera panning is blocked during the trick cam and mini-games, where the
                        // camera is controlled elsewhere.
                        if ( !_theGameCam.IsTrickCamActive && !IsMiniGameRunning )
                        {
                            _theGameCam.SetPanVector(theInputCtrl.CameraPanAxis);
                        }

                        break;

                    case InputAction.InspectWorld:

                        // The inspect and inventory buttons map one-to-one onto gamepad
                        // face-button and trigger events; the active control state decides what
                        // they do.
                        _stateMachine.Notify(ControlState.StateEventType.GamePadWest);
                        break;

                    case InputAction.InspectInventory:

                        _stateMachine.Notify(ControlState.StateEventType.GamePadNorth);
                        break;

                    case InputAction.InventoryLeft:

                        _stateMachine.Notify(ControlState.StateEventType.TriggerLeft);
                        break;

                    case InputAction.InventoryRight:

                        _stateMachine.Notify(ControlState.StateEventType.TriggerRight);
                        break;

                    case InputAction.ToggleTrickCam:

                        _stateMachine.Notify(ControlState.StateEventType.GamePadEast);
                        break;

                    case InputAction.ToggleZoomCam:

                        // The state machine is notified first, then the zoom is toggled directly,
                        // whatever the state does with the event.
                        _stateMachine.Notify(ControlState.StateEventType.ThumbRightButton);
                        
                        ToggleZoomCam();
                        break;

                    case InputAction.OpenMenu:

                        TogglePauseScreen();
                        break;
                }
            }



            // Everything below is skipped while paused, so no mouse presses are latched and no
            // Update-mode ticks run.
            if ( !_isPaused )
            {
                // Hmm, can't do that in InputAction.MouseMoved since this one gets flooded by events when there's no mouse movement at all

                if ( IsMouseControlled )
                {
                    if ( theInputCtrl.WasAnyMouseButtonPressed )
                    {
                        // The press is latched here and consumed by HandleMouseClick, which then
                        // clears the selected inventory item and resets this flag.
                        _theHoverInfo.WasMouseButtonPressed = true;
                    }
                }

                // --------------------

                if ( updateMode == UpdateMode.Update )
                {
                    // Update-mode timer: ticks run only when more than one tick length has built
                    // up, and at most one tick runs per frame.
                    tickTimer += Time.deltaTime;

                    if ( tickTimer > _logicTickLength )
                    {
                        UpdateLogic();
                        tickTimer = 0f;
                    }
                }

                // --------------------
            }
        }



        //------------------------------

        private void CustomUpdate()
        {
            // Called by InvokeRepeating every _logicTickLength seconds once StartLogic has
            // switched to Custom mode.
            if ( ( !_isPaused ) && ( updateMode == UpdateMode.Custom ) )
            {
                // Example: with a 0.02 s tick and a 0.033 s frame, the tick is moved to the end of
                // the frame instead of running immediately.
                if ( waitForEndOfFrame
                  && ( _logicTickLength < Time.deltaTime ) )
                {
                    StartCoroutine(CustomUpdateFrameLocked());
                    return;
                }

                UpdateLogic();
            }
        }



        //------------------------------

        private IEnumerator CustomUpdateFrameLocked()
        {
            // The condition is read again when the coroutine starts; the tick then runs after the
            // frame has rendered.
            if ( _logicTickLength < Time.deltaTime )
            {
                yield return new WaitForEndOfFrame();
            }

            UpdateLogic();
        }



        //------------------------------

        private void OnEnable()
        {
            isApplicationQuitting = false;

            // _theGameUI comes from Awake, so on the very first enable this runs only if GameUI
            // already existed then. The handlers added here are removed again in OnDisable.
            if( _theGameUI != null )
            {
                // make sure we don't suppress events due to multiple subscription
                
                _theGameUI.OnScreenOpened -= HandleScreenOpened;
                _theGameUI.OnScreenClosed -= HandleScreenClosed;
                _theGameUI.OnScreenOpened += HandleScreenOpened;
                _theGameUI.OnScreenClosed += HandleScreenClosed;
            }

            // make sure we don't suppress events due to multiple subscription

            OnHotEntityChanged -= HandleHotEntityChanged;
            OnHotEntityChanged += HandleHotEntityChanged;
        }
        


        //------------------------------

        private void OnDisable()
        {
            // Restores timeScale, so disabling the controller while paused does not leave the game
            // frozen.
            UnPauseTime();

            OnHotEntityChanged -= HandleHotEntityChanged;

            if ( _theGameUI != null )
            {
                _theGameUI.OnScreenOpened -= HandleScreenOpened;
                _theGameUI.OnScreenClosed -= HandleScreenClosed;
            }
        }



        //------------------------------

        private void OnDestroy()
        {
            isApplicationQuitting = true;
        }

		
		
		//------------------------------

        private void OnApplicationFocus(bool focus)
        {
            // On regaining focus the cursor lock is reapplied, using the mini-game mode when one
            // is running. Nothing happens before Unity's splash screen has finished.
            if( focus )
            {
                if( SplashScreen.isFinished )
                {
                    if ( _currentMiniGame != null )
                    {
                        Cursor.lockState = GameCursor.MiniGameCursorLockMode;
                    }
                    else
                    {
                        Cursor.lockState = GameCursor.DefaultCursorLockMode;
                    }
                }
            }
        }

		
		
		//------------------------------

        private void OnApplicationQuit()
        {
            // Puts back the global timing, frame-rate and vSync settings that Awake captured.
            isApplicationQuitting = true;
            Time.fixedDeltaTime = launchTimeFixedDeltaTime;
            Application.targetFrameRate = launchTimeUpdateRate;
            QualitySettings.vSyncCount = launchTimeVsyncCount;
        }



        //------------------------------

        public void InitializeLevel ( LevelRoot newLevel )
        {
            // A null level is ignored and the current level stays as it was.
            if ( newLevel == null )
            {
                return;
            }

            // The new level is activated first, then every other active LevelRoot is deactivated,
            // so later GetComponentsInChildren searches only find this level's components.
            newLevel.gameObject.SetActive(true);
            Debug.LogFormat("LogicController: initializing level '{0}'", newLevel.LevelName);
            _currentLevel = newLevel;

            foreach ( var level in FindObjectsOfType <LevelRoot>() )
            {
                level.gameObject.SetActive ( level == _currentLevel );
            }


            // Searched in the level's children; if there is none, one is added to the level root.
            _theTriggerHandler = _currentLevel.GetComponentInChildren <TriggerHandler>();
            if ( _theTriggerHandler == null )
            {
                _theTriggerHandler = _currentLevel.gameObject.AddComponent <TriggerHandler>();
            }



            //make sure we don't suppress events due to multiple subscription
            OnLevelWasInitialized -= _theTriggerHandler.HandleLevelWasInitialized;
            OnLevelWasInitialized += _theTriggerHandler.HandleLevelWasInitialized;




            // A missing CombinationHandler is added to the controller's own GameObject rather than
            // to the level, and an error is logged.
            _theCombinationHandler = _currentLevel.GetComponentInChildren <CombinationHandler>();
            if ( _theCombinationHandler == null )
            {
                _theCombinationHandler = this.gameObject.AddComponent<CombinationHandler>();
                Debug.LogErrorFormat( "InitializeLevel [{0}]: missing CombinationHandler on LevelRoot" , _currentLevel.name );
            }



            // The flag must be set before the dictionaries are rebuilt, because every GetAll*
            // method returns null while it is false.
            _isCurrentLevelInitialized = true;
            // The setter refreshes the HUD of whatever state machine exists at this moment, which
            // can still be the previous level's.
            IsTrickCamReady = false;

            // Forced refresh: dictionaries left over from the previous level are cleared and
            // refilled from this level.
            RebuildAllEntityDictionaries();
            allActorBrains = GetAllActorBrains(false);

            // The level must contain an actor named "woody" (case-insensitive); the lines below
            // dereference it without a null check.
            var player = GetPlayer();
            thePlayerBrain = player.Brain;
            thePlayerMoveCtrl = player.GetComponent<WoodyMovement>();



            // Only logged: a player outside its room bounds still initializes.
            if ( !player.CurrentRoom.IsInsideRoomBounds(player.Position, true) )
            {
                Debug.LogErrorFormat( "InitializeLevel: player position outside roombounds, this will cause logic errors... [ {0} ]", _currentLevel.name );
            }

            // The inventory is created here so that StartLogic can subscribe to its
            // OnContentChanged event.
            if ( player.Inventory == null )
            {
                player.AddInventory();
            }
            
            // Throws to abort, because the state machine, the noise manager and every tick rely on
            // the player brain.
            if ( thePlayerBrain == null )
            {
                throw new ArgumentNullException( String.Format("InitializeLevel: no player brain assigned, LevelLogic will not run...  [ {0} ]", _currentLevel.name) );
            }

            if ( thePlayerBrain.CollisionHandler == null )
            {
                thePlayerBrain.AddCollisionHandler();
                Debug.LogWarningFormat("InitializeLevel: missing ActorCollisionHandler component on PlayerActor, consider adding one in the Editor...  [ {0} ]", _currentLevel.name);
            }




            // prepare entity actions for runtime hookup

            var actionHandlers = _currentLevel.GetComponentsInChildren <EntityActionHandler>(true);
            // Includes inactive handlers, so runtime references are also set for entities that
            // only appear later.
            foreach ( var actionHandler in actionHandlers )
            {
                actionHandler.SetRuntimeReferencesForActions();
            }
            
            thePlayerBrain.Entity.SetWorldSpaceProgressBar(_theGameUI.WoodyWorldProgressBar);

            // --------------------
            _stateMachine = new ControlStateMachine( thePlayerBrain , controlStateSet , InputController.CurrentInputDevice);
            _stateMachine.SetPlayerBrain( thePlayerBrain );

            _stateMachine.OnActiveStateChanged += HandleControlStateChanged;


            // Neighbor and mother are optional; their HUD progress bars are linked only when the
            // actor exists.
            var neighbor = GetActorByName( "neighbor" );

            if( neighbor != null )
            {
                neighbor.SetWorldSpaceProgressBar( _theGameUI.NeighborWorldProgressBar );
            }

            var mother = GetActorByName( "mother" );

            if ( mother != null )
            {
                mother.SetWorldSpaceProgressBar(_theGameUI.MotherWorldProgressBar);
            }

            // --------------------

            var allPortals = GetAllPortals();

            // Every portal aligns its in and out anchors for all actors before play begins.
            foreach ( var portal in allPortals )
            {
                portal.AlignAnchorsForAllActors();
            }
            Debug.Log( "LogicController: aligned all Actor in/out anchors on portals..." );

            // --------------------

            _theEndGameExit = GetLevelExitByName( "endgame_exit" );

            // The end-game exit starts locked; CheckGameWon unlocks it once enough coins are
            // collected.
            if ( _theEndGameExit != null )
            {
                _theEndGameExit.Lock(true);
            }



            // The second argument is the legacy factor times ten, rounded. At 50 ticks per second
            // that is 50 / 12 × 10 ≈ 41.67, which becomes 42.
            _theNoiseManager = new NoiseManager( 500 , Mathf.RoundToInt( LegacyTickRateConversionFactor * 10 ) );

            _theNoiseManager.SetPlayer( player );
            // Enemies are the actors with the Bad flag; they are registered once here.
            _theNoiseManager.SetEnemies( GetAllEnemies() );


            // The achievable coin count comes from the trick manager's maximum and must be stored
            // before the score copies it below.
            _theTrickManager = new TrickManager( _currentLevel.LevelData.LevelTricks );
            _currentLevel.LevelData.SetAchievableCoins( _theTrickManager.CoinCountMax );

            // Integer division of UnrageDeltaPerSecond by the tick rate: 150 per second at 50
            // ticks per second gives 3 per tick.
            unrageDeltaPerTick = _currentLevel.LevelData.UnrageDeltaPerSecond / _logicTickRate;


            // The score object is reused across levels: it is created once and reset on every
            // initialization.
            if ( _theGameScore == null )
            {
                _theGameScore = new GameScore();
            }


            _theGameScore.Reset();
            // Notifications stay paused while the coin and trick limits are set, then resume.
            _theGameScore.PauseNotifications();

            _theGameScore.MaxCoins = _currentLevel.LevelData.AchievableCoins;
            _theGameScore.MinCoins = _currentLevel.LevelData.RequiredCoins;
            _theGameScore.MaxTricks = _theTrickManager.TrickCount;

            _theGameScore.UnPauseNotifications(true);

            // Direct (stick) movement is allowed only outside mouse control.
            thePlayerBrain.AllowDirectMove = !IsMouseControlled;



            // Raised last, so listeners see a fully built level with its state machine, managers
            // and score.
            OnLevelWasInitialized?.Invoke( _currentLevel );
        }



        //------------------------------

        void HandleFirstCollectedInvItem( InventoryHandler playerInv )
        {
            // Subscribed in StartLogic. On the first change that leaves the player inventory
            // non-empty, it unsubscribes itself and shows the Collect tutorial, so this happens
            // once per start.
            var player = GetPlayer();


            // Other inventories may share the handler; only the player's counts.
            if ( playerInv != player.Inventory )
            {
                 return;
            }
            
            if ( playerInv.GetTotalCount() > 0 )
            {
                playerInv.OnContentChanged -= this.HandleFirstCollectedInvItem;

                TriggerTutorial( TutorialID.Collect );
            }
        }



        //------------------------------

        private void RebuildAllEntityDictionaries()
        {
            // Only the side effects matter: each forced call rebuilds its dictionary and the
            // returned lists are dropped. Items must be refreshed before containers, because
            // GetAllContainers filters the cached item list.
            var allPortals = GetAllPortals(true);
            var allItems = GetAllItems(true);
            var allContainers = GetAllContainers(true);
            var allActors = GetAllActors(true);
            var allBrains = GetAllActorBrains(true);
        }



        //------------------------------

        public void StopAndUnloadCurrentLevel()
        {
            // The win check is switched off even when there is no level to unload.
            _isGameWonCheckEnabled = false;

            if ( _currentLevel == null )
            {
                return;
            }


            // Teardown order matters. DestroyMiniGame switches to normal music and notifies
            // StopMiniGame; hunter mode is stopped before StopMusic, so its music block cannot
            // swallow the switch to silence; StopLogic then halts brains and ticks before the
            // state machine shuts down.
            DestroyMiniGame();
            StopHunterMode();
            ResetGameCam();
            StopAllSoundFX();
            StopMusic();
            StopLogic();

            if ( _stateMachine != null )
            {
                _stateMachine.ShutDown();
            }

            // A null focus makes the camera restore its backed-up focus targets.
            SetGameCamFocus( null );

            // From here on every lookup returns null. The name dictionaries keep their entries
            // until the next InitializeLevel forces a rebuild.
            _isCurrentLevelInitialized = false;
            _currentLevel = null;
        }



        //------------------------------

        public void SetLogicTickRate ( int newRate )
        {
            // Compared before clamping; a request that clamps back to the current value still
            // counts as a change.
            var isSameTickRate = (newRate == _logicTickRate);
            // Examples: 0 becomes 1 and 500 becomes 120; the tick length is then 1 / rate seconds.
            _logicTickRate = Mathf.Clamp(newRate, TickRateMin, TickRateMax);
            _logicTickLength = 1f / _logicTickRate;

            // fixedDeltaTime is changed only in play mode: it follows the tick in FixedUpdate mode
            // and otherwise goes back to the launch value.
            if ( Application.isPlaying )
            {
                if ( updateMode == UpdateMode.FixedUpdate )
                {
                    Time.fixedDeltaTime = 1f / _logicTickRate;
                }
                else
                {
                    Time.fixedDeltaTime = launchTimeFixedDeltaTime;
                }
            }
            
            // The factors are recomputed on every call, even for an unchanged rate, which is what
            // the lazy factor properties rely on.
            _legacyTickRateConversionFactor = (float)_logicTickRate / LegacyTickRate;
            _tickToAnimFrameFactor          = (float)_logicTickRate / SpriteAnimFrameRate;

            // An unchanged rate neither restarts the invoke nor raises the event.
            if( isSameTickRate )
            {
                return;
            }


            // The repeating CustomUpdate is restarted with the new interval only if one was
            // already running and the mode is still Custom.
            if ( IsInvoking(CustomUpdateMethodName) )
            {
                CancelInvoke( CustomUpdateMethodName );


                if ( updateMode == UpdateMode.Custom )
                {
                    InvokeRepeating( CustomUpdateMethodName , 0 , _logicTickLength );
                }
            }

            Debug.LogFormat("LogicController: tickrate changed to {0} Ticks/Sec ({1})", _logicTickRate, updateMode);

            OnLogicTickRateChanged?.Invoke( _logicTickRate );
        }



        //------------------------------

        public void StartLogic()
        {
            // Resets per-run state: no hot entity, unpaused, normal time scale, win check on, tick
            // count back to zero.
            HasRunOnce = true;
            _hotEntity = null;
            _isPaused = false;
            UnPauseTime();
            _isGameWonCheckEnabled = true;
            _logicTicks = 0;

            // Requires the state machine built by InitializeLevel; calling this before a level is
            // initialized fails here.
            _stateMachine.LogStateSwitches = logStateSwitches;
            _stateMachine.LogActions = logStateActions;
            _stateMachine.LogNotifications = logStateNotifications;
            _stateMachine.IsProcessingEnabled = !blockStateProcessing;

            var tutorialDebugger = GameObject.FindObjectOfType <TutorialDebugger>();



            // Rich presence is set to the level's localized key, and achievements are saved, only
            // when a platform layer is present.
            if (PlatformController.HasInstance)
            {
                var platform = PlatformController.Platform;

                if (platform != null)
                {
                    platform.CurrentPresence = CurrentLevel.LocalizedKey;
                }


                var achievementSys = PlatformController.Instance.AchievementSystem;
                if (achievementSys != null)
                {
                    achievementSys.Save();
                }
            }


            // Forces Custom mode whatever the inspector says, so from now on ticks always come
            // from the repeating invoke.
            updateMode = UpdateMode.Custom;
            var allActorBrains = GetAllActorBrains( false );

            // start all script handling
            // this SHALL be the ONLY POINT OF CONTACT FOR SCRIPT INITIALIZATION !!

            // * Start Script OnLevel Ticks

            foreach ( var brain in allActorBrains )
            {
                // Only brains that actually carry a script are started.
                if ( brain.HasBrainScript )
                {
                    brain.StartBrainScript();
                }
            }




            if ( updateMode == UpdateMode.Custom )
            {
                // The invoke is cancelled before it is started again, so calling StartLogic twice
                // cannot leave two repeating invokes; the first tick fires right away (delay 0).
                CancelInvoke( CustomUpdateMethodName );
                InvokeRepeating( CustomUpdateMethodName , 0 , _logicTickLength );
            }

            if ( IsMouseControlled )
            {
                // In mouse mode the status text is unlocked, and drags that end outside a click
                // region are routed to HandleSimulatedMouseDrop; removing the handler before
                // adding it prevents double handling.
                _theGameUI.SetStatusTextLock( false );



                theInputCtrl.OnEndDrag -= HandleSimulatedMouseDrop;
                theInputCtrl.OnEndDrag += HandleSimulatedMouseDrop;
            }


            // Resubscribed on every start, so the Collect tutorial can trigger after a restart.
            thePlayerBrain.Entity.Inventory.OnContentChanged -= this.HandleFirstCollectedInvItem;
            thePlayerBrain.Entity.Inventory.OnContentChanged += this.HandleFirstCollectedInvItem;


            OnLogicStarted?.Invoke();
        }



        //------------------------------

        public void StopLogic()
        {
            // Detaches drag handling first, then returns input to the UI state.
            theInputCtrl.OnEndDrag -= HandleSimulatedMouseDrop;

            theInputCtrl.SetState( InputState.UI );


            // GetAllActorBrains returns null while no level is initialized, so the brain loop is
            // skipped then.
            if ( GetAllActorBrains(false) != null )
            {
                foreach ( var brain in GetAllActorBrains( false ) )
                {
                    if ( brain.HasBrainScript )
                    {
                        brain.StopBrainScript();
                    }

                    // Jobs are stopped for every brain, scripted or not, so no actor keeps acting
                    // after the stop.
                    brain.StopAllJobs();
                }
            }

            if ( _stateMachine != null )
            {
                _stateMachine.IsProcessingEnabled = false;
            }


            // Stops the repeating CustomUpdate; no further ticks run until StartLogic.
            CancelInvoke( CustomUpdateMethodName );


            OnLogicStopped?.Invoke();
        }



        //------------------------------

        public void UpdateLogic()
        {
            // One logic tick. The order below is triggers, hot zone, player movement events,
            // noise, level brain, actor brains, rage, win check and mini-game.
            _logicTicks++;

            _theGameScore.GameTimeTicks = _logicTicks;
            lastTickTime = Time.time;
            // Written to the field directly, so moveDirX/moveDirY do not change here.
            _logicMoveVector = thePlayerMoveCtrl.CurrentVelocity;

            // Triggers are polled before movement and brains, so this tick's actors react to
            // triggers already fired.
            _theTriggerHandler.PollTriggers(true);


            // With a gamepad the hot entity follows the player position every tick; in mouse mode
            // it is set by clicks through SetHotEntity.
            if ( !InputController.IsMouseControlled )
            {
                RefreshHotEntity();
            }

            // No movement events while the player brain is paused or the player is hidden.
            if ( !thePlayerBrain.IsPaused && !thePlayerBrain.Entity.IsHidden )
            {

                // Stick movement sends at most one horizontal and one vertical event per tick,
                // each carrying the signed velocity component.
                if ( thePlayerMoveCtrl.IsDirectMoveActive )
                {
                    if( _logicMoveVector.x > 0 )
                    {
                        _stateMachine.Notify(ControlState.StateEventType.GoRight , _logicMoveVector.x);
                    }
                    else if( _logicMoveVector.x < 0 )
                    {
                        _stateMachine.Notify(ControlState.StateEventType.GoLeft  ,  _logicMoveVector.x);
                    }

                    if( _logicMoveVector.y > 0 )
                    {
                        _stateMachine.Notify(ControlState.StateEventType.GoUp    ,  _logicMoveVector.y);
                    }
                    else if( _logicMoveVector.y < 0 )
                    {
                        _stateMachine.Notify(ControlState.StateEventType.GoDown  ,  _logicMoveVector.y);
                    }
                }
                else
                {
                // Command-driven movement uses a 0.3 dead zone: a vector of (0.5, -0.2) sends
                // GoRight only.
                var moveVector = thePlayerMoveCtrl.CurrentMoveVector;

                    if ( moveVector.x > 0.3f )
                    {
                        _stateMachine.Notify(ControlState.StateEventType.GoRight);
                    }
                    else if ( moveVector.x < -0.3f )
                    {
                        _stateMachine.Notify(ControlState.StateEventType.GoLeft);
                    }

                    if ( moveVector.y > 0.3f )
                    {
                        _stateMachine.Notify(ControlState.StateEventType.GoUp);
                    }
                    else if ( moveVector.y < -0.3f )
                    {
                        _stateMachine.Notify(ControlState.StateEventType.GoDown);
                    }


                    // Player noise is added only in mouse mode on this path; CalculateActorNoise
                    // decides its level.
                    if ( InputController.IsMouseControlled )
                    {
                        _theNoiseManager.AddNoise( CalculateActorNoise(thePlayerBrain) );
                    }
                }
            }


            // Runs after this tick's player noise has been added.
            _theNoiseManager.Run();


            if( _currentLevel.LevelBrain != null )
            {
                // The level brain ticks before any actor brain.
                _currentLevel.LevelBrain.Tick();
            }

            foreach ( var brain in allActorBrains )
            {
                brain.Tick();
            }


            // gui
            if ( _theGameScore.RageLevel > 0 )
            {
                // Rage drops by unrageDeltaPerTick only while it is above zero, and the HUD meter
                // gets the normalized value.
                _theGameScore.DecreaseRageLevel(unrageDeltaPerTick);
                _theGameUI.SetNeighborRageMeterValue( _theGameScore.RageLevelNormalized );
            }

            // Per-tick check without the minimum-coin shortcut, so a win here needs all tricks to
            // be done.
            CheckGameWon( false );




            // While a mini-game runs the player's icon bubble is hidden and the mini-game is fed
            // input and run once per tick.
            if( _currentMiniGame != null )
            {
                _theGameUI.IsWoodyBubbleVisible = false;

                if ( IsMouseControlled )
                {
                    // First non-zero source wins: the scaled move axis, then the scaled camera pan
                    // axis, then the raw mouse delta.
                    var stickXY = theInputCtrl.MoveAxis * _currentMiniGame.KeyboardStickXYScale;

                    if ( stickXY == Vector2.zero )
                    {
                        stickXY = theInputCtrl.CameraPanAxis * _currentMiniGame.KeyboardStickXYScale;
                    }

                    if ( stickXY == Vector2.zero )
                    {
                        stickXY = theInputCtrl.MouseDelta;
                    }



                    _currentMiniGame.SetStickXY ( stickXY );
                    _currentMiniGame.SetMouseWheelAxis( theInputCtrl.MouseWheelAxis );
                }


                else
                {
                    // With a gamepad the mini-game gets the move axis unscaled and no wheel input.
                    _currentMiniGame.SetStickXY( theInputCtrl.MoveAxis );
                }


                _currentMiniGame.Run();
            }
        }



        //------------------------------

        public bool IsUsingCustomUpdate()
        {
            return updateMode == UpdateMode.Custom;
        }



        //------------------------------

        public bool IsMouseControlled
        {
            // Mouse and gamepad control are both read live from InputController, so they follow
            // device switches during play.
            get { return InputController.IsMouseControlled; }
        }



        //------------------------------
        
        public bool IsDirectControlled
        {
            get { return InputController.IsGamePadControlled; }
        }



        //------------------------------

        public bool AutoStartLogicLoop
        {
            get { return _autoStartLogicLoop; }
        }



        //------------------------------

        public bool IsCurrentLevelInitialized
        {
            get { return _isCurrentLevelInitialized; }
        }
        


        //------------------------------

        public bool IsPaused
        {
            // The setter only changes the flag; PauseGame and UnPauseGame handle timeScale, input
            // state and animations.
            get { return _isPaused; }

            set
            {
                _isPaused = value;
            }
        }



        //------------------------------

        public float LogicTickLength
        {
            get { return _logicTickLength; }
        }



        //------------------------------

        public int LogicTickRate
        {
            get { return _logicTickRate; }
        }



        //------------------------------

        public float ConvertLogicTicksToSeconds( int logicTicks )
        {
            // Example: 100 ticks at 50 ticks per second is 100 × 0.02 = 2 seconds.
            return logicTicks * _logicTickLength;
        }



        //------------------------------

        public int ConvertSecondsToLogicTicks( float seconds )
        {
            // Rounded to the nearest whole tick with Mathf.RoundToInt, which rounds halves to
            // even: 0.25 s at 50 ticks per second is 12.5, which becomes 12.
            return Mathf.RoundToInt( seconds * _logicTickRate );
        }



        //------------------------------

        public int ConvertAnimFramesToLogicTicks( int animFrames )
        {
            // Multiplies by AnimFrameToLogicTickFactor, the reciprocal of the stored tick-to-frame
            // factor, and rounds to the nearest integer.
            return Mathf.RoundToInt( animFrames * this.AnimFrameToLogicTickFactor );
        }



        //------------------------------

        public int ConvertLogicTicksToAnimFrames( int logicTicks )
        {
            // Multiplies by the stored factor rate / SpriteAnimFrameRate and rounds to the nearest
            // integer.
            return Mathf.RoundToInt( logicTicks * this.LogicTickToAnimFrameFactor );
        }



        //------------------------------

        public int ConvertLegacyTicksToLogicTicks( int legacyTicks )
        {
            // Example at 50 ticks per second: 12 legacy ticks × 4.1667 = 50 logic ticks. The
            // factor is read from the singleton instance.
            return Mathf.RoundToInt( legacyTicks * _instance.LegacyTickRateConversionFactor );
        }



        //------------------------------

        public string ConvertSecondsToTimeString ( float seconds )
        {
            // The hours part appears only when above zero, and minutes and seconds always have two
            // digits: 75 s gives "01:15" and 3725 s gives "1:02:05". The TimeSpan days part is not
            // shown.
            TimeSpan t = TimeSpan.FromSeconds( seconds );

            string system_in_seconds = string.Format ( "{0}{1:D2}:{2:D2}" ,
                ( ( t.Hours > 0 ) ? t.Hours.ToString() + ":" : string.Empty ) ,
                t.Minutes ,
                t.Seconds );

            return system_in_seconds;
        }



        //------------------------------

        public string ConvertLogicTicksToTimeString( int ticks )
        {
            // Converts through seconds, so the result follows the current tick rate.
            return ConvertSecondsToTimeString( ConvertLogicTicksToSeconds( ticks ) );
        }



        //------------------------------

        public float AnimFrameToLogicTickFactor
        {
            get
            {
                // A non-positive factor means it was never computed; SetLogicTickRate fills it
                // before use.
                if( _tickToAnimFrameFactor <= 0 )
                {
                    SetLogicTickRate( _logicTickRate );
                }

                return 1.0f / _tickToAnimFrameFactor;
            }
        }



        //------------------------------

        public float LogicTickToAnimFrameFactor
        {
            get
            {
                if( _tickToAnimFrameFactor <= 0 )
                {
                    SetLogicTickRate( _logicTickRate );
                }

                return _tickToAnimFrameFactor;
            }
        }



        //------------------------------

        public float LegacyTickRateConversionFactor
        {
            get
            {
                if( _legacyTickRateConversionFactor <= 0 )
                {
                    SetLogicTickRate( _logicTickRate );
                }

                return _legacyTickRateConversionFactor;
            }
        }



        //------------------------------

        public LevelRoot CurrentLevel
        {
            // The setter only stores the level; InitializeLevel must still run before lookups
            // work.
            get
            {
                return _currentLevel;
            }

            set
            {
                _currentLevel = value;
            }
        }



        //------------------------------

        public LevelRoom GetRoomByName ( string roomName )
        {
            // A linear, case-insensitive search over the level's rooms; null while no level is
            // initialized or when no room matches.
            if( _currentLevel == null || !_isCurrentLevelInitialized )
            {
                return null;
            }

            foreach ( var room in GetAllRooms() )
            {
                if ( room.RoomName.EqualsIgnoreCase( roomName ) )
                {
                    return room;
                }
            }

            return null;
        }



        //------------------------------

        public GameEntity GetEntityByName ( string worldObjectName )
        {
            // Searched in the order items, portals, actors, level exits, and the first match wins:
            // a name used by both an item and an actor returns the item. Level exits are not
            // cached and are found by a component scan on each call.
            if( _currentLevel == null || !_isCurrentLevelInitialized )
            {
                return null;
            }

            var entity = ( GameEntity )GetItemByName( worldObjectName );

            if ( entity == null )
            {
                entity = ( GameEntity )GetPortalByName( worldObjectName );
            }

            if ( entity == null )
            {
                entity = ( GameEntity )GetActorByName( worldObjectName );
            }
            
            if ( entity == null )
            {
                entity = ( GameEntity )GetLevelExitByName( worldObjectName );
            }

            return entity;
        }



        //------------------------------

        public GameEntity HotEntity
        {
            // The stored hot entity is returned only while it is active in the world; a
            // deactivated one reads as null without clearing the field.
            get
            {
                if ( _hotEntity != null && _hotEntity.IsActiveInWorld )
                {
                    return _hotEntity;
                }

                return null;
            }
        }

        

        //------------------------------

        public LevelExit GetLevelExitByName ( string worldObjectName )
        {
            if( _currentLevel == null || !_isCurrentLevelInitialized )
            {
                return null;
            }

            // Inactive exits are included, and names are compared case-insensitively through
            // GetLogicName.
            var portals = _currentLevel.GetComponentsInChildren <LevelExit>( /*includeInactive:*/true );

            foreach ( var portal in portals )
            {
                if ( portal.GetLogicName().EqualsIgnoreCase( worldObjectName ) )
                {
                    return portal;
                }
            }

            return null;
        }



        //------------------------------

        public Item GetItemByName ( string worldObjectName )
        {
            if( _currentLevel == null || !_isCurrentLevelInitialized )
            {
                return null;
            }


            // The first lookup builds the item dictionary by forcing a full rebuild.
            if ( _allItemsDict == null )
            {
                GetAllItems( /*forceRefresh*/ true ); // => this creates and populates the dictionary
            }

            Item item;
            if ( _allItemsDict.TryGetValue( worldObjectName , out item ) )
            {
                return item;
            }

            return null;
        }



        //------------------------------

        public Item GetContainerByName ( string worldObjectName )
        {
            if( _currentLevel == null || !_isCurrentLevelInitialized )
            {
                return null;
            }


            // The first lookup builds the container dictionary from the cached items.
            if ( _allContainersDict == null )
            {
                GetAllContainers( /*forceRefresh*/ true ); // => this creates and populates the dictionary
            }

            Item item;
            if ( _allContainersDict.TryGetValue( worldObjectName , out item ) )
            {
                return item;
            }

            return null;
        }



        //------------------------------

        public Portal GetPortalByName ( string worldObjectName )
        {
            if( _currentLevel == null || !_isCurrentLevelInitialized )
            {
                return null;
            }


            if ( _allPortalsDict == null )
            {
                GetAllPortals( /*forceRefresh*/ true ); // => this creates and populates the dictionary
            }

            Portal portal;
            if ( _allPortalsDict.TryGetValue( worldObjectName , out portal ) )
            {
                return portal;
            }

            return null;
        }



        //------------------------------

        public Actor GetActorByName ( string worldObjectName )
        {
            if( _currentLevel == null || !_isCurrentLevelInitialized )
            {
                return null;
            }

            if ( _allActorsDict == null )
            {
                GetAllActors( /*forceRefresh*/ true ); // => this creates and populates the dictionary
            }

            Actor actor;
            if ( _allActorsDict.TryGetValue( worldObjectName , out actor ) )
            {
                return actor;
            }

            return null;
        }



        //------------------------------

        public Actor GetActorByName ( string worldObjectName , out ActorBrain brain )
        {
            // The brain is taken from the actor's GameObject; it is null when the actor is not
            // found or has no ActorBrain.
            brain = null;

            var actor = GetActorByName( worldObjectName );

            if ( actor != null )
            {
                brain = actor.GetComponent <ActorBrain>();
                return actor;
            }

            return null;
        }
        


        //------------------------------

        public ActorBrain GetActorBrainByName ( string worldObjectName )
        {
            GetActorByName( worldObjectName , out ActorBrain brain );
            return brain;
        }
            


        //------------------------------

        public Actor GetPlayer()
        {
            // The player is the actor whose WorldObjectName is "woody" (case-insensitive).
            return GetActorByName("woody");
        }
        

        //------------------------------

        public List <LevelRoom> GetAllRooms()
        {
            // Null without a level. GetRoomAt and GetAllEntities iterate this without a null
            // check, so they need a current level.
            if( _currentLevel != null )
            {
                return _currentLevel.Rooms;
            }


            return null;
        }



        //------------------------------

        public List <GameEntity> GetAllEntities()
        {
            // Collects the entities of every room, inactive ones included, into a new list;
            // without a level the list is empty.
            if( _currentLevel == null )
            {
                return new List <GameEntity>();
            }


            var entities = new List <GameEntity>();

            foreach ( var room in GetAllRooms() )
            {
                entities.AddRange ( room.GetEntities( /*includeInactive*/ true ) );
            }

            return entities;
        }



        //------------------------------

        public List <Portal> GetAllPortals( bool forceRefresh = false )
        {
            if( _currentLevel == null || !_isCurrentLevelInitialized )
            {
                return null;
            }

            
            // Creating the dictionary forces a fill on first use.
            if ( _allPortalsDict == null )
            {
                _allPortalsDict = new Dictionary <string , Portal>( StringComparer.InvariantCultureIgnoreCase );
                forceRefresh = true;
            }


            if ( forceRefresh )
            {
                _allPortalsDict.Clear();

                var result = new List <Portal>();

                foreach ( var room in GetAllRooms() )
                {
                    result.AddRange ( room.GetPortals( /*includeInactive*/ true ) );
                }

                foreach ( var portal in result )
                {
                    // Dictionary.Add throws on a second portal with the same name
                    // (case-insensitive), unlike the item rebuild, which logs and skips.
                    _allPortalsDict.Add( portal.WorldObjectName , portal );
                }

                return result;
            }

            // Without a refresh, a new copy of the dictionary's values is returned, in dictionary
            // order rather than room order.
            return new List <Portal>( _allPortalsDict.Values );
        }



        //------------------------------

        public List <Item> GetAllItems ( bool forceRefresh = false )
        {
            if( _currentLevel == null || !_isCurrentLevelInitialized )
            {
                return null;
            }


            if ( _allItemsDict == null )
            {
                _allItemsDict = new Dictionary <string , Item>( StringComparer.InvariantCultureIgnoreCase );
                forceRefresh = true;
            }

            if ( forceRefresh )
            {
                _allItemsDict.Clear();

                var allItems = new List <Item>();

                foreach ( var room in GetAllRooms() )
                {
                    allItems.AddRange ( room.GetItems( /*includeInactive*/ true ) );
                }

                foreach ( var item in allItems )
                {
                    // Duplicate names are logged and only the first item is kept in the
                    // dictionary, but the returned list still holds every instance.
                    if ( _allItemsDict.ContainsKey( item.WorldObjectName ) )
                    {
                        Debug.LogErrorFormat( "LogicController.GetAllItems(): worldobject named '{0}' already exists in the AllItems dictionary. Not adding additional instance...", item.WorldObjectName );
                        continue;
                    }
                    else
                    {
                        _allItemsDict.Add( item.WorldObjectName , item );
                    }
                }

                return allItems;
            }

            return new List <Item>( _allItemsDict.Values );
        }



        //------------------------------

        public List <Item> GetAllContainers ( bool forceRefresh = false )
        {
            if( _currentLevel == null || !_isCurrentLevelInitialized )
            {
                return null;
            }


            if ( _allContainersDict == null )
            {
                _allContainersDict = new Dictionary <string , Item>( StringComparer.InvariantCultureIgnoreCase );
                forceRefresh = true;
            }


            if ( forceRefresh )
            {
                _allContainersDict.Clear();

                // Filtered from the cached item list without forcing a refresh, so it reflects the
                // last item rebuild.
                foreach ( var item in GetAllItems() )
                {
                    if ( item.GetFlag( EntityFlag.Container ) )
                    {
                        _allContainersDict.Add( item.WorldObjectName , item );
                    }
                }
            }

            return new List <Item>( _allContainersDict.Values );
        }



        //------------------------------

        public List <Actor> GetAllEnemies ( bool forceRefresh = false )
        {
            // Collects the actors with the Bad flag into a new list. It needs an initialized
            // level, because GetAllActors returns null otherwise.
            var result = new List <Actor>();

            foreach ( var actor in GetAllActors( forceRefresh ) )
            {
                if ( actor.GetFlag( EntityFlag.Bad ) )
                {
                    result.Add( actor );
                }
            }

            return result;
        }


        //------------------------------

        public List <Actor> GetAllActors ( bool forceRefresh = false )
        {
            if( _currentLevel == null || !_isCurrentLevelInitialized )
            {
                return null;
            }
            

            if ( _allActorsDict == null )
            {
                _allActorsDict = new Dictionary <string , Actor>( StringComparer.InvariantCultureIgnoreCase );
                forceRefresh = true;
            }


            if ( forceRefresh )
            {
                _allActorsDict.Clear();

                var actors = new List <Actor>();
                // Searches the whole level hierarchy, inactive objects included, instead of going
                // room by room; Add throws on a duplicate actor name.
                _currentLevel.GetComponentsInChildren <Actor>( /*includeInactive:*/true , actors );

                foreach ( var room in actors )
                {
                    _allActorsDict.Add( room.WorldObjectName , room );
                }

                return actors;
            }

            return new List <Actor>( _allActorsDict.Values );
        }



        //------------------------------

        public List <ActorBrain> GetAllActorBrains ( bool forceRefresh = false )
        {
            if( _currentLevel == null || !_isCurrentLevelInitialized )
            {
                return null;
            }

            
            // The shared list is created once and then cleared and refilled in place on every
            // forced refresh.
            if ( allActorBrains == null )
            {
                allActorBrains = new List <ActorBrain>();
                forceRefresh = true;
            }


            if ( forceRefresh )
            {
                allActorBrains.Clear();
                _currentLevel.GetComponentsInChildren <ActorBrain>( /*includeInactive:*/true , allActorBrains );
            }

            return allActorBrains;
        }



        //------------------------------

        public GameEntity GetActiveEntityOrAlternative ( GameEntity entity )
        {
            if( _currentLevel == null || !_isCurrentLevelInitialized )
            {
                return null;
            }


            // Returns the entity itself when active, else its first active alternative, else null.
            // The entity must not be null.
            if ( entity.IsActiveInWorld )
            {
                return entity;
            }

            var alternatives = entity.Alternatives;

            foreach ( var alternative in alternatives )
            {
                if ( alternative.IsActiveInWorld )
                {
                    return alternative;
                }
            }

            return null;
        }



        //------------------------------

        public Vector2 LogicMoveVector
        {
            get
            {
                return _logicMoveVector;
            }
            
            // The setter stores the vector and derives per-axis signs: (0.4, -2) gives moveDirX 1
            // and moveDirY -1.
            set
            {
                _logicMoveVector = value;
                moveDirX = Math.Sign( _logicMoveVector.x );
                moveDirY = Math.Sign( _logicMoveVector.y );
            }
        }



        //------------------------------

        public void SetMoveDirX ( int val )
        {
            moveDirX = val;
        }



        //------------------------------

        public void SetMoveDirY ( int val )
        {
            moveDirY = val;
        }



        //------------------------------

        public MoveDir CalculateMoveDir()
        {
            // Maps the stored axis signs to a MoveDir; signs of (0, 0) stay Undefined.
            var result = MoveDir.Undefined;

            if ( moveDirY > 0 && moveDirX == 0 )
            {
                result = MoveDir.Up;
            }
            else if ( moveDirX > 0 && moveDirY == 0 )
            {
                result = MoveDir.Right;
            }
            else if ( moveDirY < 0 && moveDirX == 0 )
            {
                result = MoveDir.Down;
            }
            else if ( moveDirX < 0 && moveDirY == 0 )
            {
                result = MoveDir.Left;
            }
            else if ( moveDirX > 0 && moveDirY > 0 )
            {
                result = MoveDir.UpRight;
            }
            else if ( moveDirX > 0 && moveDirY < 0 )
            {
                result = MoveDir.DownRight;
            }
            else if ( moveDirX < 0 && moveDirY < 0 )
            {
                result = MoveDir.DownLeft;
            }
            else if ( moveDirX < 0 && moveDirY > 0 )
            {
                result = MoveDir.UpLeft;
            }

            return result;
        }


        //------------------------------

        public int CalculateActorNoise ( ActorBrain theBrain )
        {
            // The base level is the noise of the brain's current move type while it moves, else 0.
            var result = (theBrain.IsMoving)
                       ? theBrain.GetMoveSpeed(theBrain.GetMoveType()).NoiseLevel
                       : 0;

            // A hot entity with the RoomAlarm flag overrides it. Its "noise" value replaces the
            // level (40.4 becomes 40) even while standing still; otherwise "noise_mult" scales it
            // (10 × 1.5 = 15).
            if ( ( _hotEntity != null ) && _hotEntity.GetFlag( EntityFlag.RoomAlarm ) )
            {
                var noiseLevel = 0.0f;
                if ( _hotEntity.NamedValues.TryGetValue( "noise" , out noiseLevel ) )
                {
                    result = Mathf.RoundToInt( noiseLevel );
                }
                else
                {
                    var noiseMult = 0.0f;
                    if ( _hotEntity.NamedValues.TryGetValue( "noise_mult" , out noiseMult ) )
                    {
                        result = Mathf.RoundToInt( result * noiseMult );
                    }
                }
            }

            return result;
        }



        //------------------------------

        public int LogicTicks
        {
            get
            {
                return _logicTicks;
            }
        }



        //------------------------------

        public bool IsGameWonCheckEnabled
        {
            get
            {
                return _isGameWonCheckEnabled;
            }
            
            set
            {
                _isGameWonCheckEnabled = value;
            }
        }



        //------------------------------

        public bool IsLastLife
        {
            get
            {
                // True only at exactly one life; DecreaseLifesCounter reads this before
                // decrementing.
                return _theGameScore.LivesCount == 1;
            }
        }



        //------------------------------
        
        public GameUI TheGameUI
        {
            get { return _theGameUI; }
        }

        

        //------------------------------

        public GameCamHandler TheGameCam
        {
            get { return _theGameCam; }
        }



        //------------------------------

        public GameScore TheGameScore 
        {
            get { return _theGameScore; }
        }



        //------------------------------

        public GameOptions TheGameOptions
        {
            get
            {
                // Without user data a fresh default GameOptions is returned on each read, so
                // changes to it are not kept.
                if( UserDataController.HasInstance )
                {
                    return UserDataController.Instance.CurrentOptions;
                }

                Debug.LogWarning( "LogicController.TheGameOptions: no UserDataControllerData instance found, using dummy gameoptions" );
                return new GameOptions();
            }
        }

        

        //------------------------------

        public LevelData TheLevelData
        {
            get
            {
                if ( logTODO )
                {
                    Debug.LogWarning( "TODO: LogicController.TheLevelData" );
                }

                return _currentLevel == null ? null : _currentLevel.LevelData;
            }
        }



        //------------------------------

        public TrickManager TheTrickManager
        {
            get
            {
                // Both managers read as null when no level is set, even though the objects from
                // the last initialization still exist.
                return _currentLevel == null ? null : _theTrickManager;
            }
        }
        
        

        //------------------------------

        public NoiseManager TheNoiseManager
        {
            get
            {
                return _currentLevel == null ? null : _theNoiseManager;
            }
        }

        

        //------------------------------

        public TriggerHandler TheTriggerHandler
        {
            get
            {
                if( _currentLevel == null )
                {
                    return null;
                }

                
                // Looked up on the level root itself (not its children) and added there if
                // missing.
                if( _theTriggerHandler == null )
                {
                    _theTriggerHandler = _currentLevel.GetComponent <TriggerHandler>();
                }


                if( _theTriggerHandler == null )
                {
                    _theTriggerHandler = _currentLevel.gameObject.AddComponent <TriggerHandler>();
                }



                return _theTriggerHandler;
            }
        }

        

        //------------------------------

        public LevelExit TheEndGameExit
        {
            get
            {
                return _theEndGameExit;
            }
        }



        //------------------------------

        public void CheckGameWon ( bool endIfMinimumCoins, bool forceCheck = false )
        {
            if ( forceCheck || _isGameWonCheckEnabled )
            {
                // Example: MaxTricks 5 and TricksDoneCount 5 is a win. With MaxTricks 0 the very
                // first check already wins.
                var hasWon = _theGameScore.TricksDoneCount == _theGameScore.MaxTricks;

                // Reaching the minimum coins unlocks the end-game exit and asks for the Goal
                // tutorial on every check; TriggerTutorial shows it only when it counts as not yet
                // completed.
                if( _theGameScore.HasAchievedMinCoins )
                {
                    if( _theEndGameExit != null )
                    {
                        _theEndGameExit.Unlock(false);
                    }

                    TriggerTutorial( TutorialID.Goal );

                    // When the caller asks to end at the minimum coins, reaching them counts as a
                    // win.
                    if ( endIfMinimumCoins )
                    {
                        hasWon = true;
                    }
                }
                else
                {
                    // Below the minimum the exit is locked again, so losing coins closes it.
                    if( _theEndGameExit != null )
                    {
                        _theEndGameExit.Lock(false);
                    }
                }


                if ( hasWon )
                {
                    // The check switches itself off so the win sequence runs once.
                    _isGameWonCheckEnabled = false;

                    ResetGameCam();
                    SetGameCamFocus( thePlayerBrain.Entity );

                    // A win during a fight ends the level immediately.
                    if ( thePlayerBrain.IsFighting )
                    {
                        EndGame( true );
                        return;
                    }

                    // Otherwise mother and neighbor are frozen, the player is kept free, and the
                    // "won" trigger is fired for the player.
                    var mother = GetActorBrainByName( "mother" );
                    if( mother != null )
                    {
                        mother.IsPaused = true;
                    }

                    var neighbor = GetActorBrainByName( "neighbor" );
                    if( neighbor != null )
                    {
                        neighbor.IsPaused = true;
                    }

                    thePlayerBrain.IsPaused = false;
                    _theTriggerHandler.CauseTrigger( "won" , thePlayerBrain , thePlayerBrain.Entity );
                }
            }
        }
        


        //------------------------------

        public void StartGame()
        {
            // Camera reset and ambience start before logic so the first tick runs with the default
            // view.
            ResetGameCam();
            StartAmbienceLoop();
            StartLogic();
        }



        //------------------------------

        public void PauseGame( bool muteAudio = true )
        {
            // Order: logic flag, time scale 0, UI input, optional sound-effect stop, ambience
            // stop. Entity animations are paused after the current frame.
            IsPaused = true;
            PauseTime();
            InputController.Instance.SetState( InputState.UI );

            if ( muteAudio )
            {
                StopAllSoundFX();
            }

            StopAmbienceLoop();

            StartCoroutine( PauseAllAnimsAfterEndOfFrame() );
        }



        //------------------------------

        private IEnumerator PauseAllAnimsAfterEndOfFrame()
        {
            // WaitForEndOfFrame still completes while timeScale is 0, so the animations are paused
            // even though time is already frozen.
            yield return new WaitForEndOfFrame();


            var allEntities = GetAllEntities();

            foreach ( var entity in allEntities )
            {
                entity.PauseCurrentAnim();
            }
        }
        
        

        //------------------------------

        public void UnPauseGame()
        {
            // The reverse of PauseGame: animations resume first, time and the logic flag last.
            var allEntities = GetAllEntities();

            foreach ( var entity in allEntities )
            {
                entity.UnpauseCurrentAnim();
            }

            StartAmbienceLoop();
            InputController.Instance.SetState( InputState.Game );
            
            UnPauseTime();
            IsPaused = false;
        }



        //------------------------------

        public void EndGame( bool hasWon )
        {
            // Non-player actors switch to their stand animation facing their current direction.
            ResetGameCam();

            var userData = UserDataController.Instance;
            var allBrains = GetAllActorBrains( false );

            foreach ( var brain in allBrains )
            {
                if( brain.IsPlayer == false )
                {
                    brain.Entity.PlayStandAnim( brain.GetMoveDir() );
                }
            }

            // The final tick count is stored before the score is handed to user data.
            _theGameScore.GameTimeTicks = _logicTicks;
            
            var isGameCompleted = false;

            if ( userData != null )
            {
                userData.ApplyGameEndScore( _currentLevel , _theGameScore , hasWon );
                // The whole game counts as completed only when this level is won and its name
                // matches the last level of the level-set sequence.
                isGameCompleted = hasWon && ( _currentLevel.LevelName.EqualsIgnoreCase( userData.LevelSetSequence.LastLevelName ) );
            }

            // A loss plays LevelLost; a win plays LevelWonBonus when the bonus was reached,
            // otherwise LevelWon.
            var jingleType = !hasWon ? JingleType.LevelLost : ( _theGameScore.HasAchievedBonus ? JingleType.LevelWonBonus : JingleType.LevelWon );

            // Pauses without muting, stops ambience, music and logic, then sets time back to 1, so
            // screens and the video run at normal speed while gameplay stays stopped.
            PauseGame( muteAudio: false );
            StopAmbienceLoop();
            StopMusic();
            StopLogic();
            UnPauseTime();

            // On completing the game, the outro is played once per save game;
            // HandleOutroVideoFinished then records it and loads the startup scene.
            if ( isGameCompleted && ( ( userData == null) || !userData.CurrentSaveGameData.HasWatchedOutro ) )
            {
                if ( !VideoScreen.HasInstance )
                {
                    UIControllerBase.CreateVideoScreen();
                }

                VideoScreen.OnVideoFinished += this.HandleOutroVideoFinished;

                _theGameUI.IsHUDVisible = false;
                StartCoroutine( PlayOutroNextFrame() );
                return;
            }


            // The jingle and the end screen are shown only when no outro is played.
            PlaySoundFx( jingleType );
            _theGameUI.ShowLevelEndScreen( _theGameScore , hasWon );
        }
        


        //------------------------------

        private IEnumerator PlayOutroNextFrame()
        {
            // The outro starts one frame later, after the HUD has been hidden and the video screen
            // set up.
            yield return new WaitForEndOfFrame();
            VideoScreen.PlayOutro( null );
        }

        

        //------------------------------

        public void TerminateGame()
        {
            // Counts as a loss for the stored score, then pauses (muting effects), stops music and
            // logic, and restores time scale.
            if ( UserDataController.HasInstance )
            {
                UserDataController.Instance.ApplyGameEndScore( _currentLevel , _theGameScore , false );
            }

            PauseGame();
            StopMusic();
            StopLogic();
            UnPauseTime();
        }

        

        //------------------------------

        public void DecreaseLifesCounter()
        {
            // Captured before decrementing. 3 lives becomes 2, shows the Lives tutorial and starts
            // a 6 s respawn; 1 life becomes 0 and ends the level as lost. The count never goes
            // below 0.
            var isLastLife = this.IsLastLife;
            _theGameScore.LivesCount = Mathf.Max( _theGameScore.LivesCount - 1 , 0 );

            if ( isLastLife )
            {
                EndGame( false );
            }
            else
            {
                TriggerTutorial( TutorialID.Lives );
                thePlayerBrain.BeginRespawnPeriod( 6f );
                _stateMachine.Notify( ControlState.StateEventType.Respawn );
            }
        }



        //------------------------------

        public MiniGameHandler GetMiniGameDefinition( Combination combi )
        {
            // Both queries are forwarded to the level's CombinationHandler.
            return _theCombinationHandler.GetMiniGameDefinition( combi );
        }



        //------------------------------

        public bool IsLaunchingMiniGame( Combination combi )
        {
            return _theCombinationHandler.IsLaunchingMiniGame( combi );
        }



        //------------------------------

        public bool IsMiniGameRunning
        {
            // Only checks whether a mini-game instance is set.
            get
            {
                if ( logTODO )
                {
                    Debug.LogWarning( "TODO: LogicController.IsMiniGameRunning" );
                }

                return _currentMiniGame != null;
            }
        }



        //------------------------------

        public MiniGameBase CurrentMiniGame
        {
            get
            {
                if ( logTODO )
                {
                    Debug.LogWarning( "TODO: LogicController.CurrentMiniGame" );
                }

                return _currentMiniGame;
            }
        }



        //------------------------------

        public MiniGameBase CreateMiniGame( ActorBrain theBrain , GameEntity entity )
        {
            // A null entity or an entity without a MiniGameHandler gives null.
            if( entity == null )
            {
                return null;
            }


            var miniGameHandler = entity.GetComponent <MiniGameHandler>();

            if ( miniGameHandler != null )
            {
                // Any mini-game still running is destroyed and logged before the new one is
                // created.
                if( _currentMiniGame != null )
                {
                    Debug.LogErrorFormat( "LogicController.CreateMiniGame(): previous minigame '{0}'  is still running. Destroying that instance...( '{1}' )" , _currentMiniGame.name , _currentMiniGame.MiniGameName );
                    DestroyMiniGame();
                }

                var miniGameType = miniGameHandler.GetMiniGameType();
                var miniGame = miniGameHandler.CreateInstance( theBrain.transform );


                if( miniGame != null )
                {
                    // In mouse mode the cursor is hidden and put into the mini-game lock mode.
                    if ( IsMouseControlled )
                    {
                        GameCursor.Hide();
                        Cursor.lockState = GameCursor.MiniGameCursorLockMode;
                    }


                    _currentMiniGame = miniGame;
                    // Placed at the player's "minigame" anchor, or at the entity position when
                    // that anchor is missing.
                    _currentMiniGame.transform.position = theBrain.Entity.GetAnchorOrEntityPositionByTargetName("minigame");

                    // Each mini-game type sends its own state event; a search mini-game is also
                    // positioned on screen first.
                    if( miniGameType == MiniGameType.TrickMiniGame )
                    {
                        _stateMachine.Notify(ControlState.StateEventType.RunMiniGameTrick);
                    }
                    else if ( miniGameType == MiniGameType.SearchMiniGame )
                    {
                        (_currentMiniGame as SearchMiniGame).PositionMinigameOnScreen( _currentMiniGame.transform.position );
                        _stateMachine.Notify(ControlState.StateEventType.RunMiniGameSearch);
                    }
                    else if ( miniGameType == MiniGameType.HideMiniGame )
                    {
                        _stateMachine.Notify(ControlState.StateEventType.RunMiniGameHide);
                    }

                    // Fast music and camera focus on the player apply to every created mini-game.
                    // The call returns null when CreateInstance produced nothing.
                    PlayMusic( MusicType.Fast );
                    SetGameCamFocus( theBrain.Entity );
                }



                return _currentMiniGame;
            }


            return null;
        }



        //------------------------------

        public void DestroyMiniGame()
        {
            // Also safe with no mini-game running: it still switches to normal music (skipped in
            // hunter mode), restores the cursor and sends StopMiniGame.
            PlayMusic( MusicType.Normal );

            if( _currentMiniGame != null )
            {
                _currentMiniGame.DestroyGame();
            }

            _currentMiniGame = null;

            if( IsMouseControlled )
            {
                GameCursor.Show();
                Cursor.lockState = GameCursor.DefaultCursorLockMode;
            }

            if ( _stateMachine != null )
            {
                _stateMachine.Notify(ControlState.StateEventType.StopMiniGame);
            }
        }



        //------------------------------

        public bool IsHunterModeActive { get; set; }
        


        //------------------------------

        public void StartHunterMode( float duration )
        {
            // Forced fast music ignores the hunter-mode music block set just above. The timer
            // coroutine is stopped by name before it starts again, so only one countdown runs.
            IsHunterModeActive = true;
            PlayMusic( MusicType.Fast , true);
            SetHeadAnim( _theGameUI.NeighborHeadPanel , "angry1" , true);
            
            StopCoroutine( HunterModeCoroutineName );
            StartCoroutine( HunterModeCoroutineName , duration );
        }



        //------------------------------

        public void StopHunterMode()
        {
            // The flag is cleared before PlayMusic, so the switch back to normal music is not
            // blocked.
            StopCoroutine( HunterModeCoroutineName );
            HideProgressOnEntity( GetActorByName( "neighbor" ) );
            SetHeadAnim( _theGameUI.NeighborHeadPanel , "angry1" , true);
            IsHunterModeActive = false;
            PlayMusic( MusicType.Normal );
        }



        //------------------------------

        private IEnumerator HunterModeCoroutine( float duration )
        {
            // Progress counts down from 1 to 0 on Time.time, which stops while paused. Example:
            // duration 10 s with 2.5 s elapsed shows 0.75 on the neighbor.
            IsHunterModeActive = true;

            var finishTime = Time.time + duration;
            var neighbor = GetActorByName( "neighbor" );

            while ( Time.time < finishTime )
            {
                yield return new WaitForEndOfFrame();
                var progress = ( finishTime - Time.time ) / duration;
                ShowProgressOnEntity( neighbor , progress , false );
            }

            HideProgressOnEntity( neighbor );
            StopHunterMode();
        }



        //------------------------------

        public void PlaySoundFx( string sfxName )
        {
            // The audio wrappers below do nothing when there is no GameAudioPlayer.
            if ( GameAudioPlayer.HasInstance )
            {
                GameAudioPlayer.Instance.PlayJingleByName( sfxName );
            }
        }



        //------------------------------

        public void PlaySoundFx( JingleType jingle )
        {
            if ( GameAudioPlayer.HasInstance )
            {
                GameAudioPlayer.Instance.PlayJingle( jingle );
            }
        }



        //------------------------------

        public void StopAllSoundFX()
        {
            if ( GameAudioPlayer.HasInstance )
            {
                GameAudioPlayer.Instance.StopJingleAudioSource();
            }
        }



        //------------------------------

        public void PlayApplause( ApplauseType applause )
        {
            if ( GameAudioPlayer.HasInstance )
            {
                GameAudioPlayer.Instance.PlayApplause( applause );
            }
        }



        //------------------------------

        public void StartAmbienceLoop()
        {
            if ( GameAudioPlayer.HasInstance )
            {
                GameAudioPlayer.Instance.StartAmbienceLoop();
            }
        }



        //------------------------------

        public void StopAmbienceLoop()
        {
            if ( GameAudioPlayer.HasInstance )
            {
                GameAudioPlayer.Instance.StopAmbienceLoop();
            }
        }



        //------------------------------

        public void PlayMusic ( MusicType music , bool force = false )
        {
            // Unforced music changes are ignored during hunter mode. Music always plays looped,
            // faded in over 0.3 s.
            if ( !force && IsHunterModeActive )
            {
                return;
            }


            if ( GameAudioPlayer.HasInstance )
            {
                GameAudioPlayer.Instance.PlayMusic ( music , fadeDuration:0.3f, loop: true );
            }
        }

        

        //------------------------------

        public void StopMusic()
        {
            // Cancels any delayed level music, then switches to the looping Silence track. Like
            // any unforced PlayMusic, this is skipped during hunter mode.
            if ( GameAudioPlayer.HasInstance )
            {
                // play silence starts looping, therefore we need to undo any delayed start
                GameAudioPlayer.Instance.CancelDelayedLevelMusicStart();
            }

            PlayMusic( MusicType.Silence, false );
        }
        


        //------------------------------

        public void RestoreDefaultHeadAnim ( ActorBrain theBrain )
        {
            // Each role has its own HUD head panel; other brains are ignored.
            if( theBrain.IsPlayer )
            {
                SetHeadAnim( _theGameUI.PlayerHeadPanel , "normal", true );
                return;
            }

            if( theBrain.IsNeighbor )
            {
                SetHeadAnim( _theGameUI.NeighborHeadPanel , "normal", true );
                return;
            }

            if( theBrain.IsMother )
            {
                SetHeadAnim( _theGameUI.MotherHeadPanel , "normal", true );
                return;
            }
        }



        //------------------------------

        public void SetHeadAnim ( ActorBrain theBrain , string animName , bool loop = true )
        {
            if( theBrain.IsPlayer )
            {
                SetHeadAnim( _theGameUI.PlayerHeadPanel , animName, loop );
                return;
            }

            if( theBrain.IsNeighbor )
            {
                SetHeadAnim( _theGameUI.NeighborHeadPanel , animName, loop );
                return;
            }

            if( theBrain.IsMother )
            {
                SetHeadAnim( _theGameUI.MotherHeadPanel , animName, loop );
                return;
            }
        }



        //------------------------------

        public void SetHeadAnim ( HeadPanel panel , string animName, bool loop )
        {
            if( panel != null )
            {
                panel.PlayHeadAnimByName( animName , loop );
            }
        }

        

        //------------------------------

        public void SetNeighborShoutHeadAnim ( ShoutCategory category )
        {
            var neighbor = GetActorBrainByName( "neighbor" );

            string headAnimName;

            // Medium and HighSYDATO2 map to "angry2", ExtraSYDATO1 and Heavy to "angry3", everything
            // else to "angry1". The player head answers with a non-looping "smile".
            switch ( category )
            {
                case ShoutCategory.Medium:
                case ShoutCategory.HighSYDATO2:
                    headAnimName = "angry2";
                    break;
                    
                case ShoutCategory.ExtraSYDATO1:
                case ShoutCategory.Heavy:
                    headAnimName = "angry3";
                    break;

                case ShoutCategory.Light:
                    headAnimName = "angry1";
                    break;
                
                default:
                    headAnimName = "angry1";
                    break;
            }



            SetHeadAnim( _theGameUI.NeighborHeadPanel , headAnimName , false );
            SetHeadAnim( _theGameUI.PlayerHeadPanel, "smile" , false );
        }
        


        //------------------------------

        public void ClearActorBubble ( ActorBrain theBrain )
        {
            // Clears the role's icon bubble; brains with no role are ignored.
            if ( theBrain.IsNeighbor )
            {
                _theGameUI.SetNeighborBubble( null );
                return;
            }

            if ( theBrain.IsMother )
            {
                _theGameUI.SetMotherBubble( null );
                return;
            }

            if ( theBrain.IsPlayer )
            {
                _theGameUI.SetWoodyBubble( null , true );
            }
        }



        //------------------------------

        public void SetActorBubble ( ActorBrain theBrain , IconDefinition icon )
        {
            // A null icon shows the missing-icon sprite. The player's bubble is shown only while
            // the player is not hidden, fighting or paused.
            Sprite iconSprite = null;

            if( icon != null )
            {
                iconSprite = icon.Sprite;
            }
            else
            {
                iconSprite = _theGameUI.MissingIconSprite;
            }

            if ( theBrain.IsNeighbor )
            {
                _theGameUI.SetNeighborBubble( iconSprite );
                return;
            }

            if ( theBrain.IsMother )
            {
                _theGameUI.SetMotherBubble( iconSprite );
                return;
            }

            if ( theBrain.IsPlayer )
            {
                var makeVisible = !(theBrain.Entity.IsHidden || theBrain.IsFighting || theBrain.IsPaused);
                _theGameUI.SetWoodyBubble( iconSprite , makeVisible );
            }
        }



        //------------------------------

        public void SetActorBubble ( ActorBrain theBrain , string iconName )
        {
            // A null or empty name, or a level without a DescriptionSet, leaves the sprite null,
            // which clears the bubble. An unknown name logs an error and shows the missing-icon
            // sprite. The player's bubble is always made visible here.
            Sprite iconSprite = null;

            if ( _currentLevel.DescriptionSet != null && !string.IsNullOrEmpty( iconName ) )
            {
                var icon = _currentLevel.DescriptionSet.GetIconByIconName( iconName );
                iconSprite = ( icon == null ) ? null : icon.Sprite;

                if( iconSprite == null )
                {
                    Debug.LogErrorFormat( "Level '{0}': missing icon '{1}' in assigned DescriptionSet '{2}'" , 
                            _currentLevel.LevelName , iconName , _currentLevel.DescriptionSet.name );
                    iconSprite = _theGameUI.MissingIconSprite;
                }
            }


            if ( theBrain.IsNeighbor )
            {
                _theGameUI.SetNeighborBubble( iconSprite );
                return;
            }

            if ( theBrain.IsMother )
            {
                _theGameUI.SetMotherBubble( iconSprite );
                return;
            }

            if ( theBrain.IsPlayer )
            {
                _theGameUI.SetWoodyBubble( iconSprite , autoShow: true );
            }
        }



        //------------------------------
        public IconDefinition GetIconByName ( string iconName )
        {

            // Null when the level has no DescriptionSet or the name is null or empty.
            IconDefinition iconDef = null;

            if ( _currentLevel.DescriptionSet != null && !string.IsNullOrEmpty( iconName ) )
            {
                iconDef = _currentLevel.DescriptionSet.GetIconByIconName( iconName );
            }


            return iconDef;
        }



        //------------------------------

        public string ResolveCategorizedText ( string textName , TextCategory category )
        {
            // String uses the generic key. Wrong tries the level-specific key and falls back to
            // the generic one. Description and With try a scene entity, then a level inventory
            // item. Hide looks at scene entities only. With and Hide fall back to the PrettyName
            // when their own text is empty.
            var categoryKey = category.ToKey();
            var smartLocalization = LanguageManager.Instance;
            string readableText = null;
            IDescribable theDescribable = null;

            switch ( category )
            {
                case TextCategory.String:
                    readableText = smartLocalization.GetTextValue( LocalizedKeyProvider.ToGenericKey( categoryKey , textName ) );
                    break;

                case TextCategory.Wrong:
                {
                    readableText = smartLocalization.GetTextValue( LocalizedKeyProvider.BuildKey( _currentLevel.LocalizedKey , categoryKey , textName ) );
                    if( string.IsNullOrEmpty( readableText ) )
                    {
                        // fall back to generic
                        readableText = smartLocalization.GetTextValue( LocalizedKeyProvider.ToGenericKey( categoryKey , textName ) );
                    }
                }
                    break;

                case TextCategory.Description:

                    theDescribable = GetEntityByName( textName );

                    if ( theDescribable == null )
                    {
                        theDescribable = _currentLevel.LevelData.GetInventoryItemByName( textName );
                    }

                    if ( theDescribable != null )
                    {
                        readableText = theDescribable.Description.DescriptionText;
                    }

                    break;

                case TextCategory.With:

                    theDescribable = GetEntityByName( textName );

                    if ( theDescribable == null )
                    {
                        theDescribable = _currentLevel.LevelData.GetInventoryItemByName( textName );
                    }

                    if ( theDescribable != null )
                    {
                        readableText = ( string.IsNullOrEmpty( theDescribable.Description.WithText ) ) ?
                            theDescribable.Description.PrettyName : theDescribable.Description.WithText;
                    }

                    break;

                case TextCategory.Hide:

                    theDescribable = GetEntityByName( textName );

                    if ( theDescribable != null )
                    {
                        readableText = ( string.IsNullOrEmpty( theDescribable.Description.HideText ) ) ?
                            theDescribable.Description.PrettyName : theDescribable.Description.HideText;
                    }

                    break;

                default:
                    return null; // error
            }

            // Empty results become null, so callers only need a null check.
            if ( !string.IsNullOrEmpty( readableText ) )
            {
                return readableText;
            }

            return null;
        }



        //------------------------------

        public void ShowTextBubbleOnEntity ( GameEntity target , TextCategory category , string textName )
        {
            // Nothing is shown when no text resolves.
            Debug.LogFormat("Logic.Display categorized Text On Entity[{0})] : {1}" , category.ToString() , textName );

            var readableText = ResolveCategorizedText( textName , category );
            if ( !string.IsNullOrEmpty( readableText ) )
            {
                ShowTextBubbleOnEntity( target , readableText );
            }
        }
        
        

        //------------------------------

        public void ShowTextBubbleOnEntity ( GameEntity target , string readableText )
        {
            // The bubble is created once per entity, attached to its "bubble" anchor and the game
            // camera, then reused.
            if ( target.TextBubble == null )
            {
                // prepare a new TextBubble and put it above the target entity
                target.TextBubble = _theGameUI.CreateTextBubble( null );
                
                var attachToWorldPos = target.TextBubble.GetComponent <AttachToWorldPosition>();
                if ( attachToWorldPos == null )
                {
                    attachToWorldPos = target.TextBubble.gameObject.AddComponent <AttachToWorldPosition>();
                }

                attachToWorldPos.SetAnchor( target.GetAnchorByTargetName( "bubble" ) );
                attachToWorldPos.SetAnchoredPosition( target.Position );
                attachToWorldPos.WorldCamera = _theGameCam.Camera;
            }


            target.TextBubble.SetText( readableText );
            target.TextBubble.Show();


            // The player's icon bubble is hidden so it does not overlap the text bubble.
            if ( target == thePlayerBrain.Entity )
            {
                _theGameUI.IsWoodyBubbleVisible = false;
            }
        }



        //------------------------------

        public void HideTextBubbleOnEntity ( GameEntity target )
        {
            if ( target.TextBubble != null )
            {
                target.TextBubble.Hide();
            }
        }



        //------------------------------

        public void SetStatusText ( string text )
        {
            _theGameUI.SetStatusText( text );
        }



        //------------------------------

        public void ShowProgressOnEntity ( GameEntity targetEntity , int progress , bool refreshHUDHead , Anchor anchor = null )
        {
            // Percent to fraction: 75 becomes 0.75.
            ShowProgressOnEntity( targetEntity , ( progress * 0.01f ) , refreshHUDHead , anchor );
        }



        //------------------------------

        public void ShowProgressOnEntity ( GameEntity targetEntity , float progress , bool refreshHUDHead , Anchor anchor = null )
        {
            // Entities without a ProgressDisplay are ignored. On first show the bar is pinned to
            // the given anchor, or to "progressbar" when none is given.
            if ( targetEntity.ProgressDisplay != null )
            {
                if ( !targetEntity.ProgressDisplay.IsVisible )
                {
                    targetEntity.ProgressDisplay.Show();
                    
                    if ( anchor == null )
                    {
                        anchor = targetEntity.GetAnchorByTargetName( "progressbar" );
                    }

                    targetEntity.PinWorldSpaceProgressBar(anchor, Vector3.zero);
                }
                
                targetEntity.ProgressDisplay.SetProgress( progress );



                // Optionally mirrors the value onto the HUD head of the neighbor, mother or
                // player.
                if ( refreshHUDHead )
                {
                    var actor = targetEntity as Actor;

                    if ( actor != null )
                    {
                        if( actor.Brain.IsNeighbor )
                        {
                            _theGameUI.SetNeighborProgress( progress );
                        }
                        else if( actor.Brain.IsMother )
                        {
                            _theGameUI.SetMotherProgress( progress );
                        }
                        else if( actor.Brain.IsWoody )
                        {
                            _theGameUI.SetWoodyProgress( progress );
                        }
                    }
                }

                // A value of 1 or more hides the bar right after setting it.
                if ( progress >= 1.0f )
                {
                    HideProgressOnEntity( targetEntity );
                }
            }
        }



        //------------------------------

        public void HideProgressOnEntity ( GameEntity targetEntity )
        {
            // A null entity is ignored.
            if ( targetEntity != null )
            {
                targetEntity.HideProgressDisplay();
            }
        }



        //------------------------------

        public void ShowNoiseLevelOnEntity ( GameEntity target,  int noiseLevel )
        {
            if( logTODO )
            {
                Debug.LogFormat("Logic.DisplayNoiseLevelOnEntity[{0})] : {1}" , target.WorldObjectName , noiseLevel );
            }
            
            // Goes through the integer percent overload, so noise level 40 shows as 0.4.
            ShowProgressOnEntity( target , noiseLevel , false , null );
        }



        //------------------------------

        public void HideNoiseLevelOnEntity ( GameEntity target )
        {
            HideProgressOnEntity( target );
        }



        //------------------------------

        public void SetScrollTargetX ( float x )
        {
            if( logTODO )
            {
                Debug.LogWarning( "TODO: LogicController.SetScrollTargetX()" );
            }
        }


        //------------------------------

        public void SetScrollTargetY ( float y )
        {
            if( logTODO )
            {
                Debug.LogWarning( "TODO: LogicController.SetScrollTargetY()" );
            }
        }



        //------------------------------

        public void MoveEntityToPosition ( GameEntity entity , Vector3 worldPosition )
        {
            entity.SetPosition( worldPosition );
        }



        //------------------------------

        public void MoveEntityToRoom ( GameEntity entity , LevelRoom targetRoom )
        {
            // Only a real room change is applied. The room anchor is used when the entity has a
            // hot region.
            if ( entity.CurrentRoom != targetRoom )
            {
                entity.SetCurrentRoom( targetRoom , /*notify*/ false , /*useRoomAnchor*/ (entity.GetHotRegion(true) != null ) );
            }
        }



        //------------------------------

        public void AddEntityToWorld ( GameEntity entity , LevelRoom roomToPutIn = null , int drawLayer = -1 , string animNameToPlay = null )
        {
            // The room is changed only when given, and the draw layer only when not -1. The entity
            // is then activated and unhidden. An unknown animation name falls back to the default
            // animation.
            if( entity == null )
            {
                return;
            }

            
            if ( roomToPutIn != null )
            {
                entity.SetCurrentRoom( roomToPutIn , /*notify*/ false , /*useRoomAnchor*/ false );
            }

            if ( drawLayer != -1 )
            {
                entity.SpriteOrderLayer = drawLayer;
            }

            entity.IsActiveInWorld = true;
            entity.IsHidden = false;

            if ( !string.IsNullOrEmpty( animNameToPlay ) )
            {
                var anim = entity.GetAnimByName( animNameToPlay );

                if ( anim == null )
                {
                    anim = entity.DefaultAnim;
                }

                if ( anim != null )
                {
                    entity.PlayAnim( anim );
                }
            }
        }



        //------------------------------

        public void RemoveEntityFromWorld ( GameEntity entity )
        {
            if ( entity == null )
            {
                Debug.LogError( "RemoveEntityFromWorld(): entity to remove is null.." );
                return;
            }

            // Only deactivates the entity; it stays in the hierarchy and in the name dictionaries.
            entity.IsActiveInWorld = false;
        }
        
        

        //------------------------------

        public LevelRoom GetRoomAt ( Vector3 worldPosition , out RoomRegion region )
        {
            // The first room whose bounds contain the point wins, and the region comes from that
            // room. Both are null when no room matches.
            foreach ( var room in GetAllRooms() )
            {
                if ( room.IsInsideRoomBounds( worldPosition ) )
                {
                    region = room.GetRoomRegionFromPosition( worldPosition );
                    return room;
                }
            }

            region = null;
            return null;
        }



        //------------------------------

        public void SetSpriteLayer ( GameEntity entity , int drawLayer )
        {
            Debug.LogFormat("Logic.SetEntityDrawLayer : {0}" , entity );

            if( logTODO )
            {
                Debug.LogWarning( "TODO: LogicController.SetEntityDrawLayer()" );
            }

            // Unlike AddEntityToWorld, -1 has no special meaning here and is stored as given.
            if ( entity == null )
            {
                return;
            }

            entity.SpriteOrderLayer = drawLayer;
        }
        


        //------------------------------

        public Combination GetFirstCombination( ICombinable ingredientA , ICombinable ingredientB )
        {
            // Same lookup either way; the first variant may return an invalid combination, the
            // second asks for valid ones only.
            return _theCombinationHandler.GetFirstCombinationUsingCombinables( ingredientA , ingredientB , validOnly: false );
        }
        


        //------------------------------

        public Combination GetFirstValidCombination( ICombinable ingredientA , ICombinable ingredientB )
        {
            return _theCombinationHandler.GetFirstCombinationUsingCombinables( ingredientA , ingredientB , validOnly: true );
        }
        


        //------------------------------

        public InventoryItem GetFirstCombinableInventoryItem( InventoryHandler inventory , ICombinable combinable )
        {
            // Returns the first inventory item with a valid combination against the combinable, or
            // null.
            foreach ( var invItem in inventory.GetContent() )
            {
                var combi = _theCombinationHandler.GetFirstCombinationUsingCombinables( combinable , invItem , true );
                if ( combi != null )
                {
                    return invItem;
                }
            }

            return null;
        }



        //------------------------------

        public List <InventoryItem> GetCombinableInventoryItems( InventoryHandler inventory , ICombinable combinable , bool validOnly = false )
        {
            // An item is added once per matching combination, so an item with two matches appears
            // twice.
            var result = new List <InventoryItem>();

            foreach ( var invItem in inventory.GetContent() )
            {
                var combiList = _theCombinationHandler.GetCombinationsUsingCombinables( combinable , invItem );
                foreach ( var combi in combiList )
                {
                    if( combi == null )
                    {
                        continue;
                    }

                    if ( !validOnly || !combi.IsInvalid )
                    {
                        result.Add( invItem );
                    }
                }
            }

            return result;
        }
        
        

        //------------------------------

        public void AddToContainer ( GameEntity container , InventoryItem item , int count )
        {
            Debug.LogFormat( "Logic.AddToContainer : {0}", container );

            container.Inventory.Add( item , count );
        }



        //------------------------------

        public int RemoveFromContainer ( GameEntity container , InventoryItem item , int count )
        {
            Debug.LogFormat( "Logic.RemoveFromContainer : {0}", container );

            return container.Inventory.Remove( item , count );
        }



        //------------------------------

        public bool CanStoreItem ( GameEntity container , InventoryItem item )
        {
            if( logTODO )
            {
                Debug.LogWarning( "TODO: LogicController.CanStoreItem()" );
            }

            // The player and the neighbor can always store an item. Any other container only if it
            // already holds at least one of it.
            var brain = container.GetComponent <ActorBrain>();

            if ( brain != null )
            {
                if ( brain.IsPlayer || brain.IsNeighbor )
                {
                    return true;
                }
            }
            
            return container.Inventory.GetCount( item ) > 0;
        }



        //------------------------------

        public ICombinable GetSceneReference ( Ingredient ingredient )
        {
            // The combination helpers below log an error and return null or false while no level
            // is initialized.
            if ( !CheckIsLevelInitialized() )
            {
                return null;
            }

            return _theCombinationHandler.GetSceneReference(ingredient);
        }
        


        //------------------------------
        
        public Ingredient GetFirstInventoryItemIngredient( Combination combi )
        {
            if ( !CheckIsLevelInitialized() )
            {
                return null;
            }

            return _theCombinationHandler.GetFirstInventoryItemIngredient( combi );
        }



        //------------------------------

        public Ingredient GetFirstEntityIngredient( Combination combi )
        {
            if ( !CheckIsLevelInitialized() )
            {
                return null;
            }

            return _theCombinationHandler.GetFirstEntityIngredient( combi );
        }



        //------------------------------

        public Ingredient GetFirstRoomIngredient( Combination combi )
        {
            if ( !CheckIsLevelInitialized() )
            {
                return null;
            }

            return _theCombinationHandler.GetFirstRoomIngredient( combi );
        }
        
        

        //------------------------------

        public void MakeCombination( Combination theCombi, ActorBrain theBrain , Vector3 offset )
        {
            if ( !CheckIsLevelInitialized() )
            {
                return;
            }

            _theCombinationHandler.MakeCombination( theBrain , theCombi , offset );
        }
        


        //------------------------------

        public ICombinable GetCombineResult ( Combination combi )
        {
            if ( !CheckIsLevelInitialized() )
            {
                return null;
            }
            
            return _theCombinationHandler.GetCombineResult( combi );
        }



        //------------------------------

        public JobBase UseGameEntity ( GameEntity theEntity , Vector3 position )
        {
            if ( !CheckIsLevelInitialized() )
            {
                return null;
            }

            
            // An inactive entity is replaced by its first active alternative; when none is active
            // there is nothing to use.
            theEntity = GetActiveEntityOrAlternative( theEntity );
            if ( theEntity == null )
            {
                return null;
            }



            // A single-ingredient combination becomes a CombineJob at the given position; null
            // when none exists.
            var combi = _theCombinationHandler.GetFirstCombinationUsingSingleCombinable( theEntity );

            if ( combi != null )
            {
                return CombineJob.Create( combi , position );
            }

            return null;
        }



        //------------------------------

        public JobBase UseInventoryItem ( InventoryItem theInvItem , Vector3 position )
        {
            if ( !CheckIsLevelInitialized() )
            {
                return null;
            }

            if ( theInvItem == null )
            {
                return null;
            }


            var combi = _theCombinationHandler.GetFirstCombinationUsingSingleCombinable( theInvItem );

            if ( combi != null )
            {
                return CombineJob.Create( combi , position );
            }

            return null;
        }



        //------------------------------

        public bool CombineInventoryItems ( ActorBrain theBrain , InventoryItem invItemA , InventoryItem invItemB , Vector3 position , out string errorText )
        {
            // Runs the combination right away instead of returning a job. An invalid combination
            // returns false with errorText set to its name; every other failure leaves errorText
            // empty.
            errorText = string.Empty;

            if ( !CheckIsLevelInitialized() )
            {
                return false;
            }


            if ( invItemA == null || invItemB == null )
            {
                return false;
            }

            var combi = _theCombinationHandler.GetFirstCombinationUsingCombinables( invItemA , invItemB , false );

            if ( combi != null )
            {
                if ( combi.IsInvalid )
                {
                    errorText = combi.CombinationName;
                    return false;
                }
                else
                {
                    _theCombinationHandler.MakeCombination( theBrain , combi , position );
                    return true;
                }
            }
            
            return false;
        }



        //------------------------------

        public JobBase CombineInventoryItemWithRoom ( InventoryItem invItem , LevelRoom room , Vector3 position , out string errorText )
        {
            // Returns a job instead of combining directly; an invalid combination gives null and
            // its name in errorText.
            errorText = string.Empty;

            if ( !CheckIsLevelInitialized() )
            {
                return null;
            }


            if ( invItem == null || room == null )
            {
                return null;
            }

            var combi = _theCombinationHandler.GetFirstCombinationUsingCombinables( invItem , room , false );

            if ( combi != null )
            {
                if ( combi.IsInvalid )
                {
                    errorText = combi.CombinationName;
                    return null;
                }
                else
                {
                    return CombineJob.Create( combi , position );
                }
            }
            
            return null;
        }



        //------------------------------

        public JobBase CombineInventoryItemWithGameEntity ( InventoryItem invItem , GameEntity entity , Vector3 position , out string errorText )
        {
            errorText = string.Empty;

            if ( !CheckIsLevelInitialized() )
            {
                return null;
            }


            // The entity is swapped for its active alternative before the null check; the lookup
            // passes the entity first and the item second.
            entity = GetActiveEntityOrAlternative( entity );

            if ( invItem == null || entity == null )
            {
                return null;
            }


            var combi = _theCombinationHandler.GetFirstCombinationUsingCombinables( entity , invItem , false );

            if ( combi != null )
            {
                if ( combi.IsInvalid )
                {
                    errorText = combi.CombinationName;
                    return null;
                }
                else
                {
                    return CombineJob.Create( combi , position );
                }
            }
            
            return null;
        }



        //------------------------------


        public void ShowComboSuccess ( bool success )
        {
            // Only a failure while the inventory panel is visible and not empty shows the combine
            // hint bubble.
            if ( ( !success ) && _theGameUI.IsInventoryPanelVisible && !_theGameUI.Inventory.IsEmpty )
            {
                _theGameUI.IsCombineBubbleVisible = true;
            }
        }

        

        //------------------------------
        
        public void SetInputState ( InputState newState )
        {
            theInputCtrl.SetState( newState );
        }



        //------------------------------

        public bool TriggerTutorial( TutorialID id , bool setCompleted = true )
        {
            // Tutorials show only when user options set a tutorial level above 0, or when an
            // active debugger enforces them. Level 1 asks user data whether the tutorial is
            // completed (recording it when setCompleted); level 2 and up shows every time.
            var alreadyCompleted = true;

            if ( UserDataController.HasInstance && UserDataController.Instance.CurrentOptions.TutorialLevel > 0 )
            {
                alreadyCompleted = UserDataController.Instance.CheckTutorialCompleted( id , setCompleted );

                if ( UserDataController.Instance.CurrentOptions.TutorialLevel > 1 )
                {
                    alreadyCompleted = false;
                }
            }
            else if( tutorialDebugger != null && tutorialDebugger.isActiveAndEnabled )
            {
                alreadyCompleted = !tutorialDebugger.EnforceTutorials;
            }


            if ( !alreadyCompleted )
            {
                Debug.LogFormat( "Showing Tutorial {0}" , id );

                // When showing, the zoom is reset. Habits, Avoid and Beating open the trick cam;
                // any other tutorial except Alert closes a running one. Returns true when the
                // screen was shown.
                _theGameCam.ZoomReset();


                if( ( id == TutorialID.Habits) || ( id == TutorialID.Avoid ) || ( id == TutorialID.Beating ) )
                {
                    ActivateTrickCam();
                }
                else if( _theGameCam.IsTrickCamActive && ( id != TutorialID.Alert) )
                {
                    DeactivateTrickCam();
                }
                
                

                _theGameUI.ShowTutorialScreen( id );
            }


            return !alreadyCompleted;
        }



        //------------------------------

        public void SetGameCamFocus ( IFocusable focusTarget , bool backupPrevious = false )
        {
            // Null restores the backed-up focus. Refocusing the current target does nothing, and
            // the previous targets are backed up only on request.
            if ( focusTarget == null )
            {
                _theGameCam.RestoreFocusTargets();
                return;
            }


            if ( focusTarget.Transform == _theGameCam.FocusTarget )
            {
                return;
            }

            if ( backupPrevious )
            {
                _theGameCam.BackupFocusTargets();
            }

            _theGameCam.SetFocusTarget( focusTarget );
        }



        //------------------------------

        public void RestoreGameCamFocus()
        {
            // If restoring leaves no focus target, focus falls back to the player.
            _theGameCam.RestoreFocusTargets();


            if ( _theGameCam.FocusTarget == null )
            {
                SetGameCamFocus( ( thePlayerBrain != null ) ? thePlayerBrain.Entity : GetPlayer() );
            }
        }



        //------------------------------

        public bool IsTrickCamReady
        {
            get
            {
                return _isTrickCamReady;
            }

            set
            {
                // Every change refreshes the state machine's HUD, once a machine exists.
                _isTrickCamReady = value;

                if ( _stateMachine != null )
                {
                    _stateMachine.RefreshHUD();
                }
            }
        }



        //------------------------------

        public void ToggleTrickCam ( bool userInitiated , IFocusable focusable = null )
        {
            // Closing a trick cam the user opened clears the user flag and forces the close;
            // closing a system-opened one goes through the normal DeactivateTrickCam.
            if ( _theGameCam.IsTrickCamActive )
            {
                if ( userInitiated )
                {
                    _theGameCam.ClearUserTrickCamFlag();
                    DeactivateAnyTrickCam();
                }
                else
                {
                    DeactivateTrickCam();
                }
            }
            else
            {
                ActivateTrickCam( focusable );

                if ( userInitiated )
                {
                    _theGameCam.SetUserTrickCamFlag();
                }
            }
        }



        //------------------------------

        public void ToggleZoomCam ()
        {
            // Toggles between the default zoom and zoomed-out over 0.1 s.
            if ( _theGameCam.IsZoomed )
            {
                _theGameCam.ZoomReset( 0.1f , IsMouseControlled );
            }
            else
            {
                _theGameCam.ZoomOut( 0.1f );
            }
        }



        //------------------------------

        public void ResetGameCam()
        {
            // Resets zoom and forces any trick cam closed, the user's included.
            if ( _theGameCam.IsZoomed )
            {
                _theGameCam.ZoomReset();
            }


            DeactivateAnyTrickCam();
        }



        //------------------------------

        public void TogglePauseScreen()
        {
            // Ignored before a level is initialized and while the intro screen, end screen or a
            // message box is shown.
            if( !_isCurrentLevelInitialized || _theGameUI.IsLevelIntroScreenVisible || _theGameUI.IsLevelEndScreenVisible || _theGameUI.CurrentMessageBox != null )
            {
                return;
            }

            if( _theGameUI.IsLevelPauseScreenVisible )
            {
                // Opening only shows the screen; the pause itself happens in HandleScreenOpened
                // when the screen blocks.
                _theGameUI.HideLevelPauseScreen();
                UnPauseGame();
            }
            else
            {
                _theGameUI.HideAllScreens();
                _theGameUI.ShowLevelPauseScreen();
            }
        }



        //------------------------------

        public void SetMotherPausedForTrickCam ( bool pauseFlag )
        {
            // Only changes the mother when her state differs; the flag is stored either way.
            var mother = GetActorBrainByName( "mother" );
            if ( mother != null && mother.IsPaused != pauseFlag )
            {
                mother.IsPaused = pauseFlag;
            }

            _isMotherPausedByTrickCam = pauseFlag;
        }



        //------------------------------

        public void ActivateTrickCam( IFocusable focusable = null )
        {
            // Without a target the trick cam goes to the neighbor's room focus anchor, or to the
            // neighbor camera when the room has none. This needs a "neighbor" actor.
            if( focusable == null )
            {
                var neighbor = GetActorByName( "neighbor" );
                var focusRoom = neighbor.CurrentRoom;

                if( focusRoom != null && focusRoom.FocusAnchor != null )
                {
                    _theGameCam.StartTrickCam( focusRoom.FocusAnchor.Transform);
                }
                else
                {
                    _theGameCam.StartNeighborTrickCam();
                }
            }
            else if ( focusable is Actor )
            {
                // Neighbor and mother get their own trick cams; any other actor or focusable is
                // followed by its transform.
                var brain = ( focusable as Actor ).Brain;

                if ( brain != null && brain.IsNeighbor )
                {
                    _theGameCam.StartNeighborTrickCam();
                }
                else if ( brain != null &&  brain.IsMother )
                {
                    _theGameCam.StartMotherTrickCam();
                }
                else
                {
                    _theGameCam.StartTrickCam  ( focusable.Transform );
                }
            }
            else
            {
                _theGameCam.StartTrickCam( focusable.Transform );
            }
        }



        //------------------------------

        public void DeactivateAnyTrickCam()
        {
            DeactivateTrickCam( null , true );
        }



        //------------------------------

        public void DeactivateTrickCam()
        {
            DeactivateTrickCam( null , false );
        }



        //------------------------------

        public void DeactivateTrickCam(ActorBrain jobSystemBrain, bool force = false)
        {
            // Stops when forced, when the trick cam was not opened by the user, or when no brain
            // is given. Only a call with a brain leaves a user-opened trick cam running, and both
            // parameterless variants pass null, so they always stop.
            if ( force || !_theGameCam.IsUserInitiatedTrickCam || ( jobSystemBrain == null ) )
            {
                _theGameCam.StopTrickCam();
                SetMotherPausedForTrickCam( false );
                // The mother and the player are unpaused, and in gamepad play the hot entity is
                // dropped so the next tick finds it again.
                thePlayerBrain.IsPaused = false;

                if ( !IsMouseControlled )
                {
                    _hotEntity = null;
                }
            }
        }



        //------------------------------

        public void SetHotEntity ( GameEntity newHotEntity )
        {
            // A change sends LeaveHotZone for the old entity, then EnterHotZone for the new one,
            // and raises OnHotEntityChanged.
            if ( newHotEntity != _hotEntity )
            {
                _stateMachine.Notify( ControlState.StateEventType.LeaveHotZone );
                _hotEntity = newHotEntity;
                _stateMachine.Notify( ControlState.StateEventType.EnterHotZone );
                OnHotEntityChanged?.Invoke( _hotEntity );
            }
        }



        //------------------------------

        public void RefreshHotEntity()
        {
            // Hot entity starts as cleared. It stays cleared, and the hot entity is dropped, when
            // the player brain is missing or paused.
            var entityCleared = true;
            var prevHotEntity = _hotEntity;

            if( thePlayerBrain != null && !thePlayerBrain.IsPaused )
            {
                // While the player is inside another entity (its parent), that entity is hot;
                // being hidden there also sends InHideOut.
                var parentEntity = thePlayerBrain.Entity.ParentEntity;

                if ( parentEntity != null )
                {
                    _hotEntity = parentEntity;
                    entityCleared = false;
                    
                    if( thePlayerBrain.Entity.IsHidden )
                    {
                        _stateMachine.Notify( ControlState.StateEventType.InHideOut );
                    }
                }
                else
                {
                    var room = thePlayerBrain.CurrentRoom;
                    // Otherwise the hot entity is the hot region under the player's position in
                    // the current room.
                    var entity = (room != null) ? room.GetRegionEntityFromPosition( thePlayerBrain.Entity.Position , RegionHandler.RegionTypeTag.HotRegion ) : null;

                    if ( _hotEntity != null )
                    {
                        if ( ( entity == null ) || ( entity != _hotEntity ) )
                        {
                            _stateMachine.Notify( ControlState.StateEventType.LeaveHotZone );
                        }
                    }

                    if ( entity != null )
                    {
                        entityCleared = false;

                        if ( entity != _hotEntity )
                        {
                            _stateMachine.Notify( ControlState.StateEventType.LeaveHotZone );
                            _hotEntity = entity;
                            _stateMachine.Notify( ControlState.StateEventType.EnterHotZone );
                        }

                        // UnHidden is sent whenever the entity under the player is not hidden.
                        if( !entity.IsHidden )
                        {
                            _stateMachine.Notify( ControlState.StateEventType.UnHidden );
                        }

                        
                        // Portals are classified first. A locked end-game portal sends AtEndGame,
                        // stairs send the back or front variant, then the back, left and right
                        // door variants in that order; for example, stairs with ToBack send
                        // AtStairsBack.
                        var flagToBack = entity.GetFlag( EntityFlag.ToBack );

                        if ( entity.IsPortal )
                        {
                            if ( entity.IsLocked && entity.GetFlag( EntityFlag.EndGame ) )
                            {
                                _stateMachine.Notify( ControlState.StateEventType.AtEndGame );
                            }
                            else if ( entity.GetFlag( EntityFlag.Stairs ) )
                            {
                                _stateMachine.Notify( flagToBack ? ControlState.StateEventType.AtStairsBack : ControlState.StateEventType.AtStairsFront );
                            }
                            else if ( flagToBack )
                            {
                                _stateMachine.Notify( ControlState.StateEventType.AtDoorBack  );
                            }
                            else if ( entity.GetFlag( EntityFlag.ToLeft ) )
                            {
                                _stateMachine.Notify( ControlState.StateEventType.AtDoorLeft );
                            }
                            else if ( entity.GetFlag( EntityFlag.ToRight ) )
                            {
                                _stateMachine.Notify(ControlState.StateEventType.AtDoorRight);
                            }
                        }
                        else if ( entity.GetFlag( EntityFlag.HideOut ) )
                        {
                            if ( flagToBack )
                            {
                                _stateMachine.Notify( ControlState.StateEventType.AtHideOutBack );
                            }
                            else if ( entity.GetFlag( EntityFlag.ToFront ) )
                            {
                                _stateMachine.Notify( ControlState.StateEventType.AtHideOutFront );
                            }
                            else if ( entity.GetFlag( EntityFlag.ToLeft ) )
                            {
                                _stateMachine.Notify( ControlState.StateEventType.AtHideOutLeft );
                            }
                            else if ( entity.GetFlag( EntityFlag.ToRight ) )
                            {
                                _stateMachine.Notify( ControlState.StateEventType.AtHideOutRight );
                            }
                            else
                            {
                                _stateMachine.Notify( ControlState.StateEventType.AtHideOut );
                            }
                        }
                        else if ( entity.GetFlag( EntityFlag.Container ) )
                        {
                            _stateMachine.Notify( ControlState.StateEventType.AtContainer );
                        }
                        else if ( entity.GetFlag( EntityFlag.MiniGame ) )
                        {
                            _stateMachine.Notify( ControlState.StateEventType.AtObjectMiniGame );
                        }
                        else if ( entity.GetFlag( EntityFlag.SingleUse ) )
                        {
                            _stateMachine.Notify( ControlState.StateEventType.AtSingleUse );
                        }
                        else if ( entity.GetFlag( EntityFlag.EndGame ) )
                        {
                            _stateMachine.Notify( ControlState.StateEventType.AtEndGame );
                        }
                        else
                        {
                            if ( entity.GetFlag( EntityFlag.RoomAlarm ) )
                            {
                                _stateMachine.Notify( ControlState.StateEventType.NotNearObject );
                            }
                            else
                            {
                                _stateMachine.Notify( ControlState.StateEventType.AtObject );
                            }
                        }
                    }
                    else
                    {
                        // No hot region under the player sends NotNearObject.
                        _stateMachine.Notify( ControlState.StateEventType.NotNearObject );
                    }
                }
            }

            if ( entityCleared )
            {
                _hotEntity = null;
            }

            // On a change the player bubble shows the new hot entity's icon, or is cleared, and
            // the change event fires.
            if ( _hotEntity != prevHotEntity )
            {
                if( entityCleared )
                {
                    ClearActorBubble( thePlayerBrain );
                }
                else
                {
                    SetActorBubble( thePlayerBrain , _hotEntity.Icon );
                }

                OnHotEntityChanged?.Invoke( _hotEntity );
            }
        }



        //------------------------------

        public void TriggerControlStateEvent ( ControlState.StateEventType evt , float value = 0f )
        {
            // Entering a room with a sleeping enemy asks for the Sneak tutorial.
            if ( evt == ControlState.StateEventType.InRoom )
            {
                if ( thePlayerBrain.CurrentRoom.HasSleepingEnemy )
                {
                    TriggerTutorial( TutorialID.Sneak );
                }
            }
            else if ( evt == ControlState.StateEventType.NoJob )
            {
                // In mouse mode, finishing all jobs unlocks the status text that HandleMouseClick
                // locked and rebuilds the hover text.
                if ( IsMouseControlled )
                {
                    if ( _theGameUI.GetStatusTextLock() )
                    {
                        _theGameUI.SetStatusTextLock( false );

                        if ( _theHoverInfo != null )
                        {
                            _theHoverInfo.RefreshHoverInfo();
                        }
                    }
                }
            }


            // The state machine gets the event before outside listeners.
            if ( _stateMachine != null )
            {
                _stateMachine.Notify( evt , value );
            }

            OnControlStateEvent?.Invoke( evt , value );
        }



        //------------------------------

        private void HandleControlStateChanged ( ControlState newState )
        {
            if ( logStateSwitches )
            {
                Debug.Log( "HandleControlStateChange: " + newState.name );
            }


            // Every state change refreshes the HUD so prompts match the new state.
            _stateMachine.RefreshHUD();
        }



        //------------------------------

        private void HandleScreenOpened ( ScreenHandler screen )
        {
            if ( _isCurrentLevelInitialized )
            {
                // Only blocking screens pause, and only while a level is initialized and not
                // already paused. Intro, end and tutorial screens keep sound effects playing.
                if ( screen.IsBlocking )
                {
                    var dontCache = ( screen is LevelIntroScreen ) || ( screen is LevelEndScreen ) || ( screen is TutorialScreen );

                    if ( !IsPaused ) 
                    {
                        PauseGame( muteAudio: !dontCache );
                    }
                }
            }
        }



        //------------------------------

        private void HandleScreenClosed ( ScreenHandler screen )
        {
            // Closing a tutorial always resumes the game.
            if ( screen is TutorialScreen )
            {
                UnPauseGame();
                return;
            }


            if ( screen is LevelPauseScreen )
            {
                var gameUI = GameUI.Instance;

                // Closing the pause screen resumes play unless its options screen is now open.
                if ( !gameUI.IsLevelPauseOptionScreenVisible )
                {
                    UnPauseGame();
                }
            }
        }

        

        //------------------------------

        void HandleOutroVideoFinished()
        {
            // Assigning null removes every finished-video handler. The outro is marked watched and
            // saved before the startup scene loads.
            VideoScreen.OnVideoFinished = null;
            VideoScreen.IsVisible = false;

            if ( UserDataController.HasInstance )
            {
                UserDataController.Instance.CurrentSaveGameData.HasWatchedOutro = true;
                UserDataController.Instance.SaveSaveGameData();
            }

            if ( SceneController.HasInstance )
            {
                SceneController.Instance.LoadStartupScene();
            }
        }

        

        //------------------------------

        private void HandleHotEntityChanged ( GameEntity newHot )
        {
            if ( newHot != null )
            {
                // A search mini-game entity with an empty inventory shows the Container tutorial
                // instead of its own.
                if ( ( newHot.Tutorial == TutorialID.MinigameSearch ) && ( newHot.Inventory != null ) && ( newHot.Inventory.IsEmpty ) )
                {
                    TriggerTutorial( TutorialID.Container );
                    return;
                }

                if ( newHot.Tutorial != TutorialID.None )
                {
                    TriggerTutorial( newHot.Tutorial );
                }
            }
        }



        //------------------------------

        private bool CheckIsLevelInitialized()
        {
            // Logs an error and returns false while no level is initialized.
            if( !_isCurrentLevelInitialized )
            {
                Debug.LogErrorFormat( "LogicController: usage while still being uninitialized detected..." );
                return false;
            }


            return true;
        }



        //------------------------------

        private static void PauseTime()
        {
            // Pausing freezes scaled time for the whole game, not just this controller.
            Time.timeScale = PauseTimeScale;
        }



        //------------------------------

        private static void UnPauseTime()
        {
            Time.timeScale = 1.0f;
        }

        

        //------------------------------
        
        private class MouseHoverInfo
        {
            /// <summary>
            /// Snapshot of what the mouse points at. RefreshHoverInfo rebuilds it, and
            /// HandleMouseClick, RefreshMouseCursor and BuildHoverText read it. The logic reference
            /// reaches into the controller's private fields.
            /// </summary>
            private LogicController logic;
            private InventoryHUDPanel inventoryPanel;
            private Camera gameCam;

            /// <summary>
            /// For a portal in the player's room, this is the room on the other side.
            /// </summary>
            public LevelRoom   HoveredRoom;
            public RoomRegion  HoveredRegion;
            public InventoryItem HoveredInvItem;
            public InventoryItem SelectedInvItem;
            /// <summary>
            /// Set by Update on any mouse press and cleared by HandleMouseClick after it clears the
            /// selected item.
            /// </summary>
            public bool        WasMouseButtonPressed;
            /// <summary>
            /// While true, clicks are ignored and the cursor is left as it is.
            /// </summary>
            public bool        IsInvalid;
            public bool        IsUIHovered;
            public bool        IsInvItemDragged;
            public bool        CanUseHoveredEntity;
            public bool        IsPortalHovered;
            public bool        IsNotCombinable;

            /// <summary>
            /// Set through RefreshHoveredEntity from click regions, and cleared whenever UI is
            /// hovered.
            /// </summary>
            public GameEntity _hoveredEntity;



            //------------------------------

            public MouseHoverInfo ( LogicController logic )
            {
                this.logic = logic;
                
                inventoryPanel = logic.TheGameUI.InventoryPanel;
            }



            //------------------------------

            public GameEntity HoveredEntity
            {
                get { return _hoveredEntity; }
            }



            //------------------------------

            public bool IsFLoorHovered
            {
                // A hovered room region that is not a wall counts as floor.
                get { return ( HoveredRegion != null ) && ( ! HoveredRegion.IsWall ); }
            }



            //------------------------------

            public bool IsOtherRoomHovered
            {
                // Any hovered room other than the player's current room.
                get { return ( HoveredRoom != null ) && ( HoveredRoom != logic.thePlayerBrain.CurrentRoom ); }
            }
            


            //------------------------------
            
            public bool IsHoveredEntityInPlayerRoom
            {
                get { return _hoveredEntity != null && ( _hoveredEntity.CurrentRoom == logic.thePlayerBrain.CurrentRoom ); }
            }


            
            //------------------------------

            public bool IsInvItemHovered
            {
                // True only for an inventory slot under the pointer.
                get { return ( IsUIHovered && ( HoveredInvItem != null ) ); } 
            }



            //------------------------------

            public Vector3 CalcMouseWorldPos()
            {
                // Needs the game camera; without one, .Value on the null result throws. The z
                // value is dropped by the Vector2 cast.
                var mouseScreenPos = Input.mousePosition;
                
                var worldPos = logic._theGameCam?.Camera.ScreenToWorldPoint( mouseScreenPos );
                return (Vector2)worldPos.Value;
            }



            //------------------------------

            public void RefreshHoveredEntity ( GameEntity entity )
            {
                // Ignored while paused or in a mini-game; otherwise the entity is stored, the info
                // rebuilt, and the hover marked valid.
                if ( logic._isPaused || logic.IsMiniGameRunning )
                {
                    return;
                }

                _hoveredEntity = entity;
                RefreshHoverInfo();
                IsInvalid = false;
            }



            //------------------------------

            public void RefreshHoverInfo()
            {
                // Inventory state is read first. A hovered slot or any other UI under the pointer
                // clears all world hover data.
                var invPanel = inventoryPanel;
                
                var hoveredWorldPos = CalcMouseWorldPos();
                
                SelectedInvItem = invPanel.SelectedItem;
                HoveredInvItem = invPanel.GetMouseHoveredItem();

                IsInvItemDragged = invPanel.IsItemBeingDragged && SelectedInvItem != null;
                IsUIHovered = ( HoveredInvItem != null );


                if ( !IsUIHovered )
                {
                    IsUIHovered = InputController.IsPointOverUI( (Vector2)Input.mousePosition );
                }


                if ( IsUIHovered )
                {
                    _hoveredEntity = null;
                    HoveredRoom = null;
                    HoveredRegion = null;
                    CanUseHoveredEntity = false;
                    IsPortalHovered = false;
                }
                else
                {
                    // The room comes from the hovered entity, or from the mouse position through
                    // GetRoomAt, which also fills HoveredRegion.
                    HoveredRoom = ( _hoveredEntity != null ) ? _hoveredEntity.CurrentRoom : logic.GetRoomAt( hoveredWorldPos , out HoveredRegion );
                }


                if( _hoveredEntity == null )
                {
                    CanUseHoveredEntity = false;
                    IsPortalHovered = false;
                }
                else if( _hoveredEntity.IsFloor )
                {
                    // A floor entity is usable only when it has a pretty name.
                    CanUseHoveredEntity = !string.IsNullOrEmpty( _hoveredEntity.PrettyName );
                    IsPortalHovered = false;
                }
                else if( _hoveredEntity.IsPortal )
                {
                    // A portal in the player's room points at its target room. A portal with no
                    // room is not treated as hovered, and portals are never used directly.
                    var playerRoom = logic.thePlayerBrain.CurrentRoom;

                    if( HoveredRoom == playerRoom )
                    {
                        HoveredRoom = ( _hoveredEntity as Portal ).TargetRoom;
                    }

                    IsPortalHovered = ( HoveredRoom != null );
                    CanUseHoveredEntity = false;
                }
                else if( _hoveredEntity.IsLevelExit )
                {
                    // A level exit is usable and, when it sits in the player's room, also points
                    // at its target room.
                    HoveredRoom = _hoveredEntity.CurrentRoom;
                    var playerRoom = logic.thePlayerBrain.CurrentRoom;

                    if( HoveredRoom == playerRoom )
                    {
                        HoveredRoom = ( _hoveredEntity as LevelExit ).TargetRoom;
                    }

                    IsPortalHovered = false;
                    CanUseHoveredEntity = true;
                }
                else
                {
                    IsPortalHovered = false;
                    CanUseHoveredEntity = true;
                    HoveredRoom = _hoveredEntity.CurrentRoom;
                }

                // The status line follows the hover unless a click has locked it.
                if( !logic._theGameUI.GetStatusTextLock() )
                {
                    logic._theGameUI.SetStatusText( logic.BuildHoverText( this ) );
                }
            }
        }



        //------------------------------

        // called by the gui buildin click regions
        public void HandleMouseClick( PointerEventData evtData , UnityEngine.Object data = null )
        {
            // Ignored until the hover info is valid. The right button means sneak, and the hovered
            // entity becomes the hot entity.
            if ( !_theHoverInfo.IsInvalid )
            {
                Command cmd = null;
                thePlayerMoveCtrl.ShouldSneak = ( evtData.button == PointerEventData.InputButton.Right );

                SetHotEntity( _theHoverInfo.HoveredEntity );

                LevelRoom roomToApproach = null;
                if ( _theHoverInfo.CanUseHoveredEntity )
                {
                    roomToApproach = _theHoverInfo.HoveredEntity.CurrentRoom;

                    // For a usable entity, a selected inventory item always means combine.
                    if ( _theHoverInfo.SelectedInvItem != null )
                    {
                        cmd = CombineObjectsCommand.Create( _theHoverInfo.HoveredEntity , _theHoverInfo.SelectedInvItem , Vector3.zero , null , thePlayerMoveCtrl.ShouldSneak );
                    }
                    else if ( _theHoverInfo.HoveredEntity.GetFlag( EntityFlag.EndGame ) && _theHoverInfo.HoveredEntity is LevelExit )
                    {
                        var assembler = _theHoverInfo.HoveredEntity as LevelExit;
                        var text = ( assembler.Description != null ) ? assembler.Description.DescriptionText : string.Empty;

                        // A locked end-game exit, or one without a portal, is used itself; an
                        // unlocked one with a portal sends the player through that portal.
                        if ( assembler.IsLocked || ( assembler.ExitPortal == null ) )
                        {
                            cmd = UseObjectCommand.Create( assembler , null , thePlayerMoveCtrl.ShouldSneak , silent: false );
                        }
                        else // it's unlocked and there's a portal setup to go, so walk it
                        {
                            cmd = UseObjectCommand.Create( assembler.ExitPortal , null , thePlayerMoveCtrl.ShouldSneak , silent: false );
                        }
                    }
                    else if ( _theHoverInfo.HoveredEntity.GetFlag( EntityFlag.SingleUse ) )
                    {
                        // Single-use entities are combined with no item.
                        cmd = CombineObjectsCommand.Create( _theHoverInfo.HoveredEntity , null , Vector3.zero , null , thePlayerMoveCtrl.ShouldSneak );
                    }
                    else  if ( _theHoverInfo.HoveredEntity.IsHideout && ( thePlayerBrain.Entity.ParentEntity == _theHoverInfo.HoveredEntity ) )
                    {
                        // Clicking the hideout the player is already inside approaches it instead
                        // of using it again.
                        cmd = ApproachObjectCommand.Create( _theHoverInfo.HoveredEntity , (string)null , thePlayerMoveCtrl.ShouldSneak );
                    }
                    else
                    {
                        cmd = UseObjectCommand.Create( _theHoverInfo.HoveredEntity , null , thePlayerMoveCtrl.ShouldSneak , silent: true );
                    }
                }
                else if ( _theHoverInfo.IsFLoorHovered )
                {
                    var hoveredWorldPos = _theHoverInfo.CalcMouseWorldPos();
                    // Only the mouse X is kept for the walk target; y is set to 0.
                    hoveredWorldPos.y = 0;



                    roomToApproach = _theHoverInfo.HoveredRoom;


                    // On floor that allows it, a selected item is combined with the room's floor
                    // entity; otherwise the player walks to the spot.
                    if( roomToApproach.AllowFloorCombine && _theHoverInfo.SelectedInvItem != null )
                    {
                        cmd = CombineObjectsCommand.Create( roomToApproach.FloorEntity, _theHoverInfo.SelectedInvItem , Vector3.zero , null , thePlayerMoveCtrl.ShouldSneak );
                    }
                    else
                    {
                        cmd = GotoPositionCommand.Create( roomToApproach , hoveredWorldPos , null , stopAtDoor: false, sneaking: thePlayerMoveCtrl.ShouldSneak );
                    }
                }
                else if ( _theHoverInfo.IsPortalHovered || _theHoverInfo.IsOtherRoomHovered )
                {
                    var hoveredWorldPos = _theHoverInfo.CalcMouseWorldPos();
                    hoveredWorldPos.y = 0;
                    roomToApproach = _theHoverInfo.HoveredRoom;
                    // Clicking a portal or another room walks into that room, not to the clicked point.
                    cmd = GotoPositionCommand.Create( roomToApproach , hoveredWorldPos , null , stopAtDoor: true , sneaking: thePlayerMoveCtrl.ShouldSneak );
                }
                else if ( _theHoverInfo.SelectedInvItem != null )
                {
                    // A selected item with nothing to use it on plays the interrupt jingle.
                    PlaySoundFx( JingleType.ActionInterrupt );
                }



                if ( cmd != null )
                {
                    // The hover text for this click is written and then locked, so it stays until
                    // the NoJob event unlocks it.
                    _theGameUI.SetStatusTextLock( false );

                    _instance._theGameUI.SetStatusText( _instance.BuildHoverText( _theHoverInfo ) );
                    _theGameUI.SetStatusTextLock( true );

                    thePlayerBrain.HandleTriggerCommand( cmd );
                }

                // A latched press clears the inventory selection after the click, whether or not a
                // command was issued.
                if ( _theHoverInfo.WasMouseButtonPressed )
                {
                    GameUI.Instance.SetSelectedInventoryItem( null );
                    _theHoverInfo.WasMouseButtonPressed = false;
                }
            }
        }



        //------------------------------

        public void HandleSimulatedMouseDrop ( PointerEventData evtData )
        {
            // Hooked to the input controller's drag end in mouse mode. An inventory slot dropped
            // on floor that allows combining gets its raycast retargeted to the floor entity's
            // ClickRegion and is passed to HandleMouseDrop.
            if ( !evtData.used )
            {
                if( evtData.pointerDrag != null )
                {
                    var inventoryHUDSlotHandler = evtData.pointerDrag.GetComponent <InventoryHUDSlotHandler> ();
                    
                    if( inventoryHUDSlotHandler != null )
                    {
                        if ( _theHoverInfo.IsFLoorHovered && _theHoverInfo.HoveredRoom.AllowFloorCombine )
                        {
                            var clickRegion = _theHoverInfo.HoveredRoom.FloorEntity.GetComponentInChildren <ClickRegion>();
                            
                            if ( clickRegion != null )
                            {
                                var raycastResult = evtData.pointerCurrentRaycast;
                                raycastResult.gameObject = clickRegion.gameObject;
                                evtData.pointerCurrentRaycast = raycastResult;
                                HandleMouseDrop( evtData );
                            }
                        }
                    }
                }
            }
        }



        //------------------------------

        public void HandleMouseDrop ( PointerEventData evtData )
        {
            // The drop target is the valid raycast object, else the pointer-enter object. Only a
            // ClickRegion with an entity counts as a click. Use() marks the event consumed, so a
            // later simulated drop skips it.
            if ( !evtData.used )
            {
                if( evtData.pointerDrag != null )
                {
                    var inventoryHUDSlotHandler = evtData.pointerDrag.GetComponent <InventoryHUDSlotHandler> ();
                    
                    if( inventoryHUDSlotHandler != null )
                    {
                        var item = inventoryHUDSlotHandler.Item;
                        var pointerObj = evtData.pointerCurrentRaycast.isValid ? evtData.pointerCurrentRaycast.gameObject : evtData.pointerEnter;
                        
                        ClickRegion clickRegion;
                        if( ( pointerObj != null ) && pointerObj.TryGetComponent <ClickRegion>( out clickRegion ) && ( clickRegion.Entity != null ) )
                        {
                            HandleMouseClick( evtData , inventoryHUDSlotHandler );
                            evtData.Use();
                        }

                        // The dragged slot fades back in whether or not the drop did anything.
                        inventoryHUDSlotHandler.FadeIn();
                    }
                }
            }
        }

        

        //------------------------------
        
        public void RefreshMouseCursor()
        {
            // Priority: trick cam, mini-game, UI input state. An invalid hover leaves the cursor
            // unchanged.
            if ( _theGameCam.IsTrickCamActive)
            {
                GameCursor.SetType("camera");
                return;
            }


            if ( IsMiniGameRunning )
            {
                GameCursor.SetType("empty");
                return;
            }


            if ( theInputCtrl.IsUIStateActive )
            {
                GameCursor.SetType("arrow");
                return;
            }


            if ( !_theHoverInfo.IsInvalid )
            {
                string actionName = null;

                if ( _theHoverInfo.IsUIHovered )
                {
                    GameCursor.SetType("arrow");
                }
                else
                {
                    if ( _theHoverInfo.IsInvItemDragged )
                    {
                        // While dragging an item, "nocombine" shows when there is neither an
                        // entity nor floor that allows combining; mini-game entities get their own
                        // variant.
                        if ( ( _theHoverInfo.HoveredEntity == null ) &&
                             ( !_theHoverInfo.IsFLoorHovered || ( _theHoverInfo.HoveredRoom.AllowFloorCombine == false ) ) )
                        {
                            GameCursor.SetType ( "nocombine" );
                        }
                        else if ( _theHoverInfo.HoveredEntity != null )
                        {
                            GameCursor.SetType ( ( _theHoverInfo.HoveredEntity.GetFlag( EntityFlag.MiniGame ) ) 
                                                ? "use_with_game" : "use_with" );
                        }
                        else
                        {
                            GameCursor.SetType( "use_with" );
                        }
                    }
                    else
                    {
                        if ( _theHoverInfo.IsPortalHovered )
                        {
                            // note, there's a subtle distinction between
                            // to_left~right and "background" flags - it's more like an architectural direction setting,
                            // not the desired catchphrase and gui text feedback
                            if ( _theHoverInfo.HoveredEntity.GetFlagAny ( EntityFlag.ToLeft , EntityFlag.ToRight ) )
                            {
                                GameCursor.SetType ( "door_x" );
                            }
                            else
                            {
                                GameCursor.SetType ( "door_y" );
                            }
                        }
                        else if ( _theHoverInfo.CanUseHoveredEntity )
                        {
                            var entity = _theHoverInfo.HoveredEntity;
                            actionName = _theHoverInfo.HoveredEntity.DefaultActionName;

                            // A usable entity with an item selected shows "use_with" or its
                            // mini-game variant.
                            if ( _theHoverInfo.SelectedInvItem != null )
                            {
                                GameCursor.SetType ( ( entity.GetFlag( EntityFlag.MiniGame ) ) 
                                                    ? "use_with_game" : "use_with" );
                            }
                            else
                            {
                                // Hideouts show "unhide" while the player is hidden and "hide"
                                // otherwise. End-game entities have their own cursor, and a
                                // default action of "look" shows the look cursor.
                                if ( entity.GetFlag( EntityFlag.HideOut ) )
                                {
                                    GameCursor.SetType ( ( thePlayerBrain.Entity.IsHidden ) ? "unhide" : "hide" );
                                }
                                else if ( entity.GetFlag( EntityFlag.EndGame ) )
                                {
                                    GameCursor.SetType( "endgame" );
                                }
                                else
                                {
                                    if ( actionName.EqualsIgnoreCase ( "look" ) )
                                    {
                                        GameCursor.SetType ( "look" );
                                    }
                                    else
                                    {
                                        GameCursor.SetType ( ( entity.GetFlag( EntityFlag.MiniGame ) ) ? "use_game" : "use" );
                                    }
                                }
                            }
                        }
                        else if ( _theHoverInfo.IsFLoorHovered )
                        {
                            // On floor, "use_with" shows only with a selected item and floor
                            // combining; otherwise "move", and the player's bubble is made
                            // visible.
                            if ( _theHoverInfo.HoveredRoom.AllowFloorCombine && _theHoverInfo.SelectedInvItem != null )
                            {
                                GameCursor.SetType ( "use_with" );
                            }
                            else
                            {
                                GameCursor.SetType ( "move" );
                                _theGameUI.SetWoodyBubble( null , autoShow: true);
                            }
                        }
                        else if ( _theHoverInfo.IsOtherRoomHovered )
                        {
                            GameCursor.SetType ( "move" );
                        }
                        else
                        {
                            GameCursor.SetType ( "arrow" );
                        }
                    }
                }
            }
        }

        

        //------------------------------

        public void SetHoveredRoom ( LevelRoom room )
        {
            // Marks the hover valid and rebuilds it from the current mouse position.
            if ( _theHoverInfo != null )
            {
                _theHoverInfo.IsInvalid = false;
                _theHoverInfo.RefreshHoverInfo();
            }
        }



        //------------------------------

        public void SetHoveredEntity ( GameEntity newEntity )
        {
            // Forwards to RefreshHoveredEntity, which ignores the call while paused or during a
            // mini-game.
            if( _theHoverInfo != null )
            {
                _theHoverInfo.RefreshHoveredEntity( newEntity );
            }
        }



        //------------------------------

        private string BuildHoverText ( MouseHoverInfo info )
        {
            // Checked in this order: hovered inventory item, usable entity, floor combine, other
            // room, floor or portal; empty otherwise.
            if( info == null )
            {
                return string.Empty;
            }

            if ( info.IsInvItemHovered )
            {
                return GameUI.GenericUse + " " + info.HoveredInvItem.PrettyName + " " + GameUI.GenericWith + " " + GameUI.GenericEllipsis;
            }



            //... main logic checks
            if ( info.CanUseHoveredEntity )
            {
                GameEntity signEntity = info.HoveredEntity;
                var entityName = signEntity.PrettyName;

                if ( !string.IsNullOrEmpty( entityName ) )
                {
                    // A selected item gives "use ‹item› with ‹entity's With text›", ahead of every
                    // other entity case.
                    if ( info.SelectedInvItem != null )
                    {
                        return GameUI.GenericUse + " " + info.SelectedInvItem.PrettyName + " " + GameUI.GenericWith + " " +
                                   _instance.ResolveCategorizedText( signEntity.WorldObjectName , TextCategory.With );
                    }

                    if ( signEntity.IsHideout )
                    {
                        return GameUI.GenericHide + " " +
                                   _instance.ResolveCategorizedText( signEntity.WorldObjectName , TextCategory.Hide );
                    }

                    // Non-stair portals show "go to" with the hovered room's name, or with the
                    // portal's own name when there is no room; stairs fall through to the default
                    // action.
                    if ( signEntity.IsPortal && ! signEntity.GetFlag( EntityFlag.Stairs ) )
                    {
                        if ( info.HoveredRoom != null )
                        {
                            return GameUI.GenericGoto + " " +
                                       info.HoveredRoom.Description.PrettyName;
                        }
                        else
                        {
                            return GameUI.GenericGoto + " " + entityName;
                        }
                    }

                    if ( signEntity.IsContainer && signEntity.Inventory != null )
                    {
                        return GameUI.GenericOpen + " " + entityName;
                    }

                    // A locked level exit reads as "look"; an open one shows just its name.
                    if ( signEntity.IsLevelExit )
                    {
                        if ( signEntity.IsLocked )
                        {
                            return GameUI.GenericLook + " " + entityName;
                        }

                        return signEntity.PrettyName;
                    }

                    string theVocabulary;
                    // Default action names are localized through GameUI; unknown ones fall back to
                    // "look".
                    if ( GameUI.TryGetText( signEntity.DefaultActionName , out theVocabulary ) )
                    {
                        return theVocabulary + " " + entityName;
                    }
                    else
                    {
                        return GameUI.GenericLook + " " + entityName;
                    }
                }
                else
                {
                    // A usable entity without a pretty name gives "go to" alone.
                    return GameUI.GenericGoto;
                }
            }


            // Dropping an item onto floor that allows combining names the room's floor.
            if ( ( info.SelectedInvItem != null ) && info.IsFLoorHovered && info.HoveredRoom.AllowFloorCombine )
            {
                return GameUI.GenericUse + " " + info.SelectedInvItem.PrettyName + " " + GameUI.GenericWith + " " + info.HoveredRoom.FloorPrettyName;
            }

            if ( info.IsOtherRoomHovered && !info.IsInvItemDragged )
            {
                return GameUI.GenericGoto + " " + info.HoveredRoom.Description.PrettyName;
            }

            // A hovered portal or any non-wall region gives "go to" with no target name.
            if ( info.IsPortalHovered || ( ( info.HoveredRegion != null ) && !info.HoveredRegion.IsWall ) )
            {
                return GameUI.GenericGoto;
            }

            return string.Empty;
        }
	}
}
