/*
 * Holds the player's options and save progress for the running session and moves them to and from
 * the platform storage layer. On start it waits, up to a timeout, for the platform controller to
 * become ready, then loads options and save data asynchronously; two flags record when each load
 * has finished. Each finished level updates its stats, writes the save back, recomputes which
 * level sets are unlocked from coin and score totals, and then fires achievements that depend on
 * the new state. The reset prompts open localized message boxes whose OK result replaces options
 * or save data with defaults and stores them.
 */
using Assets.Platforms.Dalvevio;
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Platforms.Dalvevio.Achievements;
using Assets.Platforms.Dalvevio.Promises;
using SYDATO.Game.Logic;
using SYDATO.Game.UI;
using SmartLocalization;
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace SYDATO.Game
{
    public class UserDataController : MonoBehaviour
    {
        /// <summary>
        /// When set, Awake moves this object out of scene unloading so the single instance survives
        /// scene changes.
        /// </summary>
        [SerializeField]
        private bool dontDestroyOnLoad = true;
        /// <summary>
        /// Copied into enabled at the end of Awake; a disabled controller can be switched on later
        /// with Activate.
        /// </summary>
        [SerializeField]
        private bool activeAtLaunch = true;
        
        /// <summary>
        /// Localization keys for the two reset prompts; a key missing from the language data is
        /// shown as raw text with a marker instead of failing.
        /// </summary>
        [Header("Localization")]
        [SerializeField] 
        private string resetOptionsPromptTitleKey = "UI|MessageBox|ResetOptionsTitle"; 
        [SerializeField] 
        private string resetOptionsPromptBodyKey = "UI|MessageBox|ResetOptionsBody"; 
        [SerializeField] 
        private string resetSaveGamesPromptTitleKey = "UI|MessageBox|ResetSaveGamesTitle"; 
        [SerializeField] 
        private string resetSaveGamesPromptBodyKey = "UI|MessageBox|ResetSaveGamesBody";
        
        /// <summary>
        /// Raised by the CurrentOptions setter, including when loaded or reset options are
        /// assigned, with the new options as argument.
        /// </summary>
        public Action<GameOptions> OnGameOptionsChanged = null;
        
        /// <summary>
        /// Required: Awake disables the whole object when this is unassigned, and the lock,
        /// achievement and default-save code indexes into it without null checks.
        /// </summary>
        [SerializeField]
        private LevelSetSequence _levelSetSequence = null;

        /// <summary>
        /// Set to defaults in Awake, so options are usable before loading finishes or when storage
        /// never becomes ready.
        /// </summary>
        private GameOptions _currentOptions = null;
        /// <summary>
        /// Stays null until a load, a reset or the first finished level creates it; null makes
        /// several queries return false or null.
        /// </summary>
        private SaveGameData _currentSaveGameData = null;
        /// <summary>
        /// Tracks tutorials finished in this session while no save data exists; it is never written
        /// to storage.
        /// </summary>
        private List<TutorialID> sessionCompletedTutorials = null;

        /// <summary>
        /// Both flags must be true for IsLoadingFinished; the loaders clear them before starting
        /// and set them when their result is applied.
        /// </summary>
        private bool _isSaveGameLoadingFinished = false;
        private bool _isOptionsLoadingFinished = false;
        
        /// <summary>
        /// Cached by Instance and Awake; HasInstance reads only this field.
        /// </summary>
        private static UserDataController _instance = null;

        /// <summary>
        /// Global static singleton instance-property for easy access per project.
        /// </summary>
        public static UserDataController Instance
        {
            // Searches the scene only while nothing is cached, so the first caller may find the
            // controller even before its Awake has run.
            get
            {
                if(_instance == null)
                {
                    _instance = FindObjectOfType<UserDataController>();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Is a <see cref="UserDataController"/> instance present in the scene?
        /// </summary>
        public static bool HasInstance => _instance != null;

        /// <summary>
        /// Keeps one controller: the first to wake caches itself via Instance, and any later copy
        /// destroys its own GameObject at once and stops before touching shared state.
        /// </summary>
        private void Awake()
        {
            if(_instance == null)
            {
                _instance = this;
            }
            else if (_instance != this)
            {
                DestroyImmediate(gameObject);
                return;
            }
            
            // Checked before DontDestroyOnLoad, so a misconfigured controller is disabled and
            // never made persistent.
            if (_levelSetSequence == null)
            {
                Debug.LogError("UserDataController: no LevelSetSequence assigned, disabling UserDataController ...");
                gameObject.SetActive(false);
                return;
            }
            
            // pre creation of default OptionsData
            _currentOptions = new GameOptions();
            
            if (dontDestroyOnLoad)
            {
                DontDestroyOnLoad(_instance.gameObject);
            }
            
            sessionCompletedTutorials = new List<TutorialID>();

            enabled = activeAtLaunch;
        }

        /// <summary>
        /// Runs as a coroutine; loading only begins after the platform layer reports ready or the
        /// timeout passes, whichever comes first.
        /// </summary>
        private IEnumerator Start()
        {
            // make sure we have a PlatformController instance in our scene
            if (PlatformController.Instance == null)
            {
                // Adds a platform controller to this GameObject when none exists and waits a frame
                // so its startup can run.
                gameObject.AddComponent<PlatformController>();
                yield return new WaitForEndOfFrame();
            }
            
            Debug.Log("UserDataController: waiting for PlatformController.IsReady...");
            
            // if PlatformController isn't ready within LoadingTimeout secs.
            // something must have gone wrong. 
            float timeoutTime = Time.unscaledTime + PlatformController.LoadingTimeout;
            
            // Uses unscaled time so a paused or slowed time scale does not stretch the wait.
            yield return new WaitUntil(()=> 
                PlatformController.IsReady || Time.unscaledTime > timeoutTime);

            yield return new WaitForEndOfFrame();
            
            Debug.Log("UserDataController: done waiting for PlatformController.IsReady...");

            if (PlatformController.IsReady)
            {
                // Logs the time since waiting began: started at 10 s with a 5 s timeout gives a
                // deadline of 15; ready at 12 s logs 5 - 15 + 12 = 2 seconds.
                Debug.LogFormat("UserDataController: PlatformController.IsReady after {0} secs... "
                    , PlatformController.LoadingTimeout - timeoutTime + Time.unscaledTime);
                
                PlatformController.DoesSaveGameExist();

                // Both loads start here without waiting for each other; each sets its own finished
                // flag from its callback.
                LoadGameOptions();
                LoadSaveGameData();
            }
            else
            {
                // Without storage both flags are forced true so waiting code can go on with the
                // default options from Awake and no save data.
                Debug.LogWarning("UserDataController: PlatformController.IsReady timeout or no storage\n. " +
                                 "Game options and savegames will NOT be preserved...");
                
                _isSaveGameLoadingFinished = true;
                _isOptionsLoadingFinished = true;
            }
        }

        /// <summary>
        /// After this IsLoadingFinished stays false until LoadGameOptions and LoadSaveGameData have
        /// finished again; if the platform is not ready, LoadSaveGameData leaves its flag
        /// untouched.
        /// </summary>
        public void ResetLoadingFinished()
        {
            _isSaveGameLoadingFinished = _isOptionsLoadingFinished = false;
            Debug.Log("UserDataController: reset isLoadingFinished ... ");
        }

        public bool IsLoadingFinished => _isSaveGameLoadingFinished && _isOptionsLoadingFinished;

        /// <summary>
        /// Mirrors platform readiness, which is also the condition Start uses to choose between
        /// loading and in-memory defaults.
        /// </summary>
        public bool IsSaveDataPersistent => PlatformController.IsReady;

        public LevelSetSequence LevelSetSequence => _levelSetSequence;

        public GameOptions CurrentOptions
        {
            get => _currentOptions;
            set
            {
                _currentOptions = value;
                OnGameOptionsChanged?.Invoke(_currentOptions);
            }
        }

        /// <summary>
        /// Assigning through this setter recomputes level-set locks; the loader assigns the field
        /// directly and refreshes the locks itself.
        /// </summary>
        public SaveGameData CurrentSaveGameData
        {
            get => _currentSaveGameData;
            set
            {
                _currentSaveGameData = value;
                // refresh locking of all levels with new data
                RefreshLevelSetLocks();
            }
        }

        /// <summary>
        /// Counterpart to activeAtLaunch for a controller that started disabled.
        /// </summary>
        public void Activate()
        {
            enabled = true;
        }

        /// <summary>
        /// Looks up the first name of the sequence's flattened level list; the stats entry is read
        /// without a null check, which relies on default saves prefilling every level.
        /// </summary>
        public bool IsFirstLevelCompleted
        {
            get
            {
                if(_levelSetSequence == null  || _currentSaveGameData == null)
                {
                    return false;
                }
                
                var firstLevelName = _levelSetSequence.GetAllLevelNames()[0];
                var firstLevelData = _currentSaveGameData.GetPlayedLevelData(firstLevelName);
                return firstLevelData.TimesSolved > 0;
            }
        }

        /// <summary>
        /// Same check as IsFirstLevelCompleted, for the level at index LevelCount - 1 of the
        /// flattened list.
        /// </summary>
        public bool IsLastLevelCompleted
        {
            get
            {
                if(_levelSetSequence == null || _currentSaveGameData == null)
                {
                    return false;
                }
                
                var secondLevelName = _levelSetSequence.GetAllLevelNames()[_levelSetSequence.LevelCount - 1];
                var secondLevelData = _currentSaveGameData.GetPlayedLevelData(secondLevelName);
                return secondLevelData.TimesSolved > 0;
            }
        }

        public bool AreAllTutorialsCompleted
        {
            get
            {
                if (_currentSaveGameData == null)
                {
                    return false;
                }

                var completedSaved = _currentSaveGameData.GetCompletedTutorials();

                // Compares with >= against the count of available tutorials; with 5 available, 5
                // or more stored completions count as all done.
                return completedSaved.Count >= TutorialManager.AvailableTutorialCount;
            }
        }

        /// <summary>
        /// Chekck if a tutorial separated by <see cref="id"/> was completed.
        /// Optionally sets tutorial with <see cref="id"/> as completed, meaning it will
        /// no longer be opened upon a visit with <see cref="SYDATO.Game.Logic.TutorialManager"/>
        /// component on the LevelRoot in question.
        /// </summary>
        /// <param name="id">ID of tutorial to query</param>
        /// <param name="setCompleted">should tutorial be marked completed</param>
        /// <returns></returns>
        public bool CheckTutorialCompleted(TutorialID id, bool setCompleted)
        {
            // With save data the stored record answers; without it the session list below is used,
            // so progress made before save data exists is not carried into it.
            if (_currentSaveGameData != null)
            {
                return _currentSaveGameData.CheckTutorialCompleted(id, setCompleted);
            }
            else
            {
                // Returns the state before marking: the first call with setCompleted true returns
                // false and records the id, later calls return true, and the list never holds
                // duplicates.
                bool completed = sessionCompletedTutorials.Contains(id);
                
                if (setCompleted && !completed)
                {
                    sessionCompletedTutorials.Add(id);
                }
                
                return completed;
            }
        }

        public void ClearCompletedTutorials()
        {
            // Clears the session list and, when save data exists, the stored record as well.
            sessionCompletedTutorials?.Clear();
            _currentSaveGameData?.ClearCompletedTutorials();
        }
       

        /// <summary>
        /// Clears the finished flag first; it is set again only when HandleOptionsLoaded receives
        /// non-null options, either the loaded ones or fresh defaults on a load error.
        /// </summary>
        public void LoadGameOptions()
        {
            _isOptionsLoadingFinished = false;
            
            PlatformController.LoadOptions().Then(promise =>
            {
                HandleOptionsLoaded(promise.Value);
               
            }).OnError(promise =>
            {
                Debug.LogWarning("UserDataController: No settings found. Using default options.");
                var options = new GameOptions();
                HandleOptionsLoaded(options);
            });
        }

        private void HandleOptionsLoaded(GameOptions options)
        {
            // A null value from a successful load changes nothing and leaves the finished flag
            // false.
            if (options != null)
            {
                // fix weird Hindian 'hi' - language code that SmartLocalization doesn't even have
                // we'll just reset this to the default language.
                if (options.LanguageCode.Equals("hi"))
                {
                    options.LanguageCode = LanguageManager.DefaultLanguage;
                }
                            
                // Assigned through the property so OnGameOptionsChanged listeners receive the
                // loaded options.
                CurrentOptions = options;
                _isOptionsLoadingFinished = true;
                Debug.Log("UserDataController: GameOptions loaded...");
            }
        }

        public void SaveGameOptions()
        {
            if (_currentOptions != null)
            {
                SaveGameOptions(_currentOptions);
            }
        }
        /// <summary>
        /// Writes only when a platform controller exists; otherwise the call does nothing and
        /// options last only for the session.
        /// </summary>
        public void SaveGameOptions(GameOptions options)
        {
            if (PlatformController.HasInstance)
            {
                PlatformController.SaveOptions(options, () =>
                {
                    Debug.Log("UserDataController: GameOptions saved successfully...");
                });
            }
        }

        /// <summary>
        /// Defaults are applied and announced first, so the game uses them even when there is no
        /// platform controller to store them.
        /// </summary>
        public void ResetGameOptions()
        {
            CurrentOptions = new GameOptions();
            
            if (PlatformController.HasInstance)
            {
                // The stored options are deleted before the defaults are written back.
                PlatformController.DeleteOptions();
                SaveGameOptions(CurrentOptions);
            }
        }

        /// <summary>
        /// Updates the played level's stats, persists the save, then refreshes locks before
        /// checking achievements so the season unlock checks see the result of this game.
        /// </summary>
        public void ApplyGameEndScore(LevelRoot level, GameScore score, bool success)
        {
            // A first finished level without save data creates and stores default data, replacing
            // any session-only tutorial progress.
            if (CurrentSaveGameData == null)
            {
                ResetSaveGameData();
            }

            var playedLevelStats = _currentSaveGameData.GetPlayedLevelData(level.LevelName);
            // Every finished game counts as played; solved and perfect counts rise only on
            // success, and perfect only when also scored as perfect.
            playedLevelStats.IncreaseTimesPlayed();

            if (success)
            {
                playedLevelStats.IncreaseTimesSolved();
                
                if (score.HasAchievedPerfect)
                {
                    playedLevelStats.IncreaseTimesPerfect();
                }
                
                // The score values are handed to the stats setters as they are; how they compare
                // with earlier bests is decided inside PlayedLevelStats.
                playedLevelStats.MaxCoinsAchieved = score.CoinCount;
                playedLevelStats.MaxScoreAchieved = score.TotalScore;
                playedLevelStats.MinSolveTime = score.GameTimeSeconds;
            }

            playedLevelStats.LastPlayedTime = DateTime.Now;
            // The stats are written back into the save data before it is stored.
            _currentSaveGameData.SetPlayedLevelData(playedLevelStats);
            SaveSaveGameData();

            RefreshLevelSetLocks();
            
            // handle unlocking of achievements
            if (success)
            {
                CheckAndUnlockAchievements(_currentSaveGameData);
            }
        }
        
        /// <summary>
        /// Passes one achievement to the platform's achievement system, skipping it with a warning
        /// when the Steam client is not running and logging an error when no achievement system
        /// exists.
        /// </summary>
        private void TriggerAchievementStub(AchievementShort acv)
        {
            if (PlatformController.HasInstance)
            {
                if (PlatformController.Instance.AchievementSystem != null)
                {
                    Debug.LogFormat("Achievements: triggering achievement '{0}'", acv);
                    
                    if (!SteamAPI.IsSteamRunning())
                    {
                        Debug.LogWarningFormat("Achievements: Steam client not available, skipping achievement trigger...");
                        return;
                    }

                    PlatformController.Instance.AchievementSystem?.TriggerAchievement(acv);
                }
                else
                {
                    Debug.LogError("UserDataController: can't trigger achievement, no AchievementSystem on PlatformController...");
                }
            }
        }
        /// <summary>
        /// Runs after every successful level, so every achievement whose condition holds is
        /// triggered again each time; repeat calls are passed to the achievement system unchanged.
        /// </summary>
        private void CheckAndUnlockAchievements(SaveGameData data)
        {
            if(data == null || !PlatformController.HasInstance)
                return;

            var aSys = PlatformController.Instance.AchievementSystem;
            
            // Pilot - first level completed
            if (IsFirstLevelCompleted)
            {
                // The season unlock checks below read IsUnlocked flags that RefreshLevelSetLocks
                // has just updated from the save data.
                TriggerAchievementStub(AchievementShort.Pilot);
            }
            
            // second season unlocked
            if(_levelSetSequence.SecondSeason != null && _levelSetSequence.SecondSeason.IsUnlocked)
            {
                TriggerAchievementStub(AchievementShort.SecondSeason);
            }
            
            // third season unlocked
            if(_levelSetSequence.ThirdSeason != null && _levelSetSequence.ThirdSeason.IsUnlocked)
            {
                TriggerAchievementStub(AchievementShort.ThirdSeason);
            }
            
            // fourth season unlocked
            if(_levelSetSequence.FourthSeason != null && _levelSetSequence.FourthSeason.IsUnlocked)
            {
                TriggerAchievementStub(AchievementShort.FourthSeason);
            }
            
            // Finale - last level unlocked
            if (_levelSetSequence.IsLevelUnlocked(_levelSetSequence.LastLevelName))
            {
                TriggerAchievementStub(AchievementShort.Finale);
            }
                
            // check which level sets are solved
            bool lsSolved1 = CheckLevelSetSolved(_levelSetSequence.FirstSeason);
            // CheckLevelSetSolved returns false for a missing season, so a sequence with fewer
            // seasons never grants the matching strike achievements.
            bool lsSolved2 = CheckLevelSetSolved(_levelSetSequence.SecondSeason);
            bool lsSolved3 = CheckLevelSetSolved(_levelSetSequence.ThirdSeason);
            bool lsSolved4 = CheckLevelSetSolved(_levelSetSequence.FourthSeason);
            
            // First Strike - first season solved
            if (lsSolved1)
            {
                TriggerAchievementStub(AchievementShort.FirstStrike);
            }
            
            // Second Strike - second season solved
            if (lsSolved2)
            {
                TriggerAchievementStub(AchievementShort.SecondStrike);
            }
            
            // Third Strike - third season solved
            if (lsSolved3)
            {
                TriggerAchievementStub(AchievementShort.ThirdStrike);
            }

            // Home Run - fourth season solved
            if (lsSolved4)
            {
                TriggerAchievementStub(AchievementShort.HomeRun);
            }

            // Winning the game means the sequence's last level has been solved at least once;
            // Prank Master additionally needs every level of all four seasons solved.
            var finaleStats = data.GetPlayedLevelData(_levelSetSequence.LastLevelName);
            if (finaleStats != null && finaleStats.TimesSolved > 0)
            {
                // All That's Well - win game
                TriggerAchievementStub(AchievementShort.AllThatsWell);
                
                // Prank Master - win the game with all seasons solved
                if (lsSolved1 && lsSolved2 && lsSolved3 && lsSolved4)
                {
                    TriggerAchievementStub(AchievementShort.PrankMaster);
                }
            }
               
           
        }

        /// <summary>
        /// Does nothing unless the platform is ready; Start calls it only in that case.
        /// </summary>
        public void LoadSaveGameData()
        {
            if (PlatformController.IsReady)
            {
                bool shouldSave = false;

                // An existing save is loaded asynchronously; with none, defaults are created,
                // written and marked finished at once.
                if (PlatformController.DoesSaveGameExist())
                {
                    _isSaveGameLoadingFinished = false;
                    
                    PlatformController.LoadSaveGame().Then(result =>
                    {
                        var data = result.Value;

                        // A missing save or one with no level stats is replaced by defaults, which
                        // are then written back to storage.
                        if (data == null || data.LevelStatsCount == 0)
                        {
                            // load is not successful, create default data instead
                            Debug.Log("UserDataController: new default savegame data created");
                            _currentSaveGameData = CreateDefaultSaveGameData();
                            shouldSave = true;
                        }
                        else
                        {
                            _currentSaveGameData = data;
                        }

                        // write defaults for new savegame
                        if (shouldSave)
                        {
                            PlatformController.SaveSaveGame(_currentSaveGameData, null);
                        }

                        // The locks are refreshed here because the save data was assigned to the
                        // field, which skips the property setter.
                        RefreshLevelSetLocks();
                        _isSaveGameLoadingFinished = true;
                        Debug.LogFormat("UserDataController: loaded SaveGameData '{0}'"
                            ,data==null ? "<NULL>":data.PlayerName);
                    });
                }
                else
                {
                    _currentSaveGameData = CreateDefaultSaveGameData();
                    PlatformController.SaveSaveGame(_currentSaveGameData, null);
                    RefreshLevelSetLocks();
                    _isSaveGameLoadingFinished = true;
                }
            }
        }
        
        public void SaveSaveGameData()
        {
            if (_currentSaveGameData != null)
            {
                SaveSaveGameData(_currentSaveGameData);
            }
        }

        /// <summary>
        /// Writes only when a platform controller exists; otherwise progress stays in memory.
        /// </summary>
        public void SaveSaveGameData(SaveGameData savegame)
        {
            if (PlatformController.HasInstance)
            {
                PlatformController.SaveSaveGame(savegame, () =>
                {
                    Debug.Log("UserDataController: SaveGameData saved successfully...");
                });
            }
        }

        /// <summary>
        /// Assigning through the property recomputes level-set locks from the empty stats before
        /// the old save is deleted and the defaults are stored.
        /// </summary>
        public void ResetSaveGameData()
        {
            CurrentSaveGameData = CreateDefaultSaveGameData();
            
            if (PlatformController.HasInstance)
            {
                PlatformController.DeleteSaveGame(null);
                SaveSaveGameData(CurrentSaveGameData);
            }
        }

        /// <summary>
        /// The message box's result handler resets options on OK; an optional extra handler is
        /// attached to the same event, and the box is returned so the caller can keep track of it.
        /// </summary>
        public MessageBox DisplayResetOptionsPrompt(PanelHandlerBase owner = null, Action<MessageBox, MessageBoxEvent, bool> messageBoxEventHandler = null)
        {
            var lm = LanguageManager.Instance;
            
            string title = lm.HasKey(resetOptionsPromptTitleKey) ? lm.GetTextValue(resetOptionsPromptTitleKey) : "_Missing_Key_ : " + resetOptionsPromptTitleKey;
            string body = lm.HasKey(resetOptionsPromptBodyKey) ? lm.GetTextValue(resetOptionsPromptBodyKey) : "_Missing_Key_ : " + resetOptionsPromptBodyKey;
			
            var mb = UIControllerBase.Instance.OpenMessageBox(
                title, 
                body,
                lm.GetTextValue("TRC|GENERIC|Ok"),
                lm.GetTextValue("TRC|GENERIC|Cancel"),
                MessageType.Warning,
                CheckResetOptionsPromptResult
            );

            mb.Owner = owner;

            if (messageBoxEventHandler != null)
            {
                mb.OnMessageBoxEvent += messageBoxEventHandler;
            }
            
            return mb;
        }

        /// <summary>
        /// Same prompt flow as the options prompt, but OK resets the save data instead.
        /// </summary>
        public MessageBox DisplayResetSaveGamesPrompt(PanelHandlerBase owner = null, Action<MessageBox, MessageBoxEvent, bool> messageBoxEventHandler = null)
        {
            var lm = LanguageManager.Instance;

            string title = lm.HasKey(resetSaveGamesPromptTitleKey) ? lm.GetTextValue(resetSaveGamesPromptTitleKey) : "_Missing_Key_ : " + resetSaveGamesPromptTitleKey;
            string body = lm.HasKey(resetSaveGamesPromptBodyKey) ? lm.GetTextValue(resetSaveGamesPromptBodyKey) : "_Missing_Key_ : " + resetSaveGamesPromptBodyKey;
			
            var mb = UIControllerBase.Instance.OpenMessageBox(
                title, 
                body,
                lm.GetTextValue("TRC|GENERIC|Ok"),
                lm.GetTextValue("TRC|GENERIC|Cancel"),
                MessageType.Warning,
                CheckResetSaveGamesResult
            );

            mb.Owner = owner;

            if (messageBoxEventHandler != null)
            {
                mb.OnMessageBoxEvent += messageBoxEventHandler;
            }
            
            return mb;
        }

        /// <summary>
        /// Returns null when no save data exists yet.
        /// </summary>
        public PlayedLevelStats GetPlayedLevelStats(string levelName)
        {
            if (_currentSaveGameData != null)
            {
                return _currentSaveGameData.GetPlayedLevelData(levelName);
            }

            return null;
        }

        /// <summary>
        /// A set counts as solved only when every level in it has been solved at least once; a null
        /// set or missing save data gives false, and a set with no levels gives true.
        /// </summary>
        public bool CheckLevelSetSolved(LevelSet set)
        {
            if(set == null || _currentSaveGameData == null)
            {
                return false;
            }

            foreach (var ln in set.LevelNames)
            {
                var d = _currentSaveGameData.GetPlayedLevelData(ln);
                if (d == null || d.TimesSolved <= 0)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Walks the chain of level sets from the first; each next set's lock state is decided by
        /// the coin and score totals of the set before it only.
        /// </summary>
        public void RefreshLevelSetLocks()
        {
            if (_currentSaveGameData == null)
                return;

            // set 1 unlocked by default
            var root = _levelSetSequence.LevelSets[0];
            // The first set is unlocked unconditionally; it has no predecessor to earn it.
            root.IsUnlocked = true;

            while (root != null)
            {
                // sum and refresh lock states sequentially
                _currentSaveGameData.GetCoinsAndScoreSumsForLevels(out var levelSetCoins, out var levelSetScore, root.LevelNames);
                // Example: if the current set's levels total 40 coins and 900 points, the next set
                // receives RefreshLockedState(40, 900); the loop ends at the set with no
                // successor.
                var nextSet = root.NextLevelSet;
                
                if (nextSet != null)
                {
                    nextSet.RefreshLockedState(levelSetCoins, levelSetScore);
                }

                root = nextSet;
            }

            Debug.Log("UserDataController: LevelSetLocks refreshed due to SaveGameData changes...");
        }
        
        /// <summary>
        /// Logs one line per level in sequence order, with the name left-aligned and padded to 30
        /// characters, then its lock state.
        /// </summary>
        public void DumpLevelSetLocks()
        {
            var dump = $"##### LevelLocks ( SaveGame | LevelSet ) #####\n";
            
            foreach (var ln in _levelSetSequence.GetAllLevelNames())
            {
                dump += $"{ln,-30}\t{(_levelSetSequence.IsLevelUnlocked(ln) ? "Unlocked" : "Locked") }\n";
            }
            
            Debug.Log(dump);
        }
        
        /// <summary>
        /// Any answer other than OK only closes the box; a box that will not close on its own is
        /// closed here.
        /// </summary>
        private void CheckResetSaveGamesResult(MessageBox msgBox, MessageBoxEvent evt, bool willBeClosed)
        {
            // bind result handler only once
            msgBox.OnMessageBoxEvent -= CheckResetSaveGamesResult;
            
            if (evt == MessageBoxEvent.Ok)
            {
                ResetSaveGameData();                                    
            }
            
            if (!willBeClosed)
            {
                UIControllerBase.Instance.CloseMessageBox();
            }
        }
        
        /// <summary>
        /// Same handling as the save-game prompt, but OK resets the options.
        /// </summary>
        private void CheckResetOptionsPromptResult(MessageBox msgBox, MessageBoxEvent evt, bool willBeClosed)
        {
            // bind result handler only once
            msgBox.OnMessageBoxEvent -= CheckResetOptionsPromptResult;

            if (evt == MessageBoxEvent.Ok)
            {
                ResetGameOptions();
            }

            if (!willBeClosed)
            {
                UIControllerBase.Instance.CloseMessageBox();
            }
        }

        /// <summary>
        /// Creates one empty stats entry per level in the whole sequence so that later lookups by
        /// level name find a record.
        /// </summary>
        private SaveGameData CreateDefaultSaveGameData()
        {
            var data = new SaveGameData();
            
            // prefill level stats
            var firstSet = _levelSetSequence.LevelSets[0];
            var firstLevelName = firstSet.LevelNames;

            var lvlNames = _levelSetSequence.GetAllLevelNames();

            foreach (var ln in lvlNames)
            {
                var stats = new PlayedLevelStats(ln);
                data.SetPlayedLevelData(stats);    
            }

            return data;
        }
        
    }
}
