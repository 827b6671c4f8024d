/*
 * Drives the moves between level select, level loading and play. A level scene is loaded
 * additively, its LevelRoot is moved inactive into the active master scene, the level scene is
 * unloaded, and the root is activated and handed to the logic controller when play starts.
 * loadedLevelRoot holds the root from the last load and currentLevel the one in play; loading or
 * returning to the menu first stops and destroys the current level. Loading runs either through a
 * sceneLoaded callback or a coroutine polling an AsyncOperation, chosen by _useAsyncSceneLoading,
 * and startLevelAfterLoad decides whether the level starts at once or waits for the loading
 * screen's start button.
 */
namespace SYDATO.Game {

  using System;
  using System.IO;
  using System.Collections;
  using System.Linq;
  using UnityEngine;
  using UnityEngine.SceneManagement;
  using SYDATO.Core;
  using SYDATO.Game.Logic;
  using SYDATO.Game.Localization;
  using SYDATO.Game.UI;

  public class SceneController : MonoBehaviour {

    public Action<LevelRoot> OnLevelBecameReady = null;

    /// <summary>
    /// Overwritten by every LoadLevelScene call: true only when no loading screen is shown.
    /// </summary>
    [SerializeField] private bool startLevelAfterLoad = true;
    [SerializeField] private bool _useAsyncSceneLoading = false;

    [Header("Editor Only")]
    [SerializeField] private bool skipIntroScreenInEditor = true;

    [SerializeField] private GameAudioPlayer gameAudioPlayerPrefab;

    private LogicController logicCtrl;
    /// <summary>
    /// Level currently handed to the logic controller; set when a level starts.
    /// </summary>
    private LevelRoot currentLevel;
    /// <summary>
    /// Root taken from the most recent load; it stays set after the level starts and is used to
    /// preselect that level in level select.
    /// </summary>
    private LevelRoot loadedLevelRoot;
    private LevelSetSequence levelSequence;

    private static SceneController _instance;
    public static bool HasInstance {
      get { return _instance != null; }
    }

    public static SceneController Instance {
      get {
        if (_instance == null) {
          // Looks up the instance lazily in the scene; logs an error and returns null when there
          // is none.
          _instance = GameObject.FindObjectOfType<SceneController>();
        }
        if (_instance == null) {
          Debug.LogError("SceneController: no singleton instance found in scene...");
        }
        return _instance;
      }
    }

    // Use this for initialization
    void Awake() {
      _instance = Instance; // handles null-check and error-messaging
    }

    // Use this for initialization
    void Start() {
      if (UserDataController.HasInstance) {
        levelSequence = UserDataController.Instance.LevelSetSequence;
      }
      if (LogicController.HasInstance) {
        logicCtrl = LogicController.Instance;
        currentLevel = logicCtrl.CurrentLevel;
        // The logic controller already holds a level and runs its own loop, so nothing is started
        // here.
        if (currentLevel != null && logicCtrl.AutoStartLogicLoop) {
          // we are done here...
          return;
        }
        if (currentLevel == null) {
          // Falls back to any LevelRoot already present in the loaded scenes; with none, level
          // select is shown.
          currentLevel = FindObjectOfType<LevelRoot>();
        }
        if (currentLevel == null) {
          ShowLevelSelect();
        }
        else {
          LogicController.Instance.CurrentLevel = currentLevel;
          StartLevel(currentLevel);
        }
      }
      else {
        Debug.LogError("SceneController: required LogicController Instance missing ...");
      }
    }

    // regular getters/setters:

    public bool UseAsyncSceneLoading {
      get { return _useAsyncSceneLoading; }
    }

    public string LoadedLevelName {
      get { return loadedLevelRoot == null ? null : loadedLevelRoot.LevelName; }
    }

    public string NextLevelName {
      // Null when there is no sequence; otherwise asks it for the level after the loaded one.
      get { return levelSequence == null ? null : levelSequence.GetNextLevelName(LoadedLevelName); }
    }

