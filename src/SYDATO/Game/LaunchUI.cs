/*
 * Runs the start-up screen: it loads the master scene in the background and keeps it from
 * activating until the player asks to start, while the launch (splash) screen and the menu screen
 * take turns in front. Start launches two coroutines that share state. LoadMasterScene waits for
 * user data, streams the scene in and sets isMasterSceneLoaded once loading reaches its holding
 * point. MenuScreenActivator waits until the scene, the engine splash and user data are all ready,
 * then picks which screen to show. Submit and cancel handlers move between the two screens or set
 * wasStartGameButtonPressed, which lets the held scene activate. Saved options for language, audio
 * and input are applied by ApplyGameOptions on start and whenever they change.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;

using SYDATO.Game.UI;

namespace SYDATO.Game {
    /// <summary>
    /// Screen switching, busy display and the UI audio source come from UIControllerBase; this
    /// class adds the two start-up screens and the scene-loading handshake.
    /// </summary>
    public class LaunchUI : UIControllerBase {
        [Header("LaunchUI specific")]
        [SerializeField] private ScreenHandler launchScreen;
        /// <summary>
        /// Shows loading progress normalised to 0..1 while the master scene streams in, then hides
        /// when the menu becomes available.
        /// </summary>
        [SerializeField] private ProgressBarHandler loadingProgressBar;
        /// <summary>
        /// Passed to LoadSceneAsync in Single mode, so it must name a scene included in the build.
        /// </summary>
        [SerializeField] private string masterSceneName = "Level__Master";
        /// <summary>
        /// When true, Submit on the launch screen goes straight to starting the game, and
        /// MenuScreenActivator always opens the launch screen instead of the menu.
        /// </summary>
        [SerializeField] private bool skipMenuScreen = false;

        // other screens are in base
        private MenuScreen menuScreen;

        /// <summary>
        /// Set by LoadMasterScene once async progress reaches 0.9; it is one of the gates in
        /// IsMenuScreenBlocked.
        /// </summary>
        private bool isMasterSceneLoaded = false;
        /// <summary>
        /// Feeds allowSceneActivation in the loading loop, so the held scene activates on the next
        /// poll after this turns true.
        /// </summary>
        private bool wasStartGameButtonPressed = false;
        /// <summary>
        /// Not read or written anywhere in this class.
        /// </summary>
        private bool isPlatformLoadFinished = false;

        // cached i18n text
        private string loadingText = "Loading";
        /// <summary>
        /// The English defaults are kept unless a localization manager exists during Awake.
        /// </summary>
        private string readyText = "ready";
        private AudioSource uiAudioSourceRef;

        /// <summary>
        /// Static cache shared by Instance and HasInstance; HasInstance reads only this field and
        /// never searches the scene.
        /// </summary>
        private static LaunchUI _instance = null;
        public static LaunchUI Instance
        {
            get
            {
                if (_instance == null)
                {
                    // The scene search runs only while nothing is cached, so the first LaunchUI it
                    // finds stays cached afterwards.
                    _instance = UnityEngine.Object.FindObjectOfType<LaunchUI>();
                }

                return _instance;
            }
        }

        public static bool HasInstance
        {
            get { return _instance != null; }
        }

        ///////////////////////////////////////////
        /// UIControllerBase methods

        protected override void Awake()
        {
            base.Awake();

            // Goes through the getter, so the cache is filled even if nothing has touched Instance
            // yet, and HasInstance reports true from here on.
            _instance = Instance;

            Debug.Log("Launching ....");

            menuScreen = GetComponentInChildren<MenuScreen>(true);
            if (menuScreen == null) {
                Debug.LogError("LaunchUI: MenuScreen not found in scene...");
            }

            // Replaces whatever was assigned to the serialized launchScreen field with the
            // LaunchScreen found among the children, including inactive ones.
            launchScreen = GetComponentInChildren<LaunchScreen>(true);
            if (launchScreen == null) {
                Debug.LogWarning("LaunchUI: LaunchScreen not found in scene...");
            }

            menuScreen.SetHideAtStart(true);

            // force activate everything, so we can track internal panel initialisation
            launchScreen.gameObject.SetActive(true);
            menuScreen.gameObject.SetActive(true);

            // cache static strings
            if (SmartLocalization.LanguageManager.HasInstance) {
                loadingText = SmartLocalization.LanguageManager.Instance.GetTextValue("GENERIC|Loading");
                readyText = SmartLocalization.LanguageManager.Instance.GetTextValue("GENERIC|Ready");
            }

            // cache base ref
            uiAudioSourceRef = _uiAudioSource;

            // Copies the base class ligature setting into the persistent store so other code can
            // read it.
            PersistentData.AreAutoLigaturesEnabled = automaticLigatures;

            // enforce presence
            if (PlatformController.Platform != null) {
                PlatformController.Platform.CurrentPresence = Assets.Platforms.Dalvevio.Platform.Commons.RichPresence.MAINMENU.ToString();
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            // make sure events are properly registered to this class
            menuScreen.OnScreenSubmitPressed -= HandleMenuScreenSubmitEvent;
            menuScreen.OnScreenCancelPressed -= HandleMenuScreenCancelEvent;
            // Removing the handlers before adding them keeps a repeated OnEnable from subscribing
            // the same handler twice.
            menuScreen.OnScreenSubmitPressed += HandleMenuScreenSubmitEvent;
            menuScreen.OnScreenCancelPressed += HandleMenuScreenCancelEvent;

            if (UserDataController.HasInstance) {
                UserDataController.Instance.OnGameOptionsChanged -= ApplyGameOptions;
                UserDataController.Instance.OnGameOptionsChanged += ApplyGameOptions;
            }

            // force activate everything for OnEnable()
            var panels = GetComponentsInChildren<PanelHandlerBase>(true);
            foreach (var panel in panels) {
                // Activating every panel, including inactive ones, makes each of them run its own
                // enable logic now.
                panel.gameObject.SetActive(true);
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            menuScreen.OnScreenSubmitPressed -= HandleMenuScreenSubmitEvent;
            menuScreen.OnScreenCancelPressed -= HandleMenuScreenCancelEvent;

            if (UserDataController.HasInstance) {
                UserDataController.Instance.OnGameOptionsChanged -= ApplyGameOptions;
            }
        }

        protected override void Start()
        {
            base.Start();

            // show loading progress bar, fixed at 0%...
            loadingProgressBar.SetAutoVisibility(true);
            loadingProgressBar.SetProgress(0f);

            // hide 0% progress text at start
            launchScreen.IsCaptionVisible = false;

            // hide the splash screen if it was already shown
            if (PersistentData.DidShowLaunchScreen && !skipMenuScreen) {
                // just hide quickly on Unity component level
                if (launchScreen.PanelCanvas != null) {
                    // Only the canvas component is disabled, so the screen object stays active and
                    // its state is untouched. The splash is then invisible until it is shown
                    // again.
                    launchScreen.PanelCanvas.enabled = false;
                }
            }

            // Both coroutines run side by side. MenuScreenActivator waits until LoadMasterScene
            // has set isMasterSceneLoaded.
            StartCoroutine(LoadMasterScene());
            StartCoroutine(MenuScreenActivator());
        }


        ///////////////////////////////////////////
        /// main method

        // readonly so we can check
        public bool IsMenuScreenVisible
        {
            get
            {
                return (menuScreen != null) && menuScreen.IsVisible;
            }
        }
        public bool IsLaunchScreenVisible
        {
            get
            {
                return (launchScreen != null) && launchScreen.IsVisible;
            }
        }

        public void ShowLaunchScreen() {
            // Hide menuScreen by default
            HideScreenInternal(menuScreen);

            ShowScreenInternal(launchScreen);
            // Once this is set, MenuScreenActivator on later launches goes straight to the menu,
            // and Start hides the splash canvas.
            PersistentData.DidShowLaunchScreen = true;
        }

        public void ShowMenuScreen() {
            // activate state on options
            if (UserDataController.HasInstance) {
                // The menu is the first place where user options become active.
                UserDataController.Instance.Activate();
            }

            // general soft-disable initial splash (if visible)
            HideScreenInternal(launchScreen);
            ShowScreenInternal(menuScreen);
        }


        // sync methods to point AnyKey to the continuation of MasterScene loading
        public void StartFirstLevel() {
            StartMasterScene();
        }

        public void StartMasterScene() {
            // The flag does not activate anything by itself. LoadMasterScene reads it on its next
            // 0.1 s poll after loading reaches 0.9.
            wasStartGameButtonPressed = true;
        }

        public void HandleLaunchScreenSubmitEvent(BaseEventData evt) {
            // engage presence with default intro message
            if (PlatformController.HasInstance && !PlatformController.Instance.IsPlatformNotificationVisible()) {
                PlatformController.Platform?.EngageUser(true);
            }

            // Submits that arrive while the scene, splash or user data are still pending are
            // ignored, so pressing a key early has no effect.
            if (!IsMenuScreenBlocked) {
                if (!skipMenuScreen) {
                    ShowMenuScreen();
                }
                else
                {
                    StartMasterScene();
                }
            }
        }

        public void HandleLaunchScreenCancelEvent(BaseEventData evt) {
            Debug.Log("LaunchScreen Cancel: <do nothing> Got to Intro Anim eventually ?");
        }

        public void HandleMenuScreenSubmitEvent(BaseEventData evt) {
            Debug.Log("MenuScreen Submit: starting MasterScene");
            StartMasterScene();
        }

        public void HandleMenuScreenCancelEvent(BaseEventData evt) {
            Debug.Log("MenuScreen Cancel: switching to LaunchScreen");
            ShowLaunchScreen();
        }


        ///////////////////////////////////////////
        /// blocking conditions

        public bool IsMenuScreenBlocked
        {
            get
            {
                // Without a UserDataController only the scene and splash conditions count; with
                // one, its loading must also have finished.
                return (!isMasterSceneLoaded) ||
                        (!SplashScreen.isFinished) ||
                        (UserDataController.HasInstance && !UserDataController.Instance.IsLoadingFinished);
            }
        }

        // blocking condition for loading the master scene
        private bool IsLoadMasterSceneBlocked
        {
            get {
                // Only user-data loading holds back the scene load. If no UserDataController
                // exists, loading starts at once.
                return UserDataController.HasInstance && !UserDataController.Instance.IsLoadingFinished;
            }
        }

        ///////////////////////////////////////////
        /// coroutines

        IEnumerator MenuScreenActivator() {
            // additional BUSY while waiting for tweens to co-exist with MasterScene possibly loading async and GameDataController ready
            ShowBusy();

            Debug.Log("LaunchUI: waiting for MainMenu to become ready...");
            // Unscaled time keeps the logged wait correct even when Time.timeScale is changed
            // during loading.
            var stamp = Time.unscaledTime;

            // waiting helps to delay the appearance of the MainMenu (otherwize it appears instantly)
            yield return new WaitUntil(() => !IsMenuScreenBlocked);
            Debug.LogFormat("LaunchUI: MainMenu ready after {0} secs...", Time.unscaledTime - stamp);

            HideBusy();

            // stop the progress bar and show the caption
            loadingProgressBar.SetProgress(0f);
            // The progress is reset before the bar is hidden, so it does not briefly show a full
            // bar if it appears again.
            loadingProgressBar.IsVisible = false;
            launchScreen.IsCaptionVisible = true;

            // choose menu screen to present
            // enable back event sending for nav (between menuScreen and LaunchScreen)
            InputController.SendNavigationEvents = true;

            // The first visit in a session shows the launch screen; later visits return straight
            // to the menu unless skipMenuScreen is set.
            if (!skipMenuScreen && PersistentData.DidShowLaunchScreen) {
                ShowMenuScreen();
            } else {
                ShowLaunchScreen();
            }

            // force audio rebuild at last (since MasterScene is under control of a separate loader here)
            ApplyGameOptions();

            // delay play of (possibly frequent) title music so it's not interrupted by the DOTWEEN animation
            StartCoroutine(PlayTitleMusicCoroutine(0.1f));
        }

        IEnumerator PlayTitleMusicCoroutine(float delay) {
            if (!GameAudioPlayer.HasInstance) {
                yield break;
            }

            // WaitForSeconds uses scaled time, so this delay would not end while Time.timeScale is
            // 0. With no audio player the coroutine has already ended above, before waiting.
            yield return new WaitForSeconds(delay);

            // force audio rebuild at last
            ApplyGameOptions();

            Debug.Log("LaunchUI: starting title music...");
            GameAudioPlayer.Instance.PlayMusic(MusicType.Title, 0.3f, true);
        }

        // apply changes (in menu) to current persistent instance
        private void ApplyGameOptions(GameOptions newOptions = null)
        {
            // With no argument, as in the calls from the coroutines, the current stored options
            // are used; the options-changed event passes its own value instead.
            if (newOptions == null && UserDataController.HasInstance)
            {
                newOptions = UserDataController.Instance.CurrentOptions;
            }

            // With neither a passed value nor a UserDataController, no setting is touched.
            if (newOptions == null)
            {
                return;
            }

            if (SmartLocalization.LanguageManager.HasInstance)
            {
                SmartLocalization.LanguageManager.Instance.ChangeLanguage(newOptions.LanguageCode);
            }

            // audio mixer updates
            if (GameAudioPlayer.HasInstance)
            {
                GameAudioPlayer.IsMasterMixerMuted = newOptions.MasterMute;
                GameAudioPlayer.IsSfxMixerMuted = newOptions.EffectsMute;
                GameAudioPlayer.IsMusicMixerMuted = newOptions.MusicMute;

                GameAudioPlayer.MasterVolume = newOptions.MasterVolume;
                GameAudioPlayer.SFXVolume = newOptions.EffectsVolume;
                GameAudioPlayer.MusicVolume = newOptions.MusicVolume;
            }

            // actual set input (converting RuntimeOptions -> InputDevice)
            if (System.Enum.IsDefined(typeof(InputDevice), newOptions.PreferredInput))
            {
                // The stored value is converted only if it names a defined InputDevice member;
                // otherwise the current device is kept.
                InputDevice inputImplied = (InputDevice)newOptions.PreferredInput;

                if (InputController.CurrentInputDevice != inputImplied)
                {
                    // The device is switched only if it is available, so a saved preference for a
                    // missing device leaves input unchanged.
                    if (InputController.HasInputDevice(inputImplied))
                    {
                        InputController.SetCurrentInputDevice(inputImplied);
                    }
                }
            }
        }

        // allows asynchronous loading before displaying the MasterScene
        IEnumerator LoadMasterScene() {
            // allow startup button events
            wasStartGameButtonPressed = false;

            // display BUSY while waiting for early bootstrapping of platform and UserData ?
            ShowBusy();

            loadingProgressBar.SetAutoVisibility(true);
            // A tiny non-zero value, unlike the 0 set in Start, marks the moment the loading
            // coroutine has begun.
            loadingProgressBar.SetProgress(0.001f);

            // details about LoadSceneAsync
            // https://docs.unity3d.com/ScriptReference/SceneManagement.SceneManager.LoadSceneAsync.html

            Debug.LogFormat("LoadMasterScene(): waiting for PlatformController...");
            // The scene load waits only on user data, so saved options are available before the
            // master scene starts loading.
            yield return new WaitUntil(() => !IsLoadMasterSceneBlocked);

            Debug.LogFormat("LoadMasterScene(): unblocked, start async loading operation...");
            // Single mode replaces all currently loaded scenes once activation is allowed.
            AsyncOperation loadOp = SceneManager.LoadSceneAsync(masterSceneName, LoadSceneMode.Single);

            // block activation from operation
            loadOp.allowSceneActivation = false;
            // Registered so completion is reported back here; the handler below holds no logic.
            loadOp.completed += HandleCompletedLoadingMasterScene;

            while (!loadOp.isDone) {
                // The progress values range between 0 and 1 but don't progress in a linear fashion. Ignore the difference between 0.0/0.1 and 0.9/1.0,
                // that takes place when initializing resources, as it's performed on the main thread and therefore blocks all your code.
                if (loadOp.progress < 0.9f) {
                    // Unity stalls progress at 0.9 while activation is disallowed, so dividing by
                    // 0.9 stretches 0..0.9 onto the full bar. For example, progress 0.45 shows as
                    // 0.5.
                    loadingProgressBar.SetProgress(loadOp.progress/0.9f);
                } else {
                    // At this point the scene data is loaded but not active; this flag lets
                    // IsMenuScreenBlocked release the menu.
                    isMasterSceneLoaded = true;

                    // isDone stays false until this becomes true, so the loop keeps polling until
                    // the player starts the game.
                    loadOp.allowSceneActivation = wasStartGameButtonPressed;
                }

                // report progress to loadop in realtime
                yield return new WaitForSecondsRealtime(0.1f);
            }

            // Both conditions are checked again, so the completion log runs only after activation
            // has really finished.
            yield return new WaitUntil(() => loadOp.progress >= 1f && loadOp.isDone);

            Debug.LogFormat("LoadMasterScene(): async loading completed...");
        }

        void HandleCompletedLoadingMasterScene(AsyncOperation loadOp) {
        }
    }
}
