using System.Linq;
using Animancer;
using Com.LuisPedroFonseca.ProCamera2D;
using SYDATO.Game;
using SYDATO.Game.Localization;
using SYDATO.Game.Logic;
using SYDATO.Game.UI;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Start.SceneKit;

namespace Start
{
    // The scenes of the build: the launch scene (build index 0) and the master scene, each with the
    // objects the game's code looks up there and their serialized fields as the scene sets them.
    // Art (sprites, clips, fonts) stays blank.
    public static class Scenes
    {
        public const string LaunchScene = "Launch";
        public const string MasterScene = "Level__Master";

        public static void Register()
        {
            var assets = new Assets();
            SceneManager.RegisterScene(LaunchScene, () => PopulateLaunch(assets));
            SceneManager.RegisterScene(MasterScene, () => PopulateMaster(assets));
        }

        // Prefabs and data assets the scenes refer to.
        sealed class Assets
        {
            public readonly Sprite Blank = Sprite.Create(null, new Rect(0f, 0f, 1f, 1f), Vector2.zero);
            public readonly AudioClip SelectSound = AudioClip.Create("Select", 4410, 1, 44100, false);
            public readonly AudioMixer Mixer = new AudioMixer { name = "GameAudioMixer" };
            public readonly LevelSetSequence LevelSets = Set(ScriptableObject.CreateInstance<LevelSetSequence>(),
                "_levelSets", new[] { Resources.Load<LevelSet>("LevelSets/Season1") });

            public readonly EventSystem EventSystem = Prefab<EventSystem>("EventSystem", go => go.AddComponent<EventSystem>());
            public readonly Rewired.Initializer Rewired = Prefab<Rewired.Initializer>("Rewired Initializer", go => go.AddComponent<Rewired.Initializer>());
            public readonly GameCursor Cursor = Prefab<GameCursor>("GameCursor", go => Add<GameCursor>(go, "cursorAnimSet",
                Set(ScriptableObject.CreateInstance<EntityAnimSet>(), "_animations", new EntityAnimSet.AnimationArray())));

            // The box's title, question and type icon; its ok button takes the selection while the
            // box is open, and shows for the pointer too.
            public readonly MessageBox MessageBox;

            // The spinner that the launch UI shows while the game loads.
            public readonly BusyIndicator BusyIndicator = Prefab<BusyIndicator>("BusyIndicator", go =>
            {
                go.AddComponent<RectTransform>();
                Obj("Spinner", go, typeof(RectTransform), typeof(Image));
                go.AddComponent<BusyIndicator>();
            });

            // The movies are blank clips of a few seconds; the screen's player runs them for their length.
            public readonly VideoScreen VideoScreen = Prefab<VideoScreen>("VideoScreen", go =>
            {
                go.AddComponent<Canvas>();
                go.AddComponent<UnityEngine.Video.VideoPlayer>();
                Add<VideoScreen>(go, "introClip", new UnityEngine.Video.VideoClip { name = "Intro", length = 3.0 },
                    "outroClip", new UnityEngine.Video.VideoClip { name = "Outro", length = 3.0 });
            });

            public readonly MouseControlPanel MouseControlPanel = Prefab<MouseControlPanel>("MouseControlPanel", go =>
            {
                go.AddComponent<RectTransform>();
                go.AddComponent<CanvasGroup>();
                Add<MouseControlPanel>(go,
                    "trickCamButton", Obj("TrickCam", go, typeof(Button)).GetComponent<Button>(),
                    "pauseButton", Obj("Pause", go, typeof(Button)).GetComponent<Button>(),
                    "zoomCamToggle", Obj("ZoomCam", go, typeof(Toggle)).GetComponent<Toggle>());
            });