    public string NextUnsolvedAndUnlockedLevelName {
      get {
        UserDataController udt = UserDataController.Instance;
        if (udt != null && udt.CurrentSaveGameData != null) {
          SaveGameData sgd = udt.CurrentSaveGameData;
          if (sgd != null) {
            // Returns the first unlocked level that has a record with no solve; unlocked levels
            // without any record are skipped, so the result is null unless such a record exists.
            foreach (string ln in udt.LevelSetSequence.GetAllUnlockedLevelNames()) {
              PlayedLevelStats ld = sgd.GetPlayedLevelData(ln);
              if (ld != null && ld.TimesSolved == 0) {
                return ln;
              }
            }
          }
        }
        return null;
      }
    }

    public void ShowLevelSelect() {
      // Until the first level is completed, the select screen is skipped and the first level of
      // the sequence is loaded with its loading screen.
      if (UserDataController.HasInstance && !UserDataController.Instance.IsFirstLevelCompleted) {
        string firstLevelName = levelSequence.GetAllLevelNames()[0];
        DescriptionRecord levelDesc = LanguageResolverBase.LocalizeLevelDescription(levelSequence.GetDescriptionByName(firstLevelName), firstLevelName, true);
        string levelPath = FindLevelScenePath(firstLevelName);
        LoadLevelScene(levelPath, true, levelDesc);
      }
      else {
        ShowLevelSelect(NextUnsolvedAndUnlockedLevelName);
      }
    }

    public void ShowLevelSelect(string selectedLevelName) {
      if (LogicController.Instance != null) {
        LogicController.Instance.StopLogic();
      }
      // Clears both the last loaded root and the level in play before the menu opens.
      if (loadedLevelRoot != null) {
        StopAndUnloadLevel(loadedLevelRoot);
      }
      if (currentLevel != null) {
        StopAndUnloadLevel(currentLevel);
      }
      GameUI.Instance.HideLevelLoadingScreen();
      LevelSelectScreen levelSelScr = GameUI.Instance.ShowLevelSelectScreen(selectedLevelName);
      GameUI.Instance.IsHUDVisible = false;
      // Removing before adding keeps a single subscription however often the screen is shown.
      levelSelScr.OnCancelButtonPressed -= HandleCancelSelectLevelPressed;
      levelSelScr.OnCancelButtonPressed += HandleCancelSelectLevelPressed;
      // Reset to null, then one handler that clears itself on the first click, so a second click
      // does not start a second load.
      levelSelScr.OnLevelSceneClicked = null;
      levelSelScr.OnLevelSceneClicked += delegate (string aPath, DescriptionRecord aDesc) {
        levelSelScr.OnLevelSceneClicked = null;
        GameUI.Instance.HideLevelSelectScreen();
        levelSelScr = null;
        LoadLevelScene(aPath, true, aDesc);
      };
    }

    public void StartLevel(LevelRoot level) {
      if (GameAudioPlayer.HasInstance) {
        GameAudioPlayer.Instance.PlayMusic(MusicType.Silence, 0.3f, true);
      }
      GameUI.Instance.HideLevelLoadingScreen();
      // Roots arrive inactive from MoveLevelRootToMasterScene; activating them here wakes the
      // level's objects.
      level.gameObject.SetActive(true);
      StartCoroutine(StartLoadedLevelCoroutine(level));
    }

    public void ReloadCurrentLevelScene() {
      if (currentLevel == null) {
        ShowLevelSelect();
      }
      else {
        string lpath = currentLevel.SourceScenePath;
        // When the level's source is the active scene itself, the whole scene is reloaded in
        // single mode.
        if (lpath == SceneManager.GetActiveScene().path) {
          // Master scene is currently active...
          // case: re-trying a level/scene a second time without selecting somethin else ...
          SceneManager.LoadScene(SceneManager.GetActiveScene().path);
        }
        else {
          string spath = currentLevel.SourceScenePath;
          StopAndUnloadLevel(currentLevel);
          currentLevel = null;
          // No loading screen here, so startLevelAfterLoad becomes true and the level restarts as
          // soon as it has loaded.
          LoadLevelScene(spath, false);
        }
      }
    }

