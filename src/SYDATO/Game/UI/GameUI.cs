/*
 * Drives the in-game HUD and the menu screens from one singleton component. Awake finds the panels
 * under it, chooses gamepad hint icons or a mouse control panel based on the input mode, and loads
 * the localized action verbs. When the logic controller reports a new level,
 * HandleLevelWasInitialized rebinds the inventory, heads, bubbles and score panels to that level
 * and restarts a once-per-second timer coroutine. Later score changes flow through
 * HandleGameScoreChanged into SetHUDScoreValues. Menu screens are instantiated from prefabs on
 * their first Show and kept in fields; each Hide stores back what HideScreenInternal returns.
 * Other game code calls the public methods, and the static GetText serves the action verbs, which
 * are rebuilt on every language change.
 */
using System.Collections;
using System.Collections.Generic;

using TMPro;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using SmartLocalization;

using SYDATO.Game.Localization;

namespace SYDATO.Game.UI
{
    /// <summary>
    /// Reached through the static Instance property. Menu screens are cloned under this transform,
    /// while progress bars, text bubbles and the mouse panel go under the HUD root canvas, so
    /// callers must not assume one parent for everything this class creates.
    /// </summary>
    public class GameUI : UIControllerBase, IInventory
    {
        #region HUD subcomponents
        // HUD subcomponents
        [SerializeField]
        private LevelSelectScreen levelSelectScreenPrefab = null;

        [SerializeField]
        private LevelLoadingScreen levelLoadingScreenPrefab = null;

        [SerializeField]
        private LevelIntroScreen levelIntroScreenPrefab = null;

        [SerializeField]
        private LevelPauseScreen levelPauseScreenPrefab = null;

        [SerializeField]
        private LevelPauseOptionScreen levelPauseOptionScreenPrefab = null;

        /// <summary>
        /// Typed as ScreenHandler, but ShowLevelEndScreen casts the clone with "as LevelEndScreen"
        /// and then calls DisplayResult on it, so the assigned prefab must carry a LevelEndScreen
        /// component.
        /// </summary>
        [SerializeField]
        private ScreenHandler levelEndScreenPrefab = null;

        [SerializeField]
        private TutorialScreen tutorialScreenPrefab = null;

        [SerializeField]
        private ProgressBarHandler progressBarPrefab = null;

        [SerializeField]
        private TextBubble textBubblePrefab = null;

        [SerializeField]
        private MouseControlPanel mouseControlPanelPrefab = null;

        /// <summary>
        /// Each panel below may be left empty in the inspector; Awake then searches the children,
        /// inactive ones included, for a component of the matching type.
        /// </summary>
        [Space]
        [Header("Panel Assignments")]

        [SerializeField]
        private InventoryHUDPanel _inventoryPanel = null;

        [SerializeField]
        private CoinPanel coinPanel = null;

        [SerializeField]
        private PlayerHeadPanel _playerHeadPanel = null;

        [SerializeField]
        private RageBonusPanel rageBonusPanel = null;

        [SerializeField]
        private EnemyHeadsPanel enemyHeadsPanel = null;

        /// <summary>
        /// Used only in gamepad mode; in mouse mode Awake destroys its game object, and the
        /// IsHintIconsPanelVisible accessors then act as if it were hidden.
        /// </summary>
        [SerializeField]
        private PanelHandlerBase hintIconsPanel = null;

        /// <summary>
        /// While it is shown, the neighbor head panel can be moved under it, depending on
        /// trickCamShowsNeighborHead.
        /// </summary>
        [SerializeField]
        private TrickCamHintPanel trickCamHintPanel = null;

        /// <summary>
        /// Written once per second by GameTimeDisplayRefresh and enabled or disabled by
        /// SetHUDScoreValues depending on whether the score has any game time ticks.
        /// </summary>
        [SerializeField]
        private TextMeshProUGUI gameTimeLabel = null;

        /// <summary>
        /// The screen fields below stay null until the matching Show method first instantiates a
        /// prefab.
        /// </summary>
        private LevelIntroScreen levelIntroScreen;

        private LevelPauseScreen levelPauseScreen;

        private LevelPauseOptionScreen levelPauseOptionScreen;

        private LevelEndScreen levelEndScreen;

        private LevelSelectScreen levelSelectScreen;

        private LevelLoadingScreen levelLoadingScreen;

        private TutorialScreen tutorialScreen;
        #endregion

        #region Panel Assignments
        [Space()]
        [SerializeField]
        private InventoryHandler _inventory = null;

        /// <summary>
        /// Awake reports an error if any of these five sets is unassigned in gamepad mode, but it
        /// always chooses hintIconsDesktop as currentHintIconSet.
        /// </summary>
        [Space()]
        [Header("HintIconSet per Platform")]
        [SerializeField]
        private LabeledIconSet hintIconsDesktop = null;

        [SerializeField]
        private LabeledIconSet hintIconsSwitch = null;

        [SerializeField]
        private LabeledIconSet hintIconsXbox = null;

        [SerializeField]
        private LabeledIconSet hintIconsPS4 = null;

        [SerializeField]
        private LabeledIconSet hintIconsPS4_ALT = null;

        [Header("Misc")]
        [SerializeField]
        public ProgressBarHandler WoodyWorldProgressBar = null;

        [SerializeField]
        public ProgressBarHandler NeighborWorldProgressBar = null;

        [SerializeField]
        public ProgressBarHandler MotherWorldProgressBar = null;

        [SerializeField]
        public Sprite MissingIconSprite = null;

        /// <summary>
        /// When true, ShowTrickCamHintPanel moves the neighbor head panel into the trick-cam
        /// panel's NeighborHeadRoot, and HideTrickCamHintPanel moves it back.
        /// </summary>
        [SerializeField]
        private bool trickCamShowsNeighborHead = false;

        [Header("GameUI specific")]
        [SerializeField]
        private float _autoHidePanelSeconds = 5f;

        /// <summary>
        /// Monospace width for the timer digits; Start turns it into the opening tag, so the
        /// default 32 gives "&lt;mspace=32&gt;".
        /// </summary>
        [SerializeField]
        private float gameTimeLabelKerning = 32f;