            public readonly LevelLoadingScreen LevelLoadingScreen = Prefab<LevelLoadingScreen>("LevelLoadingScreen", go =>
            {
                go.AddComponent<RectTransform>();
                go.AddComponent<GraphicRaycaster>();
                // The start button, selected on a pad, starts the level once it is loaded.
                var start = Obj("Start", go, typeof(Button)).GetComponent<Button>();
                var screen = Add<LevelLoadingScreen>(go, "hideAtStart", false,
                    "levelIcon", Obj("Icon", go, typeof(Image)).GetComponent<Image>(),
                    "highScoreLabel", Label("HighScore", go), "scoreCaption", ScoreCaption(go),
                    "levelTitle", Label("Title", go),
                    "levelBriefing", Label("Briefing", go),
                    "startButton", start, "_isInteractable", true, "_defaultSelected", start.gameObject);
                start.onClick.AddPersistentListener(screen.HandleSubmitEvent);
                ProgressBar("ProgressBar", go);
                NavPanel(go);
            });

            // The level intro: its clip's length is the time until the level's logic starts.
            public readonly LevelIntroScreen LevelIntroScreen = Prefab<LevelIntroScreen>("LevelIntroScreen", go =>
            {
                go.AddComponent<RectTransform>();
                go.AddComponent<AnimancerComponent>();
                Add<LevelIntroScreen>(go, "hideAtStart", false, "_hasCaption", true, "caption", Label("Caption", go),
                    "introAnimation", new AnimationClip { name = "LevelIntro", length = 2f });
            });

            public readonly LevelSelectScreen LevelSelectScreen;

            public readonly TutorialScreen TutorialScreen = Prefab<TutorialScreen>("TutorialScreen", go =>
            {
                go.AddComponent<RectTransform>();
                var content = Label("Content", go);
                content.gameObject.AddComponent<SmartLocalization.LocalizedTextMeshPro>();
                Add<TutorialScreen>(go, "hideAtStart", false, "caption", Label("Caption", go), "contentTextLabel", content,
                    "continueButton", Obj("Continue", go, typeof(Button)).GetComponent<Button>());
            });

            // The player's pad scheme: the machine begins in START.
            public readonly ControlStateSet ControlStates = Resources.Load<ControlStateSet>("ControlStates/Player");

            // The level's pause screen, its buttons one under the other, Resume selected; and its option screen.
            public readonly LevelPauseScreen LevelPauseScreen = Prefab<LevelPauseScreen>("LevelPauseScreen", go =>
            {
                go.AddComponent<RectTransform>();
                go.AddComponent<GraphicRaycaster>();
                var resume = PauseButton("Resume", go);
                Add<LevelPauseScreen>(go, "hideAtStart", false, "caption", Label("Caption", go), "levelNameText", Label("LevelName", go),
                    "resumeButton", resume, "optionsButton", PauseButton("Options", go), "restartLevelButton", PauseButton("Restart", go),
                    "finishGameButton", PauseButton("Finish", go), "quitButton", PauseButton("Quit", go),
                    "_isInteractable", true, "_defaultSelected", resume.gameObject);
                NavPanel(go);
            });

            public readonly LevelPauseOptionScreen LevelPauseOptionScreen = Prefab<LevelPauseOptionScreen>("LevelPauseOptionScreen", go =>
            {
                go.AddComponent<RectTransform>();
                Add<LevelPauseOptionScreen>(go, "hideAtStart", false, "trickCamToggle", Obj("TrickCam", go, typeof(Toggle)).GetComponent<Toggle>(),
                    "masterVolumeControl", Volume("Master", go), "effectsVolumeControl", Volume("Effects", go), "musicVolumeControl", Volume("Music", go));
                NavPanel(go);
            });

            // The level end screen: the results (or failed) panel, and Continue and Restart.
            public readonly LevelEndScreen LevelEndScreen = Prefab<LevelEndScreen>("LevelEndScreen", go =>
            {
                go.AddComponent<RectTransform>();
                var results = Obj("Results", go, typeof(RectTransform));
                var screen = Add<LevelEndScreen>(go, "hideAtStart", false, "caption", Label("Caption", go), "resultsPanel", results,
                    "failedPanel", Obj("Failed", go, typeof(RectTransform)),
                    "continueButton", Obj("Continue", go, typeof(Button)).GetComponent<Button>(),
                    "restartButton", Obj("Restart", go, typeof(Button)).GetComponent<Button>());
                foreach (string label in new[] { "coinsCountLabel", "coinsScoreLabel", "bonusCountLabel", "bonusScoreLabel", "perfectCountLabel",
                    "perfectScoreLabel", "timeValueLabel", "timeScoreLabel", "lifesCountLabel", "lifesScoreLabel", "totalScoreLabel" })
                    Set(screen, label, Label(label, results));
                NavPanel(go);
            });

