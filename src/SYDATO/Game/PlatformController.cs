/*
 * Connects the game to a Steam-backed platform layer. Awake creates the platform, a notification
 * manager and the savegame storage. A promise chain then runs through storage instantiation,
 * client start, user storage and achievement storage before IsReady is set. Saving options,
 * deleting options, saving and loading games do nothing until IsReady is true, and all of them
 * share the static storage field. Storage failures are routed through HandlePlatformError into
 * platform notifications, which Update pumps every frame along with the platform and the update
 * dispatcher. Application exit is intercepted through Unity's wantsToQuit hook and a confirmation
 * prompt, unless the fast-exit flag is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SYDATO.Game.UI;
using SYDATO.Game.Logic;
using Rewired;
using System;
using System.Text;
using System.IO;
using Assets.Platforms.Dalvevio.Platform.Steam;
using Assets.Platforms.Dalvevio.Platform.Commons;
using Assets.Platforms.Dalvevio.Achievements;
using Assets.Platforms.Dalvevio.Promises;

namespace SYDATO.Game
{
	//Class PlatformController - Base class to handle all the Platform specific stuffs
	public class PlatformController : MonoBehaviour, Assets.Platforms.Dalvevio.Platform.Commons.ICoroutineService
	{
		/// <summary>
		/// Read through LoadingTimeout only while an instance exists; before that,
		/// DefaultLoadingTimeout is returned instead.
		/// </summary>
		[SerializeField] private float _loadingTimeout = 6000.0f;
		[SerializeField] private MessageBox _messageBoxPrefab = null;

		public const uint SteamAppId = 0;

		/// <summary>
		/// Name of the relative path to where our settings file are on the platform
		/// </summary>
		public const string SettingsFileName = "SYDATOSettings";

		/// <summary>
		/// Assigned in Awake of the surviving instance. Static members such as HandlePlatformError
		/// call it without a null check, so they depend on Awake having run first.
		/// </summary>
		public static IPlatform Platform;

		public IAchievementStorage AchievementStorage { get; private set; }

		GameApplication mApplication = null;
		public IAchievementSystem AchievementSystem;
		private readonly Queue<Action> mPlatformActionQueue = new Queue<Action>();
		/// <summary>
		/// Shared by every static save, load and delete member. It is created in Awake, and
		/// DoesOptionsExist, LoadOptions and DeleteSaveGame dereference it without checking, so
		/// they must not run before Awake.
		/// </summary>
		static ISavegameStorage mSavegameStorage;
		private Assets.Platforms.Dalvevio.Timing.UpdateDispatcher mUpdateDispatcher;
		/// <summary>
		/// Set to false when LoadOptions starts and to true by HandleOptionsLoaded, whichever
		/// branch produced the options.
		/// </summary>
		static bool loadOptionsCompleted;
		static GameOptions loadedOptions;
		private const float DefaultLoadingTimeout = 6000.0f;

		/// <summary>
		/// One instance is reused every frame: Update overwrites it with the scaled and unscaled
		/// delta before handing it to the platform and the dispatcher.
		/// </summary>
		private readonly Assets.Platforms.Dalvevio.Time.DeltaTime mDeltaTime = new Assets.Platforms.Dalvevio.Time.DeltaTime(0.0f, 0.0f);
		/// <summary>
		/// QueryApplicationExit returns this value. Only the Ok button of the exit prompt sets it
		/// to true, so until then each quit request is cancelled and the prompt is shown instead.
		/// </summary>
		static bool allowApplicationExit = false;
		/// <summary>
		/// Flag to enable fast exit, bypassing everything expensive like closing UI, showing messageboxes, closing the level scene, saving game
		/// </summary>
		static bool forceFastExit = false;
		/// <summary>
		/// Holds the open exit prompt so a repeated quit request does not open a second one. It is
		/// cleared again when the prompt is cancelled.
		/// </summary>
		static MessageBox exitApplicationMessageBox = null;
		static PlatformController _instance;

		private IPlatformNotificationManager mNotificationManager;

		public static PlatformController Instance
		{
			get
			{
				if (_instance == null)
				{
					// Accessing Instance before Awake assigned the field falls back to a scene
					// search, and the object found is cached for later calls.
					_instance = FindObjectOfType<PlatformController>();
				}
				return _instance;
			}
		}

		/// <summary>
		/// Gets the loading timeout. In seconds (not milliseconds).
		/// </summary>
		/// <value>The loading timeout.</value>
		public static float LoadingTimeout
		{
			get
			{
				if (_instance != null)
				{
					return _instance._loadingTimeout;
				}

				return DefaultLoadingTimeout;
			}
		}

		/// <summary>
		/// Object is inialized.
		/// </summary>
		/// <value><c>true</c> if has instance; otherwise, <c>false</c>.</value>
		public static bool HasInstance
		{
			get
			{
				return _instance != null;
			}
		}

		static bool _isReady;

		/// <summary>
		/// All initializations finished, the game can read platform information and interact with it.
		/// </summary>
		/// <value><c>true</c> if this instance is ready; otherwise, <c>false</c>.</value>
		public static bool IsReady
		{
			get
			{
				return _isReady;
			}
			set
			{
				_isReady = value;
				UnityEngine.Debug.LogFormat("PlatformController.IsReady: changed to '{0}'", (value).ToString().ToUpper());
			}
		}

		/// <summary>
		/// Removes the time scale so the value advances at real speed. For example, deltaTime 0.008
		/// with timeScale 0.5 gives 0.016. At timeScale 0 it returns 0 instead of dividing by zero.
		/// </summary>
		private static float FixedDeltaTime
		{
			get
			{
				if (Time.timeScale > 0.0f)
				{
					return Time.deltaTime / Time.timeScale;
				}

				return 0.0f;
			}
		}

		void Awake()
		{
			Application.targetFrameRate = 60;
			Assets.Platforms.Dalvevio.Logging.Logger.Debug = Assets.Platforms.Dalvevio.Logging.Logger.Default;
			mUpdateDispatcher = new Assets.Platforms.Dalvevio.Timing.UpdateDispatcher(true);

			// The first instance is kept. A later duplicate destroys its GameObject immediately
			// and returns before it can create a second platform or subscribe handlers twice.
			if (_instance == null)
			{
				_instance = this;
			}
			else if (_instance != this)
			{
				DestroyImmediate(gameObject);
				return;
			}

			// With no prefab set in the inspector, it falls back to the one held by whatever UI
			// controller is in the scene.
			if (_messageBoxPrefab == null)
			{
				UIControllerBase uctrl = GameObject.FindObjectOfType<UIControllerBase>();
				if (uctrl != null)
				{
					_messageBoxPrefab = uctrl.MessageBoxPrefab;
				}
			}

			if (_messageBoxPrefab == null)
			{
				UnityEngine.Debug.LogError("PlatformController: no MessageBoxPrefab assigned...");
			}

			// The platform is built around a GameApplication wrapping this controller. The
			// notification manager then queues what OnPlatformNotification receives and shows it
			// when Update pumps it.
			mApplication = new GameApplication(this);
			Platform = new Assets.Platforms.Dalvevio.Platform.Steam.Platform(mApplication);
			mNotificationManager = new PlatformNotificationManager(Platform);

			Platform.CurrentPresence = RichPresence.MAINMENU.ToString();

			Platform.ControllerChanged += HandleControllerChanged;
			Platform.PlatformNotification += OnPlatformNotification;

			// Joystick auto-assignment follows the platform settings. When it is on, joysticks are
			// assigned and input maps loaded immediately.
			ReInput.configuration.autoAssignJoysticks = Platform.Settings.AutoAssignJoysticks;


			if (ReInput.configuration.autoAssignJoysticks)
			{
				ReInput.controllers.AutoAssignJoysticks();
				InputController.Instance.LoadAllInputMaps(false);
			}

			// StartClient runs only after the storage's Instantiate promise completes, so IsReady
			// stays false, and the guarded static save calls stay no-ops, until then.
			mSavegameStorage = Platform.CreateSavegameStorage(mUpdateDispatcher);
			mSavegameStorage.Instantiate().Then(promise => 
			{
				StartClient();
			});

			var p = Platform as Assets.Platforms.Dalvevio.Platform.Steam.Platform;
			// If the Steam manager failed to initialise, the fast-exit flag lets
			// QueryApplicationExit approve the quit without showing a prompt.
			if(p != null && !p.SteamManager.Initialized)
			{
				forceFastExit = true;
				Application.Quit(1);
			}
			Application.wantsToQuit += QueryApplicationExit;

		}



		void Update()
		{
			// The dispatcher ticked below is the one passed to CreateSavegameStorage, so storage
			// work advances only while this component updates.
			mDeltaTime.Set(Time.deltaTime, FixedDeltaTime);
			if (Platform != null)
			{
				Platform.Update(mDeltaTime);
			}
			 
			mNotificationManager.Update();
			mUpdateDispatcher?.Update(mDeltaTime);

			if (Platform != null && !Platform.Application.IsLoading)
			{
				while (mPlatformActionQueue.Count > 0)
				{
					mPlatformActionQueue.Dequeue();
				}
			}
		}

		/// <summary>
		/// The returned promise resolves when the user and achievement storage chain finishes. If
		/// user storage fails to initialise, it reports StorageCreationError and resolves without
		/// setting IsReady. Handlers are subscribed only after the platform client has started.
		/// </summary>
		IPromise<Nothing> StartClient()
		{
			var result = new Promise<Nothing>();
			Assets.Platforms.Dalvevio.Logging.Logger.Default.Warning("In StartClient");
			Platform.StartClient().Then(innerPromise => 
				{
					// SwitchUser removes these four handlers before calling StartClient again, so
					// each handler stays subscribed at most once per client.
					Platform.UserChanged += OnUserChanged;
					Platform.GamePaused += OnGamePaused;
					Platform.GameUnpaused += OnGameUnpaused;
					Platform.OnlineStateChanged += OnlineStateChanged;

					if (mSavegameStorage != null)
					{
						//load and wait for completion   
						mSavegameStorage?.InitializeUserStorage().Then(
							InitializeUserStoragePromise => 
							{
								// AchievementSystem is built only after the achievement storage
								// has initialised. If the platform returns no achievement storage,
								// readiness is declared without it and AchievementSystem stays
								// unset.
								AchievementStorage = Platform.CreateAchievementStorage();

								if (AchievementStorage != null)
								{
									AchievementStorage?.Initialize().Then(
										achievementStoragePromise =>
										{
											AchievementSystem = new AchievementSystem(AchievementStorage, mSavegameStorage);
											AchievementSystem.Load();
											
											result.Set(new Nothing());
											IsReady = true;
										}
									);
								}
								else
								{
									IsReady = true;
									result.Set(new Nothing());
								}
							}
						).OnError(
							InitializeUserStoragePromise =>
							{
								HandlePlatformError(PlatformError.StorageCreationError);
								result.Set(new Nothing());
							}
						);
					}
					else
					{
						IsReady = true;
						result.Set(new Nothing());
					}
				}
			);

			return result;
		}

		void OnlineStateChanged()
		{
			// The null-conditional covers platforms without achievement storage, where
			// AchievementSystem is never created.
			AchievementSystem?.UpdateAllAchievements();
		}

		public MessageBox MessageBoxPrefab
		{
			get
			{
				return _messageBoxPrefab;
			}
		}

		public bool IsPlatformNotificationVisible()
		{
			// Returns false when called before Awake has created the manager.
			if(mNotificationManager == null)
			{
				return false;
			}
			return mNotificationManager.IsMessageShown();
		}

		/// <summary>
		/// Skips null or empty tokens so they neither reset nor pad the path. For example,
		/// ("saves", "", "slot1") becomes Path.Combine(Path.Combine("", "saves"), "slot1"), which
		/// is "saves" joined with "slot1".
		/// </summary>
		protected static string CombinePath(params string[] tokens)
		{
			string output = "";
			foreach (string token in tokens)
			{
				if(!string.IsNullOrEmpty(token))
				{
					output = Path.Combine(output, token);
				}
			}

			return output;
		}

		public static string ProperSaveGameFileName
		{
			get 
			{
				// This is the default file name used by the parameterless savegame overloads.
				return "savegame";
			}
		}

		//LoadOptions to load the global game options and settings from file
		public static Assets.Platforms.Dalvevio.Promises.Promise<GameOptions> LoadOptions()
		{
			// Resolves with the options parsed from the settings file when it can be read. It
			// resolves with fresh defaults when the file is missing or unreadable. A read error
			// also deletes the file so the next load starts clean.
			loadOptionsCompleted = false;
			Assets.Platforms.Dalvevio.Promises.Promise<GameOptions> outerPromise = new Assets.Platforms.Dalvevio.Promises.Promise<GameOptions>();
			if(mSavegameStorage.Exists(SettingsFileName, "json"))
			{
				try
				{
					string data = "";
					mSavegameStorage.Read(SettingsFileName, "json", StorageOperationFlags.DisableCorruptMsg)
						.Then(
							newPromise =>
							{
								using (var stream = newPromise.Value)
								using (var reader = new System.IO.StreamReader(stream, Encoding.Unicode))
								{
									data = reader.ReadToEnd();

									Assets.Platforms.Dalvevio.Logging.Logger.Default.Info(data);
									outerPromise.Set(HandleOptionsLoaded(data));
								}
							}
						)
					.OnError(
						result =>
						{
							var exception = result.Error as PlatformException;
							// A PlatformException carries its own error code. Any other failure is
							// reported as SettingsCorrupted.
							HandlePlatformError(exception == null ? PlatformError.SettingsCorrupted : exception.PlatformError);
							mSavegameStorage.Delete(SettingsFileName, "json")
								.OnError(deleteResult =>
								{
									var deleteException = deleteResult.Error as PlatformException;
									HandlePlatformError(deleteException == null ? PlatformError.StorageDeleteError : deleteException.PlatformError);
								});

							// A corrupt file falls back to defaults, which HandleOptionsLoaded
							// also tries to write back.
							outerPromise.Set(HandleOptionsLoaded(String.Empty));
						}

					);
					
				}
				catch (Exception e)
				{
					UnityEngine.Debug.LogWarning(e.Message + e.InnerException + e.StackTrace);
					outerPromise.Set(HandleOptionsLoaded(String.Empty));
				}
			}
			else
			{
				outerPromise.Set(HandleOptionsLoaded(String.Empty));
			}

			return outerPromise;
		}

		//SaveOptions to save the settings onto file
		public static void SaveOptions(GameOptions options, System.Action callback = null)
		{
			// Does nothing before IsReady or when options is null. The callback runs only after a
			// successful write, and a failed write is reported through HandlePlatformError
			// instead.
			if (IsReady && options != null)
			{
				using (var stream = new MemoryStream())
				{
					using (var writer = new StreamWriter(stream))
					{
						// The JSON is encoded as UTF-16 so that LoadOptions can decode it with the
						// same encoding.
						byte[] bytes = ToBytes(options.ToJson());
						
						stream.Write(bytes, 0, bytes.Length);
						
						var sParams = new Assets.Platforms.Dalvevio.Platform.Commons.StorageParams
						{
							Path = SettingsFileName,
							CustomExtension = "json",
							Title = "Settings",
							SubTitle = "Settings",
							Detail = "Settings"
						};

						// Title, SubTitle and Detail are handed to the storage along with the path
						// and extension.
						mSavegameStorage.Write(sParams, stream, StorageOperationFlags.DisableCorruptMsg)
							.Then(action => {if (callback != null) {callback();}}
							)
							.OnError(
							result =>
							{
								Assets.Platforms.Dalvevio.Logging.Logger.Default.Warning("[PlatformController] Cannot write settings.");
								var exception = result.Error as PlatformException;
								HandlePlatformError(exception == null ? PlatformError.SettingsCorrupted : exception.PlatformError);
							}
						);
					}
				}
			}
		}

		private void OnPlatformNotification(Assets.Platforms.Dalvevio.Platform.Commons.PlatformError error, Action confirm, Action cancel)
		{
			Assets.Platforms.Dalvevio.Logging.Logger.Debug.Info("[PlatformController] OnPlatformNotification");
			// Platform-raised notifications are queued rather than shown directly; the manager
			// displays them from its Update.
			mNotificationManager.Enqueue(error, confirm, cancel);
		}

		static void ConfirmMessageBox()
		{

		}

		static void ConfirmControllerGone()
		{
			Platform?.EngageUser(false);
			InputController.Instance.LoadAllInputMaps(false);
			if (LogicController.Instance && LogicController.Instance.IsPaused && GameUI.Instance != null && !GameUI.Instance.IsAnyMenuScreenVisible && LogicController.Instance.HasRunOnce)
				LogicController.Instance.UnPauseGame();
		}

		/// <summary>
		/// Maps each listed storage or settings error to a platform notification.
		/// ControllerDisconnected is shown without callbacks, while the other listed cases pass
		/// ConfirmMessageBox as the confirm action. Error values not listed here show nothing.
		/// </summary>
		static void HandlePlatformError(PlatformError error)
		{
			switch (error)
			{
				case PlatformError.StorageCorrupted:
					Platform.ShowNotification(
						PlatformError.StorageCorrupted,
						() => PlatformController.ConfirmMessageBox(),
						null);
					break;
				case PlatformError.StorageOutOfStorage:
					Platform.ShowNotification(
						PlatformError.StorageOutOfStorage,
						() => PlatformController.ConfirmMessageBox(),
						null);
					break;
				case PlatformError.StorageCreationError:
					Platform.ShowNotification(
						PlatformError.StorageCreationError,
						() => PlatformController.ConfirmMessageBox(),
						null);
					break;
				case PlatformError.SavegameError:
					Platform.ShowNotification(
						PlatformError.SavegameError,
						() => PlatformController.ConfirmMessageBox(),
						null);
					break;
				case PlatformError.LoadgameError:
					Platform.ShowNotification(
						PlatformError.LoadgameError,
						() => PlatformController.ConfirmMessageBox(),
						null);
					break;
				case PlatformError.ControllerDisconnected:
					Platform.ShowNotification(
				     		PlatformError.ControllerDisconnected,
						null,
						null);
					break;
				
				case PlatformError.SettingsCorrupted:
					Platform.ShowNotification(
						PlatformError.SettingsCorrupted,
						() => PlatformController.ConfirmMessageBox(),
						null);
					break;
				case PlatformError.StorageDeleteError:
					Platform.ShowNotification(
						PlatformError.StorageDeleteError,
						() => PlatformController.ConfirmMessageBox(),
						null);
					break;
			}
		}

		public static void DeleteOptions()
		{
			// Deletes only once ready. A PlatformException supplies its own error code; any other
			// failure is reported as StorageDeleteError.
			if (IsReady)
			{
				mSavegameStorage.Delete(SettingsFileName, "json")
					.OnError(
				result =>
				{
					var exception = result.Error as PlatformException;
					HandlePlatformError(exception == null ? PlatformError.StorageDeleteError : exception.PlatformError);
				}
				);
			}
		}

		public static bool DoesOptionsExist()
		{
			// There is no readiness or null check, so this throws if called before Awake created
			// the storage.
			return mSavegameStorage.Exists(SettingsFileName, "json");
		}
		//SaveSaveGame to save the game state
		public static bool SaveSaveGame(SaveGameData saveData, Action OnSaveGame = null)
		{
			// Same as the named overload, using the default savegame file name.
			return SaveSaveGame(ProperSaveGameFileName, saveData, OnSaveGame);
		}

		public static bool SaveSaveGame(string saveFileName, SaveGameData saveData, Action OnSaveGame = null)
		{
			// Returns true as soon as the write has started, not when it finishes. OnSaveGame runs
			// only on success, failures surface later through HandlePlatformError, and false means
			// nothing was written because the controller was not ready.
			if (IsReady)
			{
				//Create the game state data to pushed into Save
				byte[] data = SerializeToByteArray(saveData);
				//Write to File
				using (var stream = new MemoryStream())
				{
					stream.Write(data, 0, data.Length);
					var sParams = new Assets.Platforms.Dalvevio.Platform.Commons.StorageParams
					{
						Path = saveFileName,
							CustomExtension = "sav",
							Title = "Savegame",
							SubTitle = "",
							Detail = ""
					};

					mSavegameStorage.Write(sParams, stream, StorageOperationFlags.DisableCorruptMsg)
						.Then(action => { if (OnSaveGame != null) { OnSaveGame(); }}
						)
						.OnError(
						result =>
						{
							Assets.Platforms.Dalvevio.Logging.Logger.Default.Warning("[PlatformController] Cannot write savegane.");
							var exception = result.Error as PlatformException;
							HandlePlatformError(exception == null ? PlatformError.SavegameError : exception.PlatformError);
						}
					);
				}

				return true;
			}

			return false;
		}

		public static Assets.Platforms.Dalvevio.Promises.IPromise<SaveGameData> LoadSaveGame()
		{
			// Re-wraps the result of the named overload under the default file name.
			var outerPromise = new Assets.Platforms.Dalvevio.Promises.Promise<SaveGameData>();

			LoadSaveGame(ProperSaveGameFileName).Then(newResult => 
				{
					outerPromise.Set(newResult.Value);
				}
			);

			return outerPromise;
		}

		internal static byte[] ToBytes(string data)
		{
			// No byte-order mark is emitted, and each character below U+10000 takes two bytes;
			// "ab" becomes 4 bytes.
			return Encoding.Unicode.GetBytes(data);
		}

		//LoadSaveGame - Load the saved game
		public static Assets.Platforms.Dalvevio.Promises.IPromise<SaveGameData> LoadSaveGame(string saveFileName)
		{
			//Load Save Game from Data and Return it            
			if (IsReady && mSavegameStorage != null && mSavegameStorage.Exists(saveFileName, "sav"))
			{
				// Declared outside the callback so the lambda can fill it after copying the
				// stream.
				byte[] serializedBytes;
				var outerPromise = new Assets.Platforms.Dalvevio.Promises.Promise<SaveGameData>();
				try
				{
					mSavegameStorage.Read(saveFileName, "sav", StorageOperationFlags.DisableCorruptMsg)
						.Then(newPromise =>
						{
							using (var stream = newPromise.Value)
							using (var bytesStream = new MemoryStream())
							{
								// Copies the platform stream into memory so the whole file can be
								// handed to the formatter as one array.
								stream.CopyTo(bytesStream);
								serializedBytes = bytesStream.ToArray();
							}

							// Bytes that fail to deserialize, or that the binder rejects, come
							// back as null, so the promise can resolve with null here.
							SaveGameData data = DeserializeFromByteArray(serializedBytes);

							outerPromise.Set(data);
						})
					.OnError(
						ignore =>
						{
							var exception = ignore.Error as PlatformException;
							// An unreadable savegame is reported, deleted, and replaced by an
							// empty SaveGameData, so the caller starts fresh rather than retrying
							// the bad file.
							HandlePlatformError(exception == null ? PlatformError.LoadgameError : exception.PlatformError);
							mSavegameStorage.Delete(saveFileName, "sav")
								.OnError(deleteResult =>
								{
									var deleteException = deleteResult.Error as PlatformException;
									HandlePlatformError(deleteException == null ? PlatformError.StorageDeleteError : deleteException.PlatformError);
								});

							var data = new SaveGameData();
							outerPromise.Set(data);
						}
					);
				}
				catch (Exception e)
				{
					UnityEngine.Debug.LogWarning(e.Message + e.InnerException + e.StackTrace);
					// Resolves with null only if nothing has resolved the promise yet, so Set is
					// never called twice.
					if (!outerPromise.HasFinished)
					{
						outerPromise.Set((SaveGameData) null);
					}
				}

				return outerPromise;
			}
			else
			{
				// When not ready, without storage, or without a .sav file, callers get null
				// instead of a pending promise and must check for it.
				return null;
			}
		}

		//DeleteSaveGame to remove game state to MENU state
		public static void DeleteSaveGame(Action OnDeleteGame = null)
		{
			DeleteSaveGame(ProperSaveGameFileName, OnDeleteGame);
		}

		/// <summary>
		/// Unlike DeleteOptions, this does not wait for IsReady. The callback runs only when the
		/// delete succeeds.
		/// </summary>
		public static void DeleteSaveGame(string saveFileName, Action OnDeleteGame = null)
		{
			mSavegameStorage.Delete(saveFileName, "sav")
				.Then(
			promise =>
			{
				if (OnDeleteGame != null)
				{
					OnDeleteGame();
				}
			}
			)
				.OnError(
			deleteResult =>
			{
				var exception = deleteResult.Error as PlatformException;
				HandlePlatformError(exception == null ? PlatformError.StorageDeleteError : exception.PlatformError);
			}
			);
				
		}

		public static bool DoesSaveGameExist()
		{
			// Reports false instead of throwing while storage has not been created yet.
			return (mSavegameStorage != null)? mSavegameStorage.Exists(ProperSaveGameFileName, "sav") : false;
		}

		/// <summary>
		/// Attempts a full deserialize with the same type whitelist used for loading, and reports
		/// only whether it succeeded. A type the binder rejects raises SerializationException and
		/// yields false. Null data throws from the MemoryStream constructor instead of returning
		/// false.
		/// </summary>
		public static bool IsValidSaveGameData(byte[] data)
		{
			System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
			formatter.Binder = new SaveGameBinder();

			MemoryStream stream = new MemoryStream(data);
			stream.Seek(0, System.IO.SeekOrigin.Begin);

			try
			{
				formatter.Deserialize(stream);
				return true;
			}
			catch (System.Runtime.Serialization.SerializationException e)
			{
				Assets.Platforms.Dalvevio.Logging.Logger.Default.Error(e.Message);
				return false;
			}
		}

		public static UIControllerBase UICtrl
		{
			get
			{
				// GameUI takes precedence over LaunchUI. The result is null when neither is
				// present.
				if(GameUI.Instance != null)
				{
					return GameUI.Instance;
				}
				else if(LaunchUI.Instance != null)
				{
					return LaunchUI.Instance;
				}
				return null;
			}
		}

		/// <summary>
		/// This is Unity's wantsToQuit handler, where returning false cancels the quit. Unless fast
		/// exit is set, a request pauses an initialised level, showing the pause screen first if
		/// the level was running, and opens the exit prompt. While that prompt is the current
		/// message box, repeated requests only return the flag.
		/// </summary>
		public static bool QueryApplicationExit()
		{
			if (forceFastExit)
			{
				return true;
			}
			if (UICtrl.CurrentMessageBox == null || UICtrl.CurrentMessageBox != exitApplicationMessageBox)
			{
				LogicController logic = LogicController.Instance;
				if (logic != null && logic.IsCurrentLevelInitialized)
				{
					if (!logic.IsPaused)
					{
						logic.TheGameUI.ShowLevelPauseScreen();
					}
					logic.PauseGame(true);
				}
				exitApplicationMessageBox = DisplayExitApplicationPrompt();
			}
			return allowApplicationExit;
		}

		/// <summary>
		/// Localisation keys for the exit prompt. When a key is missing, the prompt shows a
		/// placeholder containing the key instead of failing.
		/// </summary>
		public const string ExitToDesktopPromptTitleKey = "UI|MessageBox|ExitToDesktopTitle";
		public const string ExitToDesktopPromptBodyKey = "UI|MessageBox|ExitToDesktopBody";

		public static MessageBox DisplayExitApplicationPrompt(PanelHandlerBase ownerPanel = null)
		{

			SmartLocalization.LanguageManager LanguageMgr = SmartLocalization.LanguageManager.Instance;
			string title = LanguageMgr.HasKey(PlatformController.ExitToDesktopPromptTitleKey) ? 
				LanguageMgr.GetTextValue(PlatformController.ExitToDesktopPromptTitleKey, true) : 
				"_Missing_Key_ : " + PlatformController.ExitToDesktopPromptTitleKey;

			string body = LanguageMgr.HasKey(PlatformController.ExitToDesktopPromptBodyKey) ? 
				LanguageMgr.GetTextValue(PlatformController.ExitToDesktopPromptBodyKey, true) : 
				"_Missing_Key_ : " + PlatformController.ExitToDesktopPromptBodyKey;

			MessageBox mb =  UIControllerBase.Instance.OpenMessageBox(title, body, 
				LanguageMgr.GetTextValue("TRC|GENERIC|Ok"), 
				LanguageMgr.GetTextValue("TRC|GENERIC|Cancel"),
				MessageType.Warning, HandleExitPromptResult);

			// The optional owner panel is stored on the box, so the prompt can be tied to the
			// panel that opened it.
			mb.Owner = ownerPanel;
			return mb;
		}

		static void HandleExitPromptResult(MessageBox msgBox, MessageBoxEvent evt, bool willBeClosed)
		{
			// Ok sets the flag before calling Application.Quit, so the wantsToQuit call that
			// follows returns true. Any other event clears the flag and forgets the prompt, so the
			// next quit request opens a fresh one.
			if (evt == MessageBoxEvent.Ok)
			{
				allowApplicationExit = true;
				Debug.Log("ExitToDesktop: ok pressed");
				Application.Quit();
			}
			else
			{
				allowApplicationExit = false;
				LogicController logic = LogicController.Instance;
				exitApplicationMessageBox = null;
				Debug.Log("ExitToDesktop canceled");
			}
		}

		//To check if need to restart ile app running in steam
		[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSplashScreen)]
		private static void LaunchCheck()
		{
			// Runs before the splash screen. When the Steam API says the game must be relaunched
			// through the Steam client, it quits at once with exit code 1, and the fast-exit flag
			// keeps the prompt from appearing.
			if (Steamworks.SteamAPI.RestartAppIfNecessary(new Steamworks.AppId_t(SteamAppId)))
			{
				forceFastExit = true;
				Application.Quit(1);
				return;
			}
		}

		/// <summary>
		/// Empty input produces default options and attempts to save them, which is a no-op unless
		/// IsReady is already true. Otherwise the text is parsed into GameOptions. Either way, the
		/// result is cached in loadedOptions and completion is flagged.
		/// </summary>
		static GameOptions HandleOptionsLoaded(string settingsData)
		{
			loadedOptions = null;
			if(String.IsNullOrEmpty(settingsData))
			{
				loadedOptions = new GameOptions();
				SaveOptions(loadedOptions);
			}
			else
			{
				loadedOptions = new GameOptions(settingsData);
			}

			loadOptionsCompleted = true;
			return loadedOptions;
		}

		static void HandleControllerChanged()
		{
			// If platform is not null and it does not have a controller show the messagebox...
			UnityEngine.Debug.Log(UICtrl);
			// When the controller is lost on the launch screen, a gamepad user is returned to the
			// launch screen and switched to mouse and keyboard; any other input device only
			// triggers a device change. When the controller is lost in game, the
			// ControllerDisconnected notification is shown instead.
			if (Platform != null && Platform.HasController == false)
			{
				// if the LaunchUI is in use, revert back to menu and switch to keyboard.
				// Only if previous input type was gamepad
				if(LaunchUI.HasInstance == true)
				{
					if (InputController.CurrentInputDevice == InputDevice.GamePad)
					{
						LaunchUI.Instance.ShowLaunchScreen();
						InputController.SetCurrentInputDevice(InputDevice.MouseKeyboard);
					}
					else
					{
						InputController.TriggerInputDeviceChange();
					}
				}
				else 
				{
					PlatformController.HandlePlatformError(Assets.Platforms.Dalvevio.Platform.Commons.PlatformError.ControllerDisconnected);
				}
			}

			else
			{
				// When a controller is present again, any open message box is closed. The game is
				// unpaused only under the same conditions OnGameUnpaused uses: paused, no menu
				// screen visible, and the level has run once.
				UICtrl?.CloseMessageBox();

				if (LogicController.Instance && LogicController.Instance.IsPaused && GameUI.Instance != null && !GameUI.Instance.IsAnyMenuScreenVisible && LogicController.Instance.HasRunOnce )
					LogicController.Instance.UnPauseGame();
                
				InputController.TriggerInputDeviceChange();
			}

			// Input maps are reloaded on every controller change, whichever branch ran above.
			InputController.Instance.LoadAllInputMaps(false);

			Assets.Platforms.Dalvevio.Logging.Logger.Default.Info("HandleControllerChanged called");
		}

		void OnGamePaused()
		{
			// Pauses only when no menu screen is visible and the logic has run once, so platform
			// overlays do not pause the game during startup or inside menus.
			if (LogicController.Instance && GameUI.Instance != null && !GameUI.Instance.IsAnyMenuScreenVisible && LogicController.Instance.HasRunOnce)
				LogicController.Instance.PauseGame(true);
		}

		void OnGameUnpaused()
		{
			if (LogicController.Instance && LogicController.Instance.IsPaused && GameUI.Instance != null && !GameUI.Instance.IsAnyMenuScreenVisible && LogicController.Instance.HasRunOnce)
				LogicController.Instance.UnPauseGame();
		}

		void OnUserChanged()
		{
			Assets.Platforms.Dalvevio.Logging.Logger.Default.Info("PlatformController.OnUserChanged()");
			SwitchUser(true);
		}

		public void ClearPlatformMessages()
		{
			mNotificationManager?.Clear();
		}

		/// <summary>
		/// Tears down in the reverse order of StartClient: it clears notifications, removes the
		/// four handlers StartClient added, stops the client and disposes the storage. It then
		/// returns to the launch screen or the startup scene and starts the client again. Once the
		/// new client is ready, options and the savegame are reloaded and any open message box is
		/// closed.
		/// </summary>
		public void SwitchUser(bool showSplashScreen)
		{
			Assets.Platforms.Dalvevio.Logging.Logger.Default.Info("PlatformController.SwitchUser()");
			
			mNotificationManager.Clear();
			// Unsubscribing before StartClient re-subscribes keeps each handler from firing twice
			// after a user switch.
			Platform.UserChanged -= OnUserChanged;
			Assets.Platforms.Dalvevio.Logging.Logger.Default.Info("OnUserChanged removed");
			Platform.GamePaused -= OnGamePaused;
			Platform.GameUnpaused -= OnGameUnpaused;
			Platform.OnlineStateChanged -= OnlineStateChanged;
			Platform.StopClient();
			mSavegameStorage.Dispose();
			InputController.Instance.LoadAllInputMaps(true);
			// Allow UserDataController to load data after user switch, is set to false when level load starts
			UserDataController.Instance.ResetLoadingFinished();


			if (LaunchUI.HasInstance)
			{
				LaunchUI.Instance.ShowLaunchScreen();
			}
			else if (SceneController.Instance != null)
			{
				SceneController.Instance.LoadStartupScene(true, false);
			}

			Assets.Platforms.Dalvevio.Logging.Logger.Default.Info("PlatformController.SwitchUser() DefaultScene loaded");

			StartClient().Then(
			promise => {
				UserDataController.Instance.LoadGameOptions();
				UserDataController.Instance.LoadSaveGameData();
				UICtrl?.CloseMessageBox();
			}
			);
		}

		//UTILITY FUNCTIONS
		private static byte[] SerializeToByteArray(SaveGameData saveData)
		{
			// Returns null when serialization fails. ToArray is evaluated before the finally block
			// closes the stream, so a successful result is never lost.
			MemoryStream stream = new MemoryStream();
			System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
			try
			{
				formatter.Serialize(stream, saveData);

				return stream.ToArray();
			}
			catch (System.Runtime.Serialization.SerializationException e)
			{
				UnityEngine.Debug.LogError("SaveGameData: failed to serialize data: " + e.Message);

				return null;
			}
			finally
			{
				stream.Close();
			}
		}

		private static SaveGameData DeserializeFromByteArray(byte[] data)
		{
			// Null input yields null. A payload whose root object is not a SaveGameData also
			// yields null through the as cast.
			if (data == null)
			{
				return null;
			}

			System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
			formatter.Binder = new SaveGameBinder();

			MemoryStream stream = new MemoryStream(data);
			stream.Seek(0, System.IO.SeekOrigin.Begin);

			try
			{
				object obj = formatter.Deserialize(stream);
				return obj as SaveGameData;
			}
			catch (System.Runtime.Serialization.SerializationException e)
			{
				UnityEngine.Debug.LogError("SaveGameData: failed to deserialize data: " + e.Message);
				return null;
			}
			finally
			{
				stream.Close();
			}
		}

		// A save file holds only these types; a file that names any other type fails to load.
		private sealed class SaveGameBinder : System.Runtime.Serialization.SerializationBinder
		{
			/// <summary>
			/// This is the exact allow-list. Generic lists must match these closed types, so
			/// List&lt;int&gt; or a dictionary in a save file would be rejected.
			/// </summary>
			private static readonly Type[] SaveGameTypes = { typeof(SaveGameData), typeof(PlayedLevelStats), typeof(List<PlayedLevelStats>), typeof(List<string>) };

			public override Type BindToType(string assemblyName, string typeName)
			{
				// The name is resolved as an assembly-qualified string. If it cannot be resolved,
				// type is null, IndexOf returns -1 and the type is rejected.
				Type type = Type.GetType(typeName + ", " + assemblyName);
				if (Array.IndexOf(SaveGameTypes, type) < 0)
				{
					throw new System.Runtime.Serialization.SerializationException("type not allowed in a save game: " + typeName);
				}
				return type;
			}
		}

		/// <summary>
		/// Forwards to MonoBehaviour.StartCoroutine so the platform layer can run coroutines on
		/// this object through the service interface.
		/// </summary>
		UnityEngine.Coroutine Assets.Platforms.Dalvevio.Platform.Commons.ICoroutineService.StartCoroutine(System.Collections.IEnumerator routine)
		{
			return StartCoroutine(routine);
		}
	}
}