        /// <summary>
        /// Read only by the first instance in Awake; when true, the whole game object survives
        /// scene loads, so the HUD persists across levels.
        /// </summary>
        [SerializeField]
        private bool dontDestroyOnLoad = true;
        #endregion

        #region Privates
        private Canvas _hudRootCanvas;

        /// <summary>
        /// Set only in mouse mode; it stays null for gamepad play.
        /// </summary>
        private UnityEngine.UI.GraphicRaycaster _hudRaycaster;

        /// <summary>
        /// Always the inventory panel; Awake uses it to locate the root canvas, and
        /// HUDReceivesPointerInput toggles its canvas group.
        /// </summary>
        private PanelHandlerBase mainPanel;

        private MouseControlPanel _mouseControlPanel;

        private AudioSource hudAudioSource;

        /// <summary>
        /// Handle kept so that a new level can stop the previous timer loop before starting another
        /// one.
        /// </summary>
        private Coroutine gameTimeRefreshCoroutine;

        /// <summary>
        /// Built in Start and prepended to every timer text, and the loop closes it with
        /// "&lt;/mspace&gt;"; it stays null when no label is assigned.
        /// </summary>
        private string gameTimeLabelMonoSpaceTag;

        /// <summary>
        /// Lookup table for ShowHintIconSlot and the set that HandleLanguageChanged relocalizes;
        /// only Awake's gamepad branch assigns it.
        /// </summary>
        private LabeledIconSet currentHintIconSet;

        /// <summary>
        /// Maps each slot ID to the slot handler found under this object; it is filled only in
        /// gamepad mode, so the hint slot methods return early for mouse play.
        /// </summary>
        private Dictionary<HintIconSlot, HintIconSlotHandler> hintIconSlots = null;

        /// <summary>
        /// Static, so all instances share the verbs and they survive scene loads; it stays null
        /// until HandleLanguageChanged first runs, and GetText returns empty strings until then.
        /// </summary>
        protected static Dictionary<ActionString, string> _actionStrings = null;
        #endregion

        #region Instance

        private static GameUI _instance;
        /// <summary>
        /// Finds the instance lazily with FindObjectOfType on first access, so it can return null
        /// when no GameUI exists in the loaded scenes.
        /// </summary>
        public static GameUI Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = GameObject.FindObjectOfType<GameUI>();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Unlike Instance, this never searches the scene; it is true only once _instance has been
        /// stored.
        /// </summary>
        public static bool HasInstance { get { return _instance != null; } }