            // What GameUI makes over the world: text bubbles and progress bars.
            public readonly TextBubble TextBubble = Prefab<TextBubble>("TextBubble", go =>
            {
                go.AddComponent<RectTransform>();
                Add<TextBubble>(go, "hideAtStart", false, "textField", Label("Text", go));
            });
            public readonly ProgressBarHandler ProgressBar = Prefab<ProgressBarHandler>("ProgressBar", go =>
            {
                go.AddComponent<RectTransform>();
                ProgressBar(go);
            });

            // The pad's hint icons: one set for every platform, a blank icon under each name the control states show.
            public readonly LabeledIconSet HintIcons = ScriptableObject.CreateInstance<LabeledIconSet>();

            public Assets()
            {
                HintIcons.Initialize(new[] { "ZoomCam", "InventoryLeft", "InventoryRight", "TrickCam" }.Select(name => new LabeledIconDefinition(name, Blank, name)));
                MessageBox = Prefab<MessageBox>("MessageBox", go =>
                {
                    go.AddComponent<GraphicRaycaster>();
                    var nav = Set(NavPanel(go), "pointerModeHidesSubmit", false);
                    var ok = nav.transform.GetChild(0).gameObject.AddComponent<Button>();
                    Add<MessageBox>(go, "_isInteractable", true, "_defaultSelected", ok.gameObject, "_hasCaption", true, "caption", Label("Caption", go),
                        "contentLabel", Label("Content", go), "typeIcon", Obj("TypeIcon", go, typeof(Image)).GetComponent<Image>(),
                        "typeIcons", System.Array.ConvertAll(System.Enum.GetNames(typeof(MessageType)), _ => Blank));
                });
                LevelSelectScreen = Prefab<LevelSelectScreen>("LevelSelectScreen", go => LevelSelect(go, LevelSets));
            }

            public readonly GameObject CoinSlot = Host.CreatePrefab("CoinSlot", go => go.AddComponent<Toggle>());

            public readonly InventoryHUDSlotHandler InventorySlot = Prefab<InventoryHUDSlotHandler>("InventorySlot", go =>
            {
                go.AddComponent<RectTransform>();
                Add<InventoryHUDSlotHandler>(go, "itemImage", Obj("Icon", go, typeof(Image)).GetComponent<Image>(), "itemToggle", go.AddComponent<Toggle>());
                go.AddComponent<UIEffectHandler>();
            });
            public readonly SpacerSlotHandler SpacerSlot = Prefab<SpacerSlotHandler>("Spacer", go =>
            {
                go.AddComponent<RectTransform>();
                go.AddComponent<SpacerSlotHandler>();
            });
        }