    public void LoadStartupScene(bool forceLaunchScreen = false, bool blockInputDeviceDetection = false) {
      StopAndUnloadLevel(currentLevel);
      currentLevel = null;
      if (forceLaunchScreen) {
        // PersistentData flags are set before the scene at build index 0 replaces all loaded
        // scenes.
        PersistentData.DidShowLaunchScreen = false;
      }
      PersistentData.BlockInputDetection = blockInputDeviceDetection;
      SceneManager.LoadScene(0);
    }

    public void LoadLevelScene(string scenePath, bool showLoadingScreen = true, DescriptionRecord levelDescription = null) {
      StopAndUnloadLevel(currentLevel);
      currentLevel = null;
      // With a loading screen the level waits for its start button; without one it starts right
      // after loading.
      startLevelAfterLoad = !showLoadingScreen;

      LevelLoadingScreen levelLoadScr = null;

      if (showLoadingScreen) {
        levelLoadScr = GameUI.Instance.ShowLevelLoadingScreen();
        GameUI.Instance.IsHUDVisible = false;
        if (levelDescription != null) {
          levelLoadScr.SetDescription(levelDescription);
          if (UserDataController.HasInstance) {
            // Shows the best score and coins, and a perfect flag when TimesPerfect is above zero,
            // if a record exists; zeros otherwise.
            PlayedLevelStats pls = UserDataController.Instance.GetPlayedLevelStats(levelDescription.LogicName);
            if (pls != null) {
              levelLoadScr.SetScreenScoreValues(pls.MaxScoreAchieved, pls.MaxCoinsAchieved, pls.TimesPerfect > 0);
            }
            else {
              levelLoadScr.SetScreenScoreValues(0, 0, false);
            }
          }
          else {
            levelLoadScr.SetScreenScoreValues(0, 0, false);
          }
        }
      }
      if (levelLoadScr != null) {
        // Sync loading marks the screen ready right away; the async coroutine sets this when it
        // finishes.
        levelLoadScr.IsLevelReadyToStart = !_useAsyncSceneLoading;
        levelLoadScr.OnStartGameButtonPressed -= HandleStartLevelPressed;
        levelLoadScr.OnStartGameButtonPressed += HandleStartLevelPressed;
        levelLoadScr.OnScreenCanceled -= HandleCancelLoadingPressed;
        levelLoadScr.OnScreenCanceled += HandleCancelLoadingPressed;
      }
      if (_useAsyncSceneLoading) {
        StartCoroutine(LoadLevelSceneAsyncCoroutine(scenePath, levelLoadScr));
      }
      else { // sync:
        LoadLevelSceneSyncInternal(scenePath);
      }
    }

    public void StopAndUnloadLevel(LevelRoot level, bool unloadAssets = false) {
      if (level == null) {
        return;
      }
      // Uses logicCtrl from Start, so this needs Start to have found a LogicController.
      logicCtrl.StopAndUnloadCurrentLevel();
      Destroy(level.gameObject);
      if (unloadAssets) {
        // Only on request; frees assets that are no longer referenced after the destroy.
        Resources.UnloadUnusedAssets();
      }
    }

    // *** STATIC HELPERS / UTILITY:

    public static string FindLevelScenePath(string levelName) {
      string lpath = null;
      for (int i = 0; i < SceneManager.sceneCountInBuildSettings; i++) {
        lpath = SceneUtility.GetScenePathByBuildIndex(i).ToLowerInvariant();
        // Case-insensitive prefix match on the file name in build order, so "level1" also matches
        // a "level10" listed before it; the returned path is lowercase.
        if (Path.GetFileNameWithoutExtension(lpath).StartsWith(levelName.ToLowerInvariant())) {
          return lpath;
        }
      }
      return null;
    }

    public static bool ShouldPlayIntroVideo {
      get {
        return UserDataController.HasInstance && UserDataController.Instance.CurrentSaveGameData != null && !UserDataController.Instance.CurrentSaveGameData.HasWatchedIntro;
      }
    }

    // *** Helper methods: ***