        protected override void Awake()
        {
            base.Awake();

            // The first Awake stores the instance and may keep it alive across scene loads. A
            // later copy that is not the stored one destroys its own HUD object and logs a warning.
            if (_instance == null)
            {
                _instance = this;
                if (dontDestroyOnLoad)
                {
                    GameObject.DontDestroyOnLoad(this.gameObject);
                }
            }
            else
            {
                if (this != _instance)
                {
                    Debug.LogWarning("GameUI: multiple instances found, destroying this instance...");
                    GameObject.Destroy(this.gameObject);
                }
            }

            hudAudioSource = GetComponent<AudioSource>();
            if (hudAudioSource == null)
            {
                Debug.LogWarning("GameUI: no AudioSource attached, HUD/UI sound playback will not work...");
            }

            if (gameTimeLabel == null)
            {
                Debug.LogWarning("GameUI: no label for GameTime display assigned ...");
            }

            if (levelIntroScreenPrefab == null || levelLoadingScreenPrefab == null || levelPauseScreenPrefab == null
                || levelPauseOptionScreenPrefab == null || levelEndScreenPrefab == null || levelSelectScreenPrefab == null
                || tutorialScreenPrefab == null || progressBarPrefab == null || textBubblePrefab == null
                || mouseControlPanelPrefab == null)
            {
                Debug.LogError("GameUI: some prefab assignments are missing...");
            }

            // could have set in editor
            if (_inventoryPanel == null)
            {
                _inventoryPanel = GetComponentInChildren<InventoryHUDPanel>(true);
            }
            // The root canvas is found from the inventory panel, so an InventoryHUDPanel must be
            // assigned or exist among the children; otherwise this line throws.
            mainPanel = _inventoryPanel;
            _hudRootCanvas = mainPanel.GetComponentInParent<Canvas>().rootCanvas;

            if (rageBonusPanel == null)
            {
                rageBonusPanel = GetComponentInChildren<RageBonusPanel>(true);
            }

            if (coinPanel == null)
            {
                coinPanel = GetComponentInChildren<CoinPanel>(true);
            }

            if (_playerHeadPanel == null)
            {
                _playerHeadPanel = GetComponentInChildren<PlayerHeadPanel>(true);
            }

            if (enemyHeadsPanel == null)
            {
                enemyHeadsPanel = GetComponentInChildren<EnemyHeadsPanel>(true);
            }

            if (trickCamHintPanel == null)
            {
                trickCamHintPanel = GetComponentInChildren<TrickCamHintPanel>(true);
            }

            if (_mouseControlPanel == null)
            {
                _mouseControlPanel = GetComponentInChildren<MouseControlPanel>(true);
            }

            if (_inventory == null)
            {
                _inventory = GetComponentInChildren<InventoryHandler>(true);
            }
            #endregion

            // The input mode decides which hint UI exists. Gamepad play destroys the mouse panel
            // and indexes the hint slots. Mouse play destroys the hint icons panel and ensures
            // that a mouse panel and a raycaster exist.
            if (InputController.IsGamePadControlled)
            {
                // we need to get rid of the MouseControl panel
                if (_mouseControlPanel != null)
                {
                    Destroy(_mouseControlPanel.gameObject);
                }

                if (hintIconsPanel == null)
                {
                    Debug.LogError("GameUI: HintIconsPanel assignement is missing...");
                }

                if (hintIconsPS4 == null || hintIconsPS4_ALT == null || hintIconsSwitch == null || hintIconsXbox == null || hintIconsDesktop == null)
                {
                    Debug.LogError("GameUI: one ore more platform dependent HintIconSet assignements are missing...");
                }

                if (hintIconSlots == null)
                {
                    hintIconSlots = new Dictionary<HintIconSlot, HintIconSlotHandler>();
                }
                // Inactive handlers are included. Dictionary.Add throws if two handlers share a
                // slotID.
                HintIconSlotHandler[] slotHandlers = GetComponentsInChildren<HintIconSlotHandler>(true);
                foreach (HintIconSlotHandler slot in slotHandlers)
                {
                    hintIconSlots.Add(slot.slotID, slot);
                }

                currentHintIconSet = hintIconsDesktop;
            }
            else if (InputController.IsMouseControlled)
            {
                if (hintIconsPanel != null)                                          // destroy the hint icons panel if not used
                {
                    Destroy(hintIconsPanel.gameObject);
                }
                if (_mouseControlPanel == null)
                {
                    _mouseControlPanel = Instantiate<MouseControlPanel>(mouseControlPanelPrefab, _hudRootCanvas.transform);
                    _mouseControlPanel.transform.SetSiblingIndex(_inventoryPanel.transform.GetSiblingIndex() + 1);  // make it draw after/above inventory panel
                }
                _mouseControlPanel.SetUICamera(_uiCamera);

                // A raycaster added here is blocked by 3D colliders on the UI layer, so pointer
                // hits on world objects in that layer stop HUD clicks behind them. A raycaster
                // already on the canvas keeps its own settings.
                _hudRaycaster = _hudRootCanvas.GetComponent<GraphicRaycaster>();
                if (_hudRaycaster == null)
                {
                    _hudRaycaster = _hudRootCanvas.gameObject.AddComponent<GraphicRaycaster>(); 
                    _hudRaycaster.blockingObjects = GraphicRaycaster.BlockingObjects.ThreeD;
                    _hudRaycaster.SetBlockingMask(LayerMask.GetMask(UILayerName));
                }
            }

            // the panels on the HUD must be always active to bind inside ConfigurePanel!
            PanelHandlerBase[] panels = GetComponentsInChildren<PanelHandlerBase>(true);
            foreach (PanelHandlerBase panel in panels)
            {
                panel.gameObject.SetActive(true);
            }

            // Running the language handler once here fills the action verbs before anything asks
            // for them, even if no language change event ever fires.
            if (LanguageManager.HasInstance)
            {
                HandleLanguageChanged(LanguageManager.Instance);
                automaticLigatures = PersistentData.AreAutoLigaturesEnabled;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            if (SYDATO.Game.Logic.LogicController.HasInstance)
            {
                // Removing the handler before adding it keeps one subscription even when the
                // component is disabled and enabled again.
                SYDATO.Game.Logic.LogicController.Instance.OnLevelWasInitialized -= HandleLevelWasInitialized;
                SYDATO.Game.Logic.LogicController.Instance.OnLevelWasInitialized += HandleLevelWasInitialized;
            }

            if (LanguageManager.HasInstance)
            {
                // Subscribe to the change language event
                LanguageManager.Instance.OnChangeLanguage -= HandleLanguageChanged;
                LanguageManager.Instance.OnChangeLanguage += HandleLanguageChanged;
            }

            // the panels on the hud must be always active to bind inside ConfigurePanel
            PanelHandlerBase[] panels = GetComponentsInChildren<PanelHandlerBase>(true);
            foreach (PanelHandlerBase panel in panels)
            {
                panel.gameObject.SetActive(true);
            }

            // Re-shown on every enable: in gamepad mode all slots are hidden first so that no
            // stale hint remains, and then the panel is made visible; in mouse mode only the mouse
            // panel is shown.
            if (InputController.IsGamePadControlled)
            {
                HideAllHintIconSlots();

                hintIconsPanel.SetHideAtStart(false);
                hintIconsPanel.IsVisible = true;
            }
            else if (InputController.IsMouseControlled)
            {
                _mouseControlPanel.SetHideAtStart(false);
                _mouseControlPanel.IsVisible = true;
            }
        }

        protected override void Start()
        {
            base.Start();

            // Builds the monospace tag once. The label stays hidden until a level starts the timer
            // coroutine or a score with ticks arrives.
            if (gameTimeLabel != null)
            {
                gameTimeLabelMonoSpaceTag = string.Format("<mspace={0}>", gameTimeLabelKerning);
                gameTimeLabel.enabled = false;
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            // Unsubscribe from the change language event
            if (LanguageManager.HasInstance)
            {
                LanguageManager.Instance.OnChangeLanguage -= HandleLanguageChanged;
            }
            // Unlike OnEnable, this goes through Instance, which may trigger a scene search when
            // no LogicController has been stored yet.
            if (SYDATO.Game.Logic.LogicController.Instance != null)
            {
                SYDATO.Game.Logic.LogicController.Instance.OnLevelWasInitialized -= HandleLevelWasInitialized;
            }
        }

        #region public API
        // hud subconponents:
        public Canvas HUDRootCanvas { get { return _hudRootCanvas; } }

        public UnityEngine.UI.GraphicRaycaster HUDRaycaster { get { return _hudRaycaster; } }

        public InventoryHUDPanel InventoryPanel { get { return _inventoryPanel; } }

        public PlayerHeadPanel PlayerHeadPanel { get { return _playerHeadPanel; } }

        public MouseControlPanel MouseControlPanel { get { return _mouseControlPanel; } }

        public HeadPanel NeighborHeadPanel { get { return (enemyHeadsPanel ? enemyHeadsPanel.NeighborHeadPanel : null) ; } }

        public HeadPanel MotherHeadPanel { get { return (enemyHeadsPanel ? enemyHeadsPanel.MotherHeadPanel : null); } }

        /// <summary>
        /// Reads true only when all the canvas groups accept input; the mouse panel counts only
        /// while it exists (gamepad play destroys it). The setter gives them all the same value.
        /// </summary>
        public bool HUDReceivesPointerInput
        {
            get
            {
                return trickCamHintPanel.PanelCanvasGroup.interactable &&
                       mainPanel.PanelCanvasGroup.interactable &&
                       (_mouseControlPanel == null || _mouseControlPanel.PanelCanvasGroup.interactable);
            }
            set
            {
                trickCamHintPanel.PanelCanvasGroup.interactable =
                    mainPanel.PanelCanvasGroup.interactable = value;
                if (_mouseControlPanel != null)
                {
                    _mouseControlPanel.PanelCanvasGroup.interactable = value;
                }
            }
        }

        /// <summary>
        /// Covers the intro, pause, pause option, end and level select screens; a screen that was
        /// never created counts as not fading.
        /// </summary>
        public bool IsFadeInProgress
        {
            get
            {
                return
                   ((levelIntroScreen != null) && levelIntroScreen.IsFading) ||
                   ((levelPauseScreen != null) && levelPauseScreen.IsFading) ||
                   ((levelPauseOptionScreen != null) && levelPauseOptionScreen.IsFading) ||
                   ((levelEndScreen != null) && levelEndScreen.IsFading) ||
                   ((levelSelectScreen != null) && levelSelectScreen.IsFading)
                   ;
            }
        }

        public bool IsHUDVisible
        {
            get
            {
                return (_hudRootCanvas != null) && _hudRootCanvas.gameObject.activeInHierarchy && _hudRootCanvas.isActiveAndEnabled;
            }
            // Enables or disables the root canvas game object. When switching on, it shows the
            // mother head again only if an actor named "mother" exists, which requires a
            // LogicController.
            set
            {
                if (_hudRootCanvas != null)
                {
                    _hudRootCanvas.gameObject.SetActive(value);

                    if (value == true) // enable HUD, also enable/disable panels depending on current visibility
                    {
                        if (SYDATO.Game.Logic.LogicController.Instance.GetActorByName("mother") != null)
                        {
                            ShowMotherHead();
                        }
                        else
                        {
                            HideMotherHead();
                        }
                    }
                }
            }
        }

        public bool IsAnyMenuScreenVisible
        {
            get
            {
                return IsLevelIntroScreenVisible || IsLevelPauseOptionScreenVisible || IsLevelPauseScreenVisible || IsLevelEndScreenVisible || IsTutorialScreenVisible || IsLevelSelectScreenVisible;
            }
        }

        public bool IsLevelIntroScreenVisible
        {
            get
            {
                return (levelIntroScreen != null && levelIntroScreen.IsVisible);
            }
        }

        public bool IsLevelPauseScreenVisible
        {
            get
            {
                return (levelPauseScreen != null && levelPauseScreen.IsVisible);
            }
        }

        public bool IsLevelPauseOptionScreenVisible
        {
            get
            {
                return (levelPauseOptionScreen != null && levelPauseOptionScreen.IsVisible);
            }
        }

        public bool IsLevelEndScreenVisible
        {
            get
            {
                return (levelEndScreen != null && levelEndScreen.IsVisible);
            }
        }

        public bool IsLevelSelectScreenVisible
        {
            get
            {
                return (levelSelectScreen != null && levelSelectScreen.IsVisible);
            }
        }

        public bool IsTutorialScreenVisible
        {
            get
            {
                return (tutorialScreen != null && tutorialScreen.IsVisible);
            }
        }


        public bool IsNeighborHeadVisible
        {
            get
            {
                return (enemyHeadsPanel != null && enemyHeadsPanel.IsNeighborHeadVisible);
            }
        }

        public bool IsMotherHeadVisible
        {
            get
            {
                return (enemyHeadsPanel != null && enemyHeadsPanel.IsMotherHeadVisible);
            }
        }

        public bool IsTrickCamHintPanelVisible
        {
            get
            {
                return (trickCamHintPanel != null && trickCamHintPanel.IsVisible);
            }
        }

        public bool IsHintIconsPanelVisible
        {
            get
            {
                return (hintIconsPanel != null && hintIconsPanel.IsVisible);
            }
            set
            {
                if (hintIconsPanel != null)
                {
                    hintIconsPanel.IsVisible = value;
                }
            }
        }

        public bool IsMouseControlPanelVisible
        {
            get
            {
                return (_mouseControlPanel != null && _mouseControlPanel.IsVisible);
            }
            set
            {
                if (_mouseControlPanel != null)
                {
                    _mouseControlPanel.IsVisible = value;
                }
            }
        }

        public bool IsWoodyBubbleVisible
        {
            get
            {
                return (_playerHeadPanel != null && _playerHeadPanel.IsWoodyBubbleVisible);
            }
            set
            {
                if (_playerHeadPanel != null)
                {
                    _playerHeadPanel.IsWoodyBubbleVisible = value;
                }
            }
        }

        public bool IsCombineBubbleVisible
        {
            get
            {
                return (_playerHeadPanel != null && _playerHeadPanel.IsCombineBubbleVisible);
            }
            set
            {
                if (_playerHeadPanel != null)
                {
                    _playerHeadPanel.IsCombineBubbleVisible = value;
                }
            }
        }

        /// <summary>
        /// The getter reports visible if either the coin panel or the rage bonus panel is visible,
        /// and the setter applies one value to both.
        /// </summary>
        public bool IsScorePanelVisible
        {
            get
            {
                return (rageBonusPanel != null && rageBonusPanel.IsVisible) || (coinPanel != null && coinPanel.IsVisible);
            }
            set
            {
                if (coinPanel != null) { coinPanel.IsVisible = value; }
                if (rageBonusPanel != null) { rageBonusPanel.IsVisible = value; }
            }
        }

        public bool IsInventoryPanelVisible
        {
            get
            {
                if (_inventoryPanel == null) { return false; }
                return _inventoryPanel.IsVisible;
            }
            set
            {
                if (_inventoryPanel != null)
                {
                    _inventoryPanel.IsVisible = value;
                }
            }
        }

        /// <summary>
        /// The fallback lookup here excludes inactive children, unlike the one in Awake.
        /// </summary>
        public InventoryHandler Inventory
        {
            get
            {
                if (_inventory == null)
                {
                    _inventory = GetComponentInChildren<InventoryHandler>();
                }
                return _inventory;
            }
        }

        /// <summary>
        /// Called on every level initialization so that the inventory panel lists the new player's
        /// items.
        /// </summary>
        public void SetPlayerInventory(InventoryHandler inventory)
        {
            _inventory = inventory;
            _inventoryPanel.SetSourceInventory(_inventory);
        }

        // status text
        public bool GetStatusTextLock()
        {
            if (_inventoryPanel == null) { return false; }
            return _inventoryPanel.IsStatusTextLocked;
        }

        public void SetStatusTextLock(bool lockState)
        {
            if (_inventoryPanel != null)
            {
                _inventoryPanel.IsStatusTextLocked = lockState;
            }
        }

        const string ClearStatusTextMethodName = "ClearStatusText";
        /// <summary>
        /// Ignored while the lock is set. A new text cancels any pending clear from an earlier
        /// call. A clear is scheduled only for durations above one second: 3 clears after 3
        /// seconds, while 0 or 0.5 keep the text until it is replaced.
        /// </summary>
        public void SetStatusText(string text, float duration = 0f)
        {
            if (_inventoryPanel != null && !_inventoryPanel.IsStatusTextLocked)
            {
                _inventoryPanel.SetStatusText(text);
                // CancelInvoke and Invoke find ClearStatusText by this name, so renaming that
                // method breaks timed clearing.
                this.CancelInvoke(ClearStatusTextMethodName);
                if (duration > 1f)
                {
                    Invoke(ClearStatusTextMethodName, duration);
                }
            }
        }

        /// <summary>
        /// Respects the lock too, so a timed clear that fires while the text is locked leaves it
        /// untouched.
        /// </summary>
        public void ClearStatusText()
        {
            if (_inventoryPanel != null && !_inventoryPanel.IsStatusTextLocked)
            {
                _inventoryPanel.SetStatusText(string.Empty);
            }
        }

        // Keyboard/XBOX controller hint icons
        public void ShowHintIconSlot(HintIconSlot slotId, string iconName)
        {
            // Returns silently in mouse mode, where the slot table is never filled. An unknown
            // slot ID is ignored, and an unknown icon name logs an error and leaves the slot
            // unchanged.
            if (hintIconSlots == null || hintIconSlots.Count == 0 || currentHintIconSet == null)
            {
                return;
            }

            HintIconSlotHandler targetSlot;
            if (hintIconSlots.TryGetValue(slotId, out targetSlot))
            {
                LabeledIconDefinition iconDef = currentHintIconSet.GetIconByName(iconName);
                if (iconDef != null)
                {
                    targetSlot.SetVisuals(iconDef.Sprite, iconDef.LabelText);
                    targetSlot.Show();
                }
                else
                {
                    Debug.LogErrorFormat("ShowHintIconSlot: no icon named {0} in iconSet, using fallback...", iconName);
                }
            }
        }

        public void HideHintIconSlot(HintIconSlot targetSlotID)
        {
            if (hintIconSlots == null || hintIconSlots.Count == 0)
            {
                return;
            }

            HintIconSlotHandler targetSlot;
            if (hintIconSlots.TryGetValue(targetSlotID, out targetSlot))
            {
                targetSlot.Hide();
            }
        }

        public void HideAllHintIconSlots()
        {
            if (hintIconSlots == null || hintIconSlots.Count == 0)
            {
                return;
            }

            foreach (var kvp in hintIconSlots)
            {
                kvp.Value.Hide();
            }
        }

        public void ToggleEntityDescription(GameEntity entity = null)
        {
            _playerHeadPanel.ToggleDescriptionBubble(entity);
        }

        /// <summary>
        /// With no argument it falls back to the logic controller's HotEntity; if that is also
        /// null, the bubble is hidden instead of shown.
        /// </summary>
        public void ShowEntityDescription(GameEntity entity = null)
        {
            if (entity == null)
            {
                entity = SYDATO.Game.Logic.LogicController.Instance.HotEntity;
            }
            if (entity == null)
            {
                HideEntityDescription();
            }
            else
            {
                _playerHeadPanel.ShowDescriptionBubble(entity);
            }
        }

        public void ToggleInventoryDescription(InventoryItem invItem = null)
        {
            _inventoryPanel.ToggleDescriptionBubble(invItem);
        }

        /// <summary>
        /// With no argument it uses the currently selected inventory item, and with no selection it
        /// hides the bubble.
        /// </summary>
        public void ShowInventoryDescription(InventoryItem invItem = null)
        {
            if (invItem == null)
            {
                invItem = GetSelectedInventoryItem();
            }
            if (invItem == null)
            {
                HideInventoryDescription();
            }
            else
            {
                _inventoryPanel.ShowDescriptionBubble(invItem, true, null);
            }
        }

        public void HideInventoryDescription()
        {
            _inventoryPanel.HideDescriptionBubble();
        }

        public void HideEntityDescription()
        {
            _playerHeadPanel.HideDescriptionBubble();
        }

        // Coins
        public void SetCoinSlotCount(int count)
        {
            coinPanel.SetSlotCount(count);
        }

        // TrickCam
        public void ShowTrickCamHintPanel()
        {
            // The neighbor head is reparented with world position kept, so it stays where it is on
            // screen. In mouse mode the cursor switches to the "camera" type while the panel is
            // up.
            if (trickCamHintPanel != null)
            {
                trickCamHintPanel.Show();

                if (trickCamShowsNeighborHead && NeighborHeadPanel != null)
                {
                    NeighborHeadPanel.transform.SetParent(trickCamHintPanel.NeighborHeadRoot, true);
                }

                if (InputController.IsMouseControlled)
                {
                    GameCursor.SetType("camera");
                }
            }
        }

        public void HideTrickCamHintPanel()
        {
            // Moves the neighbor head back under the enemy heads panel whenever it was parented
            // elsewhere, and restores the "arrow" cursor in mouse mode; the two trick-cam methods
            // are meant to run as a pair.
            if (NeighborHeadPanel != null && NeighborHeadPanel.transform.parent != enemyHeadsPanel.transform)
            {
                NeighborHeadPanel.transform.SetParent(enemyHeadsPanel.transform, true);
            }

            if (trickCamHintPanel != null)
            {
                trickCamHintPanel.Hide();
            }

            if (InputController.IsMouseControlled)
            {
                GameCursor.SetType("arrow");
            }
        }

        // Inventory
        public void ScrollInventoryLeft()
        {
            // Closes any entity description first so that it does not stay open over a newly
            // scrolled selection.
            HideEntityDescription();
            _inventoryPanel.ScrollLeft();
        }

        public void ScrollInventoryRight()
        {
            HideEntityDescription();
            _inventoryPanel.ScrollRight();
        }

        public InventoryItem GetSelectedInventoryItem()
        {
            return _inventoryPanel.SelectedItem;
        }

        public InventoryItem SetSelectedInventoryItem(string itemName)
        {
            return _inventoryPanel.SelectItemByName(itemName);
        }

        // Menu Screens
        public void HideAllScreens()
        {
            HideTutorialScreen();
            HideLevelEndScreen();
            HideLevelPauseOptionsScreen();
            HideLevelPauseScreen();
            HideLevelIntroScreen();
            HideLevelLoadingScreen();
            HideLevelSelectScreen();
        }

        public LevelSelectScreen ShowLevelSelectScreen(string levelNameToSelect)
        {
            if (levelSelectScreen == null)
            {
                levelSelectScreen = Instantiate<LevelSelectScreen>(levelSelectScreenPrefab, this.transform);
            }

            // DefaultSelected marks the start button for navigation in every mode; in mouse mode
            // the button is also selected directly. A name with no matching button leaves the
            // default unchanged.
            if (!string.IsNullOrEmpty(levelNameToSelect))
            {
                var levelButton = levelSelectScreen.GetButtonByLevelName(levelNameToSelect);
                if (levelButton != null)
                {
                    levelSelectScreen.DefaultSelected = levelButton.gameObject;
                }
                
                if (InputController.IsMouseControlled)
                {
                    levelSelectScreen.SelectButtonByLevelName(levelNameToSelect);
                }
            }

            return ShowScreenInternal(levelSelectScreen) as LevelSelectScreen;
        }

        public void HideLevelSelectScreen()
        {
            levelSelectScreen = (LevelSelectScreen)HideScreenInternal(levelSelectScreen);
        }

        public LevelLoadingScreen ShowLevelLoadingScreen()
        {
            if (levelLoadingScreen == null)
            {
                levelLoadingScreen = Instantiate<LevelLoadingScreen>(levelLoadingScreenPrefab, this.transform);
            }
            // The UI camera is handed over on every show, not only on creation.
            levelLoadingScreen.SetUICamera(_uiCamera);

            return ShowScreenInternal(levelLoadingScreen) as LevelLoadingScreen;
        }

        public void HideLevelLoadingScreen()
        {
            levelLoadingScreen = (LevelLoadingScreen)HideScreenInternal(levelLoadingScreen);
        }

        public LevelIntroScreen ShowLevelIntroScreen(string levelName, Sprite iconSprite)
        {
            HideAllHintIconSlots();

            // In mouse mode the status text is cleared before the lock is set, because a locked
            // text ignores SetStatusText; HideLevelIntroScreen releases the lock.
            if (InputController.IsMouseControlled)
            {
                SetStatusText(string.Empty);
                SetStatusTextLock(true);
            }

            if (levelIntroScreen == null)
            {
                levelIntroScreen = Instantiate<LevelIntroScreen>(levelIntroScreenPrefab, this.transform);
            }
            levelIntroScreen.SetCaption(levelName);

            return ShowScreenInternal(levelIntroScreen) as LevelIntroScreen;
        }

        public void HideLevelIntroScreen()
        {
            SetStatusTextLock(false);
            levelIntroScreen = (LevelIntroScreen)HideScreenInternal(levelIntroScreen);
        }

        public void ShowLevelPauseScreen()
        {
            if (levelPauseScreen == null)
            {
                levelPauseScreen = Instantiate<LevelPauseScreen>(levelPauseScreenPrefab, this.transform);
            }
            ShowScreenInternal(levelPauseScreen);
        }

        public void HideLevelPauseScreen()
        {
            if (levelPauseScreen != null)
            {
                levelPauseScreen = (LevelPauseScreen)HideScreenInternal(levelPauseScreen);
            }
        }

        public void ShowLevelPauseOptionsScreen()
        {
            if (levelPauseOptionScreen == null)
            {
                levelPauseOptionScreen = Instantiate<LevelPauseOptionScreen>(levelPauseOptionScreenPrefab, this.transform);
            }
            ShowScreenInternal(levelPauseOptionScreen);
        }

        public void HideLevelPauseOptionsScreen()
        {
            levelPauseOptionScreen = (LevelPauseOptionScreen)HideScreenInternal(levelPauseOptionScreen);
        }

        public void ShowLevelEndScreen(GameScore score, bool won)
        {
            HideAllHintIconSlots();

            if (levelEndScreen == null)
            {
                levelEndScreen = Instantiate(levelEndScreenPrefab, this.transform) as LevelEndScreen;
            }
            levelEndScreen.DisplayResult(score, won);
            ShowScreenInternal(levelEndScreen);
        }

        public void HideLevelEndScreen()
        {
            if (levelEndScreen == null) { return; }

            levelEndScreen = (LevelEndScreen)HideScreenInternal(levelEndScreen);
        }

        public void ShowTutorialScreen(SYDATO.Game.Logic.TutorialID tutId)
        {
            if (tutorialScreen == null)
            {
                tutorialScreen = Instantiate<TutorialScreen>(tutorialScreenPrefab, this.transform);
            }

            // Records whether the trick cam was active when the tutorial opened, and defaults to
            // false when there is no logic controller or game camera.
            tutorialScreen.WasTrickCamActive = false;
            if (SYDATO.Game.Logic.LogicController.HasInstance && SYDATO.Game.Logic.LogicController.Instance.TheGameCam != null)
            {
                tutorialScreen.WasTrickCamActive = SYDATO.Game.Logic.LogicController.Instance.TheGameCam.IsTrickCamActive;
            }

            tutorialScreen.SetTutorial(tutId);

            ShowScreenInternal(tutorialScreen);
        }

        public void HideTutorialScreen()
        {
            if (tutorialScreen == null) { return; }

            tutorialScreen = (TutorialScreen)HideScreenInternal(tutorialScreen);
        }

        // iconmeter functionality
        public void SetWoodyBubble(Sprite bubbleSprite, bool autoShow = true)
        {
            if (_playerHeadPanel != null)
            {
                _playerHeadPanel.SetWoodyBubbleSprite(bubbleSprite, autoShow);
            }
        }

        public void SetWoodyProgress(float progress)
        {
            if (_playerHeadPanel != null)
            {
                _playerHeadPanel.SetProgress(progress, true);
            }
        }

        public void ShowNeighborHead()
        {
            if (enemyHeadsPanel != null)
            {
                enemyHeadsPanel.ShowNeighborHead();
            }
        }

        public void HideNeighborHead()
        {
            if (enemyHeadsPanel != null)
            {
                enemyHeadsPanel.HideNeighborHead();
            }
        }

        public void SetNeighborBubble(Sprite bubbleSprite)
        {
            if (enemyHeadsPanel != null)
            {
                enemyHeadsPanel.SetNeighborBubble(bubbleSprite);
            }
        }

        public void SetNeighborProgress(float progress)
        {
            if (enemyHeadsPanel != null)
            {
                enemyHeadsPanel.SetNeighborProgress(progress);
            }
        }

        public void SetNeighborRageMeterValue(float rageLevel)
        {
            // Unlike its neighbors, this has no null check on enemyHeadsPanel; SetHUDScoreValues
            // calls it on every score change.
            enemyHeadsPanel.SetRageMeterValue(rageLevel);
        }

        public void ShowMotherHead()
        {
            if (enemyHeadsPanel != null)
            {
                enemyHeadsPanel.ShowMotherHead();
            }
        }

        public void HideMotherHead()
        {
            if (enemyHeadsPanel != null)
            {
                enemyHeadsPanel.HideMotherHead();
            }
        }

        public void SetMotherBubble(Sprite bubbleSprite)
        {
            if (enemyHeadsPanel != null)
            {
                enemyHeadsPanel.SetMotherBubble(bubbleSprite);
            }
        }

        public void SetMotherProgress(float progress)
        {
            if (enemyHeadsPanel != null)
            {
                enemyHeadsPanel.SetMotherProgress(progress);
            }
        }

        public ProgressBarHandler CreateProgressDisplay(string ownerName, Transform parent = null)
        {
            // When no parent is given the bar goes under the HUD root canvas. Its name embeds the
            // owner, so an owner "door" gives "ProgressDisplay<door>". FirstInit runs before the
            // caller receives the bar.
            ProgressBarHandler progressdisplay = Instantiate(progressBarPrefab, Vector3.zero, Quaternion.identity, parent == null ? _hudRootCanvas.transform : parent) as ProgressBarHandler;
            progressdisplay.gameObject.name = "ProgressDisplay<" + ownerName + ">";
            progressdisplay.FirstInit();
            return progressdisplay;
        }

        public TextBubble CreateTextBubble(Transform parent = null)
        {
            TextBubble txtBubble = Instantiate(textBubblePrefab, Vector3.zero, Quaternion.identity, parent == null ? _hudRootCanvas.transform : parent) as TextBubble;
            txtBubble.FirstInit();
            return txtBubble;
        }

        public static string GenericExamine { get { return GetText(ActionString.Examine); } }

        public static string GenericGoto { get { return GetText(ActionString.Goto); } }

        public static string GenericHide { get { return GetText(ActionString.Hide); } }
        public static string GenericLook { get { return GetText(ActionString.Look); } }

        public static string GenericOpen { get { return GetText(ActionString.Open); } }

        public static string GenericTake { get { return GetText(ActionString.Take); } }

        public static string GenericUnHide { get { return GetText(ActionString.UnHide); } }

        public static string GenericUse { get { return GetText(ActionString.Use); } }

        public static string GenericWith { get { return GetText(ActionString.With); } }

        /// <summary>
        /// The one verb that is not localized; it returns a fixed string in every language.
        /// </summary>
        public static string GenericEllipsis { get { return "..."; } }

        public static bool TryGetText(string baseName, out string resultText)
        {
            resultText = null;
            ActionString actionStringType;
            // Parsing ignores case, so "use", "Use" and "USE" all map to ActionString.Use.
            // Enum.TryParse also accepts numeric strings, which map to an enum value by number. A
            // name that parses returns true even when the verb text is still empty.
            if (System.Enum.TryParse<ActionString>(baseName, true, out actionStringType))
            {
                resultText = GetText(actionStringType);
                return true;
            }

            return false;
        }

        public static string GetText(ActionString type)
        {
            string result;
            // Returns an empty string before the first language load, or for a value that has no
            // entry in the table.
            if (_actionStrings != null && _actionStrings.TryGetValue(type, out result))
            {
                return result;
            }
            return string.Empty;
        }
        #endregion

        #region Score/GameTimer
        /// <summary>
        /// Rebuilds the coin slots only when the maximum changes, then copies the counts, the
        /// minimum coin marker, lives, bonus and rage into the panels. The timer label shows only
        /// once the score has ticks above zero.
        /// </summary>
        private void SetHUDScoreValues(GameScore score)
        {
            // use existing panels ...
            if (coinPanel.SlotCount != score.MaxCoins)
            {
                coinPanel.SetSlotCount(score.MaxCoins);
            }
            coinPanel.CoinCount = score.CoinCount;
            coinPanel.MarkerSlotIndex = score.MinCoins;
            _playerHeadPanel.SetLivesCount(score.LivesCount);
            rageBonusPanel.SetBonusCount(score.BonusCount);
            SetNeighborRageMeterValue(score.RageLevelNormalized);

            if (gameTimeLabel != null) { gameTimeLabel.enabled = (score.GameTimeTicks > 0); }
        }

        private IEnumerator GameTimeDisplayRefresh(float delay)
        {
            SYDATO.Game.Logic.LogicController logic = SYDATO.Game.Logic.LogicController.Instance;

            // start displaying game time
            if (gameTimeLabel != null) { gameTimeLabel.enabled = true; }

            // The loop rewrites the label once per delay until the label or the logic controller
            // is gone. The first pass runs inside StartCoroutine itself, so the label is enabled
            // at once. While the game is paused the text is not rewritten, so the last shown time
            // stays frozen.
            while (gameTimeLabel != null && logic != null)
            {
                // update text
                if (!logic.IsPaused)
                {
                    gameTimeLabel.text = gameTimeLabelMonoSpaceTag + SYDATO.Game.Logic.LogicController.Instance.ConvertLogicTicksToTimeString(logic.TheGameScore.GameTimeTicks) + "</mspace>";
                }

                yield return new WaitForSeconds(delay);
            }
        }

        /// <summary>
        /// Visibility is checked only once, before waiting. A panel that is hidden at that moment
        /// is never faded, and one that was hidden during the wait is still faded out.
        /// </summary>
        private IEnumerator HidePanelCoroutine(PanelHandlerBase panel, float delay)
        {
            if (panel.IsVisible)
            {
                yield return new WaitForSeconds(delay);
                panel.FadeOut(_defaultFadeDuration);
            }
        }
        #endregion

        #region Event handling
        private void HandleLevelWasInitialized(LevelRoot level)
        {
            SYDATO.Game.Logic.LogicController logic = SYDATO.Game.Logic.LogicController.Instance;

            // Order matters here: the inventory, coin slots, bubbles and progress are reset before
            // SetHUDScoreValues writes the new score, and only then is the score event hooked.
            SetPlayerInventory(logic.GetPlayer().Inventory);

            // fire up the score things
            SetCoinSlotCount(logic.CurrentLevel.LevelData.AchievableCoins);

            SetWoodyBubble(null);
            SetNeighborBubble(null);
            SetMotherBubble(null);

            Anchor bubbleAnchor = null;
            bubbleAnchor = logic.GetPlayer().GetAnchorByTargetName("bubble");

            _playerHeadPanel.SetWoodyBubbleAnchor(bubbleAnchor);
            SetWoodyProgress(0f);

            SetNeighborProgress(0f);
            SetMotherProgress(0f);

            // Each enemy head appears only when the level has an actor with that name, so a level
            // without a "mother" actor keeps her head hidden.
            if (logic.GetActorByName("neighbor") != null)
            {
                ShowNeighborHead();
            }
            else
            {
                HideNeighborHead();
            }

            if (logic.GetActorByName("mother") != null)
            {
                ShowMotherHead();
            }
            else
            {
                HideMotherHead();
            }

            SetHUDScoreValues(logic.TheGameScore);
            if (enemyHeadsPanel.NeighborRageValve != null)
            {
                enemyHeadsPanel.NeighborRageValve.RegisterGameScoreCallbacks();
            }

            // Removing the handler before adding it keeps a single subscription when the same
            // score object fires level initialization again.
            logic.TheGameScore.OnScoreChanged -= HandleGameScoreChanged;
            logic.TheGameScore.OnScoreChanged += HandleGameScoreChanged;

            // restart gamer timer things hooking them to the new instance of game score
            if (gameTimeRefreshCoroutine != null) { StopCoroutine(gameTimeRefreshCoroutine); }
            // The one-second period means the shown time updates at most once per second.
            gameTimeRefreshCoroutine = StartCoroutine(GameTimeDisplayRefresh(1f));
        }

        private void HandleGameScoreChanged(GameScore theScore)
        {
            // if score/bonus achieved show bonus panel for a while
            if (theScore.HasAchievedBonus && !rageBonusPanel.IsVisible)
            {
                rageBonusPanel.FadeIn(_defaultFadeDuration);
                StartCoroutine(HidePanelCoroutine(rageBonusPanel, _autoHidePanelSeconds));
            }

            SetHUDScoreValues(theScore);
        }

        private void HandleLanguageChanged(LanguageManager lmgr)
        {
            // Open bubbles and the status text are cleared, and the selected item is refreshed, so
            // no text from the old language stays on screen.
            _playerHeadPanel.HideDescriptionBubble();
            SetStatusText(string.Empty);
            _inventoryPanel.HideDescriptionBubble();
            _inventoryPanel.RefreshSelectedItem();

            // action strings
            string actionStringGenericKey = LocalizedKeyProvider.ToGenericKey(LocalizedKeyProvider.ToKey(GenericNames.TextCategory.String));
            if (_actionStrings != null)
            {
                _actionStrings.Clear();
            }

            // The static table is replaced as a whole rather than updated, so GetText never sees a
            // mix of old and new languages for the verbs.
            _actionStrings = new Dictionary<ActionString, string>
            {
                { ActionString.Examine, lmgr.GetTextValue(actionStringGenericKey + "|examine", true) },
                { ActionString.Goto, lmgr.GetTextValue(actionStringGenericKey + "|goto", true) },
                { ActionString.Hide, lmgr.GetTextValue(actionStringGenericKey + "|hide", true) },
                { ActionString.Look, lmgr.GetTextValue(actionStringGenericKey + "|look", true) },
                { ActionString.Open, lmgr.GetTextValue(actionStringGenericKey + "|open", true) },
                { ActionString.Take, lmgr.GetTextValue(actionStringGenericKey + "|take", true) },
                { ActionString.Use, lmgr.GetTextValue(actionStringGenericKey + "|use", true) },
                { ActionString.With, lmgr.GetTextValue(actionStringGenericKey + "|with", true) },
                { ActionString.UnHide, lmgr.GetTextValue(actionStringGenericKey + "|unhide", true) }
            };

            // HintIconSlots
            if (currentHintIconSet != null)
            {
                // Only the active hint icon set is relocalized; the other platform sets keep the
                // labels they already had.
                currentHintIconSet.Localize(lmgr);
            }
        }
        #endregion
    }
}