        static void PopulateLaunch(Assets a)
        {
            Add<InputController>(Obj("InputController", null),
                "eventSystemPrefab", a.EventSystem, "cursorPrefab", a.Cursor, "rewiredInitializerPrefab", a.Rewired);

            // UserDataController keeps its object across scenes, and with it the PlatformController.
            var userData = Obj("UserData", null, typeof(PlatformController));
            Add<UserDataController>(userData, "_levelSetSequence", a.LevelSets);

            // The audio player goes on into the master scene; its own AudioSource plays the music.
            var audio = Obj("GameAudioPlayer", null, typeof(AudioSource));
            Add<GameAudioPlayer>(audio, "gameAudioMixer", a.Mixer, "dontDestroyOnLoad", true,
                "ambienceAudioSource", Obj("Ambience", audio, typeof(AudioSource)).GetComponent<AudioSource>());

            var ui = Obj("LaunchUI", null, typeof(RectTransform), typeof(AudioSource));
            var launchUI = ui.AddComponent<LaunchUI>();

            // The launch and menu screens take turns in front, so hiding keeps them.
            var launch = Obj("LaunchScreen", ui, typeof(RectTransform));
            var launchScreen = Add<LaunchScreen>(launch, "neverDestroyAfterHide", true);
            var trigger = launch.AddComponent<EventTrigger>();
            trigger.triggers.Add(On(EventTriggerType.Submit, launchUI.HandleLaunchScreenSubmitEvent));
            trigger.triggers.Add(On(EventTriggerType.Cancel, launchUI.HandleLaunchScreenCancelEvent));
            NavPanel(launch);

            var menu = Obj("MenuScreen", ui, typeof(RectTransform), typeof(GraphicRaycaster));
            var menuScreen = Add<MenuScreen>(menu, "neverDestroyAfterHide", true);
            // The menu's texts follow the language (a scene deserializes the key list empty, never null).
            Add<UIPanelResolver>(menu, "localizedKeys", new System.Collections.Generic.List<LocalizedKeyProvider>());
            var main = Obj("MainMenuPanel", menu, typeof(RectTransform));
            var startGame = MenuButton("StartGame", main, MenuScreen.ButtonID.StartGame, menuScreen);
            MenuButton("Setup", main, MenuScreen.ButtonID.Setup, menuScreen);
            MenuButton("Extras", main, MenuScreen.ButtonID.Extras, menuScreen);
            MenuButton("ExitToDesktop", main, MenuScreen.ButtonID.ExitToDesktop, menuScreen);
            var mainPanel = Add<SubMenuPanel>(main, "NavPanelStyle", NavPanelStyle.SubmitCancel, "hideAtStart", false,
                "_isInteractable", true, "_defaultSelected", startGame, "handleKeyboardUIActions", true);

            // Setup: the language (left and right change it), game and audio options, controller help, reset.
            var options = Obj("OptionsPanel", menu, typeof(RectTransform));
            var language = Obj("Language", options, typeof(RectTransform), typeof(Button), typeof(TextMeshProUGUI), typeof(UIEffectHandler));
            Stack(language);
            Add<LanguageButtonHandler>(language, "prevLangButton", LanguageArrow("Previous", language, -1f), "nextLangButton", LanguageArrow("Next", language, 1f));
            MenuButton("GameSetup", options, MenuScreen.ButtonID.GameSetup, menuScreen);
            MenuButton("AudioSetup", options, MenuScreen.ButtonID.AudioSetup, menuScreen);
            MenuButton("ControllerHelp", options, MenuScreen.ButtonID.ControllerHelp, menuScreen);
            MenuButton("ResetSetup", options, MenuScreen.ButtonID.ResetSetup, menuScreen);
            var optionsPanel = Add<OptionsPanel>(options, "parentPanel", mainPanel, "NavPanelStyle", NavPanelStyle.SubmitCancel,
                "_isInteractable", true, "_defaultSelected", language);

            var game = Obj("GameOptionsPanel", menu, typeof(RectTransform));
            var trickCam = MenuToggle("TrickCam", game);
            var gameOptionsPanel = Add<GameOptionsPanel>(game, "parentPanel", optionsPanel, "NavPanelStyle", NavPanelStyle.SubmitCancel,
                "_isInteractable", true, "_defaultSelected", trickCam.gameObject, "trickCamToggle", trickCam, "tutorialsToggle", MenuToggle("Tutorials", game),
                "switchControlsButton", MenuButton("SwitchInputDevice", game, MenuScreen.ButtonID.SwitchInputDevice, menuScreen).GetComponent<Button>());

            var audioPanel = Obj("AudioOptionsPanel", menu, typeof(RectTransform));
            var master = Volume("Master", audioPanel);
            var audioOptionsPanel = Add<AudioOptionsPanel>(audioPanel, "parentPanel", optionsPanel, "NavPanelStyle", NavPanelStyle.SubmitCancel,
                "_isInteractable", true, "_defaultSelected", master.gameObject,
                "masterVolumeControl", master, "effectsVolumeControl", Volume("Effects", audioPanel), "musicVolumeControl", Volume("Music", audioPanel));

            var controllerPanel = Add<SubMenuPanel>(Obj("ControllerPanel", menu, typeof(RectTransform)), "parentPanel", optionsPanel, "NavPanelStyle", NavPanelStyle.Cancel);

            var extras = Obj("ExtrasPanel", menu, typeof(RectTransform));
            var extrasPanel = Add<SubMenuPanel>(extras, "parentPanel", mainPanel, "NavPanelStyle", NavPanelStyle.SubmitCancel, "_isInteractable", true,
                "_defaultSelected", MenuButton("Credits", extras, MenuScreen.ButtonID.Credits, menuScreen));
            MenuButton("Intro", extras, MenuScreen.ButtonID.Intro, menuScreen);
            MenuButton("Outro", extras, MenuScreen.ButtonID.Outro, menuScreen);
            MenuButton("ResetSaveGames", extras, MenuScreen.ButtonID.ResetSaveGames, menuScreen);
            // The credits scroll in a viewport that fades; the content's height sets the scroll time.
            var credits = Obj("CreditsPanel", menu, typeof(RectTransform));
            var viewport = Obj("Viewport", credits, typeof(RectTransform), typeof(CanvasGroup));
            var content = Obj("Content", viewport, typeof(RectTransform));
            ((RectTransform)content.transform).sizeDelta = new Vector2(800f, 600f);
            Add<ScrollRect>(credits, "m_Viewport", viewport.transform, "m_Content", content.transform);
            var creditsPanel = Add<CreditsPanel>(credits, "parentPanel", extrasPanel, "NavPanelStyle", NavPanelStyle.Cancel);
            var videoPanel = Add<VideoPanel>(Obj("VideoPanel", menu, typeof(RectTransform)), "parentPanel", extrasPanel, "NavPanelStyle", NavPanelStyle.Cancel);
            Set(menuScreen, "mainMenuPanel", mainPanel, "extrasPanel", extrasPanel, "optionsPanel", optionsPanel, "gameOptionsPanel", gameOptionsPanel,
                "audioOptionsPanel", audioOptionsPanel, "controllerPanel", controllerPanel,
                "creditsPanel", creditsPanel, "videoPanel", videoPanel, "submitCancelPanel", NavPanel(menu),
                "profileNameLabel", Label("ProfileName", menu), "_isInteractable", true, "_defaultSelected", startGame);

            DeviceHint(ui);
            Set(launchUI, "launchScreen", launchScreen, "loadingProgressBar", ProgressBar("LoadingProgressBar", ui),
                "_uiAudioSource", ui.GetComponent<AudioSource>(), "_messageBoxPrefab", a.MessageBox, "videoScreenPrefab", a.VideoScreen,
                "_busyIndicatorPrefab", a.BusyIndicator, "uiSelectSound", a.SelectSound);
        }