    // When loading scenes asynchronous/additive we have to find the level scene root node (component: LevelRoot),
    // deactivate it (as we want to active it ourself when the level is ready to play) and move it to the 'Master Scene'
    // (the scene which handles the SceneController and LogicController):
    private LevelRoot MoveLevelRootToMasterScene(Scene levelScene, Scene masterScene, bool setInactive = true) {
      LevelRoot lr = null;
      GameObject[] rootObjs = levelScene.GetRootGameObjects();
      LevelRoot[] roots = rootObjs.Select(go => go.GetComponent<LevelRoot>()).ToArray();
      // Example: roots A, B and C where only B has ShouldActivate set yield B; with the flag set
      // on none, A is used.
      foreach (LevelRoot lrt in roots) {
        if (lrt == null) { // root objects without a LevelRoot component are skipped
          continue;
        }
        if (lr == null) { // use first LevelRoot found (usually only one per scene...)
          lr = lrt;
        }
        if (lrt.ShouldActivate) { // or the node which has the flag ShouldActivate set, and exit loop
          lr = lrt;
          break;
        }
      }
      if (lr != null) {
        Debug.LogFormat("SceneController: primary LevelRoot node found '{0}'", lr.gameObject.name);
        if (setInactive) {
          lr.gameObject.SetActive(false);
        }
        // Moving the root first keeps it alive when its source scene is unloaded right after.
        SceneManager.MoveGameObjectToScene(lr.gameObject, masterScene);
        return lr;
      }
      else {
        Debug.LogErrorFormat("SceneController: no LevelRoot found in scene '{0}'", levelScene.name);
      }
      return null;
    }

    // *** SYNC/ADDITIVE SCENE LOAD (fallback method:) ***

    private void LoadLevelSceneSyncInternal(string scenePath) {
      // The handler removes itself on the first sceneLoaded event, so it handles only this load.
      SceneManager.sceneLoaded += HandleSceneWasLoadedSync;
      SceneManager.LoadScene(scenePath, LoadSceneMode.Additive);
    }

    private void HandleSceneWasLoadedSync(Scene levelScene, LoadSceneMode mode) {
      SceneManager.sceneLoaded -= HandleSceneWasLoadedSync;
      GameUI.Instance.HideLevelSelectScreen();
      // An additive load leaves the master scene active, so it is the target for the root.
      Scene masterScene = SceneManager.GetActiveScene();
      loadedLevelRoot = MoveLevelRootToMasterScene(levelScene, masterScene);
      SceneManager.UnloadSceneAsync(levelScene);
      if (startLevelAfterLoad) {
        StartLevel(loadedLevelRoot);
      }
    }

    // *** Handlers for UI Events: *** 

    private void HandleStartLevelPressed() {
      if (loadedLevelRoot != null) {
        // The intro is marked watched and saved before the video plays, and this handler is
        // registered for video end, so when it runs again ShouldPlayIntroVideo is false and the
        // level starts.
        if (ShouldPlayIntroVideo) {
          if (GameAudioPlayer.HasInstance) {
            GameAudioPlayer.Instance.PlayMusic(MusicType.Silence, 0.3f, true);
          }
          UserDataController.Instance.CurrentSaveGameData.HasWatchedIntro = true;
          UserDataController.Instance.SaveSaveGameData();
          if (!VideoScreen.HasInstance) { // first intro video ever played -> create controller etc...
            UIControllerBase.CreateVideoScreen();
          }
          VideoScreen.OnVideoFinished += this.HandleStartLevelPressed;
          VideoScreen.PlayIntro(null);
          GameUI.Instance.HideLevelLoadingScreen();
        }
        else { // -> Start level ...
          Debug.Log("SceneController: Player started Level " + loadedLevelRoot.LevelName);
          GameUI.Instance.IsHUDVisible = true;
          StartLevel(loadedLevelRoot);
        }
      }
    }

    private void HandleCancelLoadingPressed() {
      Debug.Log("SceneController: Player canceled Level Loading...");
      // Before the first level is completed, cancelling goes to the startup scene with input
      // device detection blocked, instead of ShowLevelSelect, which would load the first level
      // again.
      if (UserDataController.HasInstance && !UserDataController.Instance.IsFirstLevelCompleted) {
        // For first play -> force load launch scene ...
        LoadStartupScene(false, true);
        return;
      }
      if (loadedLevelRoot != null) {
        // Preselects the level that was being loaded.
        ShowLevelSelect(loadedLevelRoot.LevelName);
      }
      else {
        ShowLevelSelect();
      }
    }