        static void PopulateMaster(Assets a)
        {
            Add<LogicController>(Obj("LogicController", null), "controlStateSet", a.ControlStates);
            Obj("SceneController", null, typeof(SceneController));

            var cam = Obj("Main Camera", null, typeof(Camera), typeof(ProCamera2D), typeof(ProCamera2DCinematics));
            cam.tag = "MainCamera";
            Add<GameCamHandler>(cam, "proCam", cam.GetComponent<ProCamera2D>());

            var ui = Obj("GameUI", null, typeof(RectTransform), typeof(AudioSource));
            var hud = Obj("HUD", ui, typeof(RectTransform), typeof(Canvas));
            var inventory = Obj("InventoryPanel", hud, typeof(RectTransform), typeof(CanvasGroup), typeof(Image));
            Add<InventoryHUDPanel>(inventory,
                "descriptionBubble", DescriptionBubble(inventory),
                "descriptionButton", Obj("Describe", inventory, typeof(Button)).GetComponent<Button>(),
                "leftButton", Obj("Left", inventory, typeof(Button)).GetComponent<Button>(),
                "rightButton", Obj("Right", inventory, typeof(Button)).GetComponent<Button>(),
                "_statusLabel", Label("Status", inventory), "_hasCaption", true, "caption", Label("Caption", inventory),
                "inventorySlotGrid", (RectTransform)Obj("Slots", inventory, typeof(RectTransform), typeof(HorizontalLayoutGroup)).transform,
                "itemSlotPrefab", a.InventorySlot, "spacerSlotPrefab", a.SpacerSlot, "standardBackground", a.Blank, "mouseModeBackground", a.Blank);
            var head = Obj("PlayerHeadPanel", hud, typeof(RectTransform));
            // A life's head anim for each count of lives.
            var lives = new string[GameScore.LifesMax + 1];
            for (int i = 0; i < lives.Length; i++)
                lives[i] = "lives" + i;
            Add<PlayerHeadPanel>(head, "liveAnimNames", lives, "headAnimSet", HeadAnims(lives),
                "mainBubble", Obj("Bubble", head, typeof(RectTransform), typeof(Image), typeof(BubbleHandler)).GetComponent<BubbleHandler>(),
                "combineBubble", Obj("CombineBubble", head, typeof(RectTransform), typeof(Image), typeof(BubbleHandler)).GetComponent<BubbleHandler>(),
                "descriptionBubble", DescriptionBubble(head));
            var trickCam = Obj("TrickCamHintPanel", hud, typeof(RectTransform), typeof(CanvasGroup));
            Add<TrickCamHintPanel>(trickCam, "recBlinkRenderer", Obj("Rec", trickCam, typeof(RectTransform), typeof(CanvasRenderer)).GetComponent<CanvasRenderer>());
            var coins = Obj("CoinPanel", hud, typeof(RectTransform), typeof(HorizontalLayoutGroup));
            Add<CoinPanel>(coins, "markerTransform", (RectTransform)Obj("Marker", coins, typeof(RectTransform)).transform, "coinSlotPrefab", a.CoinSlot);
            // The neighbour's head shows on the HUD from the start, with the rage valve that follows his rage.
            var enemies = Obj("EnemyHeadsPanel", hud, typeof(RectTransform));
            var neighbor = Set(Head("NeighborHead", enemies), "hideAtStart", false);
            var valve = Obj("RageValve", neighbor.gameObject, typeof(RectTransform));
            var explode = Obj("Explode", valve, typeof(RectTransform), typeof(Image), typeof(AnimAudioEventHandler));
            Add<RageValveHandler>(valve, "rageBar", ProgressBar("Bar", valve), "defaultVisuals", Obj("Default", valve, typeof(RectTransform), typeof(Image)).transform,
                "coughVisuals", Obj("Cough", valve, typeof(RectTransform), typeof(Image)).transform, "explodeVisuals", explode.transform);
            Add<EnemyHeadsPanel>(enemies, "hideAtStart", false, "_neighborHeadPanel", neighbor, "_motherHeadPanel", Head("MotherHead", enemies),
                "rageMeter", ProgressBar("RageMeter", enemies));
            var bonus = Obj("RageBonusPanel", hud, typeof(RectTransform));
            Add<RageBonusPanel>(bonus, "bonusCountLabel", Label("BonusCount", bonus));
            // The pad's hint slots that the control states fill, each with its icon and label.
            var hints = Obj("HintIconsPanel", hud, typeof(RectTransform), typeof(CanvasGroup));
            foreach (var slot in new[] { HintIconSlot.LeftShoulder, HintIconSlot.LeftTrigger, HintIconSlot.RightShoulder, HintIconSlot.TrickCamReady })
            {
                var slotObject = Obj(slot.ToString(), hints, typeof(RectTransform));
                Obj("Icon", slotObject, typeof(Image));
                Label("Label", slotObject);
                slotObject.AddComponent<HintIconSlotHandler>().slotID = slot;
            }
            DeviceHint(ui);
            Add<GameUI>(ui, "_uiCamera", cam.GetComponent<Camera>(), "_uiAudioSource", ui.GetComponent<AudioSource>(), "_messageBoxPrefab", a.MessageBox, "videoScreenPrefab", a.VideoScreen,
                "gameTimeLabel", Label("GameTime", hud), "levelLoadingScreenPrefab", a.LevelLoadingScreen, "mouseControlPanelPrefab", a.MouseControlPanel,
                "levelIntroScreenPrefab", a.LevelIntroScreen, "levelSelectScreenPrefab", a.LevelSelectScreen, "tutorialScreenPrefab", a.TutorialScreen,
                "levelPauseScreenPrefab", a.LevelPauseScreen, "levelPauseOptionScreenPrefab", a.LevelPauseOptionScreen, "levelEndScreenPrefab", a.LevelEndScreen,
                "textBubblePrefab", a.TextBubble, "progressBarPrefab", a.ProgressBar, "hintIconsPanel", hints.AddComponent<PanelHandlerBase>(),
                "hintIconsDesktop", a.HintIcons, "hintIconsSwitch", a.HintIcons, "hintIconsXbox", a.HintIcons, "hintIconsPS4", a.HintIcons, "hintIconsPS4_ALT", a.HintIcons,
                "WoodyWorldProgressBar", ProgressBar("WoodyProgressBar", hud), "NeighborWorldProgressBar", ProgressBar("NeighborProgressBar", hud),
                "MotherWorldProgressBar", ProgressBar("MotherProgressBar", hud), "MissingIconSprite", a.Blank,
                "_busyIndicatorPrefab", a.BusyIndicator, "uiSelectSound", a.SelectSound);
        }

        // The level select screen: a scrolled list with a button for each level of the level sets,
        // one under the other, the first selected by default.
        static void LevelSelect(GameObject go, LevelSetSequence sets)
        {
            go.AddComponent<RectTransform>();
            var scroll = Obj("Scroll", go, typeof(RectTransform));
            var content = Obj("Content", scroll, typeof(RectTransform));
            Add<ScrollRect>(scroll, "m_Content", content.transform);
            foreach (string level in sets.GetAllLevelNames())
                Stack(LevelButton(Obj(level, content), level, sets.GetDescriptionByName(level)).gameObject);
            go.AddComponent<GraphicRaycaster>();
            Add<LevelSelectScreen>(go, "hideAtStart", false, "totalCoinsScoreCaptions", new ScoreCaptionHandler[0], "buttonGroups", new RectTransform[0],
                "levelButtonPrefab", Prefab<LevelSelectButton>("LevelButton", button => LevelButton(button)),
                "_isInteractable", true, "_defaultSelected", content.transform.GetChild(0).gameObject);
            NavPanel(go);
        }

        // A level's button: its title, its score and its level.
        static LevelSelectButton LevelButton(GameObject button, string level = null, DescriptionRecord description = null)
        {
            button.AddComponent<RectTransform>();
            button.AddComponent<Image>();
            button.AddComponent<Button>();
            Label("Title", button);
            ScoreCaption(button);
            Add<DescriptionHandler>(button, "_description", description);
            return Add<LevelSelectButton>(button, "_sceneName", level);
        }