    private void HandleCancelSelectLevelPressed() {
      Debug.Log("SceneController: Player canceled LevelSelect...");
      LoadStartupScene(false, true);
    }

    // *** ASYNC/ADDITIVE SCENE LOADING (better approach:) ***

    private IEnumerator LoadLevelSceneAsyncCoroutine(string scenePath, LevelLoadingScreen loadingScreen) {
      loadedLevelRoot = null;
      Debug.LogFormat("SceneController: asynchronous loading started [{0}]", Path.GetFileName(scenePath));
      Scene masterScene = SceneManager.GetActiveScene();
      AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(scenePath, LoadSceneMode.Additive);
      // While activation is disallowed, Unity holds an additive load at 0.9 progress; the loop
      // reports progress and then allows activation.
      asyncLoad.allowSceneActivation = false; // prevents scene activation
      while (!asyncLoad.isDone) { // scene is not loaded/activated yet
        if (loadingScreen != null) {
          loadingScreen.SetLoadingProgress(asyncLoad.progress);
        }
        // Progress 0.9 means loading is finished and only activation remains, so activation is
        // allowed from here.
        if (asyncLoad.progress >= 0.9f) {
          asyncLoad.allowSceneActivation = true;
        }
        yield return new WaitForEndOfFrame();
      }
      // Scene is loaded now (because 'asyncLoad.isDone' on load progress is set to 'true' after 'asyncLoad.allowSceneActivation = true')
      // -> so we wait until we reached 100% and the AsyncOperation is finished ...
      yield return new WaitUntil(() => asyncLoad.progress >= 1f && asyncLoad.isDone); // now we wait until the AsyncOperation is finished...
      // The loaded scene is found by its file name without the extension.
      Scene levelScene = SceneManager.GetSceneByName(Path.GetFileNameWithoutExtension(scenePath));
      loadedLevelRoot = MoveLevelRootToMasterScene(levelScene, masterScene);
      yield return new WaitForEndOfFrame();
      // The root already sits in the master scene, so unloading the level scene does not take it
      // along.
      AsyncOperation asynUnload = SceneManager.UnloadSceneAsync(levelScene);
      yield return new WaitUntil(() => asynUnload.isDone && asynUnload.progress >= 1f); // now we wait until the AsyncOperation is also finished...
      if (loadingScreen != null) {
        loadingScreen.SetLoadingProgress(1f); // last status update, to ensure we reach 100%!
      }
      yield return new WaitForEndOfFrame();
      // Either start at once or mark the screen ready, so the player's start press runs
      // HandleStartLevelPressed.
      if (startLevelAfterLoad) {
        StartLevel(loadedLevelRoot);
      }
      else if (loadingScreen != null) {
        loadingScreen.IsLevelReadyToStart = true;
      }
    }

    // *** Coroutine for starting a specific level ...

    private IEnumerator StartLoadedLevelCoroutine(LevelRoot level) {
      // From here the logic controller and this controller point at the same level.
      logicCtrl.CurrentLevel = currentLevel = level;
      logicCtrl.InitializeLevel(level);
      // Waits one frame after InitializeLevel before the game can start.
      yield return new WaitForEndOfFrame();
      // In the editor with skipIntroScreenInEditor set, the intro screen is skipped and the loop
      // starts at once.
      if (Application.isEditor && skipIntroScreenInEditor) { // Fast starting when in editor...
        logicCtrl.StartGame();
      }
      else {
        // Preview of Level for the Player: How to finish, ...
        LevelIntroScreen iscr = GameUI.Instance.ShowLevelIntroScreen(level.Description.PrettyName, level.Description.IconSprite);
        iscr.OnStartGameTrigger += delegate (float time) {
          Debug.LogFormat("IntroScreen: StartGame triggered after {0} secs", time);
          logicCtrl.StartGame(); // Start logicloop 
        };
        iscr.OnLevelIntroFinished += delegate () {// End of LevelIntroScreen after clicking start button...
          // Hides the intro screen only if it is still showing.
          if (iscr.IsVisible) {
            GameUI.Instance.HideLevelIntroScreen();
          }
        };
      }
    }

  }

}