        // A menu entry is laid out under the ones before it in its panel, so a move up or down reaches the next.
        static void Stack(GameObject entry) => entry.transform.localPosition = new Vector3(0f, -100f * entry.transform.GetSiblingIndex());

        static Toggle MenuToggle(string name, GameObject panel)
        {
            var toggle = Obj(name, panel, typeof(RectTransform), typeof(Toggle), typeof(UIEffectHandler));
            Stack(toggle);
            return toggle.GetComponent<Toggle>();
        }

        // The language button's arrows are for the pointer; moves skip them.
        static Button LanguageArrow(string name, GameObject language, float side)
        {
            var arrow = Obj(name, language, typeof(RectTransform), typeof(Button), typeof(UIEffectHandler)).GetComponent<Button>();
            arrow.transform.localPosition = new Vector3(side * 200f, 0f);
            arrow.navigation = new Navigation { mode = Navigation.Mode.None };
            return arrow;
        }

        // A menu button: a click or submit on it reaches MenuScreen.HandleMenuSubmit with its id.
        static GameObject MenuButton(string name, GameObject panel, MenuScreen.ButtonID id, MenuScreen menu)
        {
            var button = Obj(name, panel, typeof(Button), typeof(UIEffectHandler));
            Stack(button);
            var clicked = new MenuButtonEvent();
            clicked.AddPersistentListener(menu.HandleMenuSubmit);
            Add<MenuEventTrigger>(button, "_id", id, "OnClickOrSubmit", clicked);
            return button;
        }

        // The submit/cancel hint row of a screen: it passes the UI submit and cancel actions to the
        // screen; its labels name their keys in the string tables.
        static SubmitCancelPanel NavPanel(GameObject screen)
        {
            var nav = Obj("SubmitCancelPanel", screen, typeof(RectTransform));
            Label("Label", Obj("Submit", nav, typeof(RectTransform))).gameObject.AddComponent<LocalizedKeyProvider>().LocalizedKey = "TRC|GENERIC|Ok";
            Label("Label", Obj("Cancel", nav, typeof(RectTransform))).gameObject.AddComponent<LocalizedKeyProvider>().LocalizedKey = "TRC|GENERIC|Cancel";
            return Add<SubmitCancelPanel>(nav, "hideAtStart", false, "handleInputDeviceChanges", true);
        }

        static ProgressBarHandler ProgressBar(string name, GameObject parent) => ProgressBar(Obj(name, parent, typeof(RectTransform)));

        // A progress bar drives its filled image.
        static ProgressBarHandler ProgressBar(GameObject bar)
        {
            Obj("Fill", bar, typeof(Image)).GetComponent<Image>().type = Image.Type.Filled;
            return bar.AddComponent<ProgressBarHandler>();
        }

        // A mute toggle with its volume slider beside it: left and right move the slider.
        static Toggle Volume(string name, GameObject parent)
        {
            var toggle = MenuToggle(name, parent);
            var slider = Obj(name + "Volume", toggle.gameObject, typeof(Image));
            slider.transform.localPosition = new Vector3(200f, 0f);
            Add<Slider>(slider, "m_TargetGraphic", slider.GetComponent<Image>());
            return toggle;
        }

        static HeadPanel Head(string name, GameObject parent)
        {
            var head = Obj(name, parent, typeof(RectTransform));
            return Add<HeadPanel>(head, "mainBubble", Obj("Bubble", head, typeof(RectTransform), typeof(Image), typeof(BubbleHandler)).GetComponent<BubbleHandler>(),
                "overlayProgressBar", ProgressBar("Progress", head), "headAnimSet", HeadAnims());
        }

        // A head's anims, blank clips under the names the game plays; the first is the default.
        static EntityAnimSet HeadAnims(params string[] more)
        {
            var set = ScriptableObject.CreateInstance<EntityAnimSet>();
            foreach (string name in new[] { "normal", "angry1", "angry2", "angry3", "smile", "inactive" }.Concat(more))
                set.Add(new EntityAnimation(new AnimationClip { name = name, length = 1f }, name, "head", null, Vector3.zero, Vector3.one, 1));
            return set;
        }

        // A description bubble: the name of what is described over its text.
        static TextBubble DescriptionBubble(GameObject parent)
        {
            var bubble = Obj("DescriptionBubble", parent, typeof(RectTransform));
            return Add<TextBubble>(bubble, "_hasCaption", true, "caption", Label("Caption", bubble), "textField", Label("Text", bubble));
        }

        // The overlay that shows the device the input switches to, for a while.
        static void DeviceHint(GameObject ui)
        {
            var hint = Obj("InputDeviceHint", ui, typeof(RectTransform));
            var panel = Obj("Panel", hint, typeof(RectTransform), typeof(CanvasGroup));
            Obj("Icon", panel, typeof(Image));
            panel.AddComponent<PanelHandlerBase>();
            Add<InputDeviceHintOverlay>(hint, "mouseInputSprite", Sprite.Create(null, new Rect(0f, 0f, 1f, 1f), Vector2.zero),
                "gamepadInputSprite", Sprite.Create(null, new Rect(0f, 0f, 1f, 1f), Vector2.zero));
        }

        static Button PauseButton(string name, GameObject screen)
        {
            var button = Obj(name, screen, typeof(RectTransform), typeof(Button));
            Stack(button);
            return button.GetComponent<Button>();
        }

        static ScoreCaptionHandler ScoreCaption(GameObject parent)
        {
            var score = Obj("Score", parent, typeof(RectTransform));
            return Add<ScoreCaptionHandler>(score, "scoreLabel", Label("Coins", score));
        }

        static TextMeshProUGUI Label(string name, GameObject parent) => Obj(name, parent, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();

        static EventTrigger.Entry On(EventTriggerType id, UnityAction<BaseEventData> call)
        {
            var entry = new EventTrigger.Entry { eventID = id };
            entry.callback.AddPersistentListener(call);
            return entry;
        }
    }
}
