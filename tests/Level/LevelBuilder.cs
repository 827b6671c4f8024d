using System.Collections.Generic;
using System.Reflection;
using SYDATO.Game;
using SYDATO.Game.Logic;
using SYDATO.Game.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Com.LuisPedroFonseca.ProCamera2D;
using Evt = SYDATO.Game.Logic.ControlState.StateEventType;
using Cond = SYDATO.Game.Logic.ControlState.StateCondition;
using Act = SYDATO.Game.Logic.ControlState.StateAction;

namespace Game.Tests.Level
{
    // The smallest level built from the game's own components as a scene would hold them: the
    // master scene's InputController, LogicController, GameUI and camera, then a LevelRoot with
    // rooms, doors, the player "woody", other actors and items. Serialized fields are set by reflection.
    // Use: new LevelBuilder(device) → Room/Door/Woody/Actor/Container → Start().
    public sealed class LevelBuilder
    {
        public readonly InputController Input;
        public readonly LogicController Logic;
        public readonly GameUI UI;
        public readonly LevelRoot Root;
        public ActorBrain Player;

        public LevelBuilder(InputDevice device = InputDevice.GamePad, string levelName = "level_test")
        {
            Host.Reset();
            // The pad keeps its state between tests: let go of what the tests press.
            var pad = Rewired.ReInput.players.GetPlayer(0);
            pad.SetAxis(RewiredConsts.Action.MoveWoodyX, 0f);
            foreach (int action in new[] { RewiredConsts.Action.Sneak, RewiredConsts.Action.GamePause, RewiredConsts.Action.InventoryLeft, RewiredConsts.Action.InventoryRight })
                pad.SetButton(action, false);
            InputController input = null;
            LogicController logic = null;
            GameUI ui = null;
            SceneManager.RegisterScene("launch", () =>
            {
                input = new GameObject("input").AddComponent<InputController>();
                Set(input, "eventSystemPrefab", Host.CreatePrefab("events", e => e.AddComponent<UnityEngine.EventSystems.EventSystem>()).GetComponent<UnityEngine.EventSystems.EventSystem>());
                Set(input, "cursorPrefab", Host.CreatePrefab("cursor", c => Set(c.AddComponent<GameCursor>(), "cursorAnimSet", Anims("cursor"))).GetComponent<GameCursor>());
                Set(input, "rewiredInitializerPrefab", Host.CreatePrefab("rewired", e => e.AddComponent<Rewired.Initializer>()).GetComponent<Rewired.Initializer>());
            });
            SceneManager.RegisterScene("Level__Master", () =>
            {
                logic = new GameObject("logic").AddComponent<LogicController>();
                Set(logic, "controlStateSet", States());
                var hud = new GameObject("gameui");
                var canvas = Child(hud, "canvas").AddComponent<Canvas>();
                var inventory = Child(canvas.gameObject, "inventory");
                inventory.AddComponent<Image>();
                inventory.AddComponent<CanvasGroup>();
                var grid = Child(inventory, "grid");
                grid.AddComponent<HorizontalLayoutGroup>();
                var panel = inventory.AddComponent<InventoryHUDPanel>();
                Set(panel, "_hasCaption", true);
                Set(panel, "standardBackground", Icon("standard"));
                Set(panel, "mouseModeBackground", Icon("mouse"));
                Set(panel, "descriptionBubble", Child(inventory, "bubble").AddComponent<TextBubble>());
                Set(panel, "caption", Child(inventory, "caption").AddComponent<TMPro.TextMeshProUGUI>());
                Set(panel, "descriptionButton", Child(inventory, "describe").AddComponent<Button>());
                Set(panel, "_statusLabel", Child(inventory, "status").AddComponent<TMPro.TextMeshProUGUI>());
                Set(panel, "leftButton", Child(inventory, "left").AddComponent<Button>());
                Set(panel, "rightButton", Child(inventory, "right").AddComponent<Button>());
                Set(panel, "inventorySlotGrid", grid.AddComponent<RectTransform>());
                Set(panel, "itemSlotPrefab", Host.CreatePrefab("slot", p =>
                {
                    p.AddComponent<RectTransform>();
                    p.AddComponent<Toggle>();
                    Set(p.AddComponent<InventoryHUDSlotHandler>(), "itemImage", Child(p, "icon").AddComponent<Image>());
                }).GetComponent<InventoryHUDSlotHandler>());
                Set(panel, "spacerSlotPrefab", Host.CreatePrefab("spacer", p => p.AddComponent<RectTransform>()).AddComponent<SpacerSlotHandler>());
                Hud(canvas.gameObject);
                Child(canvas.gameObject, "hints").AddComponent<PanelHandlerBase>();
                var trickCam = Child(canvas.gameObject, "trickcam");
                trickCam.AddComponent<CanvasGroup>();
                Set(trickCam.AddComponent<TrickCamHintPanel>(), "recBlinkRenderer", Child(trickCam, "rec").AddComponent<CanvasRenderer>());
                if (device == InputDevice.MouseKeyboard)
                {
                    var mouse = Child(canvas.gameObject, "mouse");
                    mouse.AddComponent<CanvasGroup>();
                    var mousePanel = mouse.AddComponent<MouseControlPanel>();
                    Set(mousePanel, "trickCamButton", Child(mouse, "trickcam").AddComponent<Button>());
                    Set(mousePanel, "zoomCamToggle", Child(mouse, "zoom").AddComponent<Toggle>());
                    Set(mousePanel, "pauseButton", Child(mouse, "pause").AddComponent<Button>());
                }
                ui = hud.AddComponent<GameUI>();
                Set(ui, "gameTimeLabel", Child(canvas.gameObject, "time").AddComponent<TMPro.TextMeshProUGUI>());
                Set(ui, "hintIconsPanel", canvas.GetComponentInChildren<PanelHandlerBase>(true));
                ui.WoodyWorldProgressBar = Bar(hud, "woodybar");
                ui.NeighborWorldProgressBar = Bar(hud, "neighborbar");
                Set(ui, "levelPauseScreenPrefab", PauseScreen());
                Set(ui, "levelEndScreenPrefab", EndScreen());
                var cam = new GameObject("camera");
                cam.tag = "MainCamera";
                cam.AddComponent<Camera>();
                cam.AddComponent<ProCamera2D>();
                cam.AddComponent<ProCamera2DCinematics>();
                cam.AddComponent<GameCamHandler>();
            });
            SceneManager.LoadScene("launch");
            Host.Step();
            InputController.SetCurrentInputDevice(device);
            SceneManager.LoadScene("Level__Master", LoadSceneMode.Additive);
            Host.Step();
            SceneManager.SetActiveScene(SceneManager.GetSceneByName("Level__Master"));
            Input = input;
            Logic = logic;
            UI = ui;
            // Built inactive and started by Start(), so its fields are in place before Awake as a loaded scene's are.
            var rootObject = new GameObject(levelName);
            rootObject.SetActive(false);
            Root = rootObject.AddComponent<LevelRoot>();
            Set(rootObject.AddComponent<DescriptionHandler>(), "_description", new DescriptionRecord(levelName, "Test level", "", null, null, null));
            Root.gameObject.AddComponent<CombinationHandler>();
            Root.LevelName = levelName;
            // Unity deserializes a scene's lists empty, never null.
            var data = new LevelData();
            // One trick to play, so the level is not won at the first tick.
            Set(data, "_levelTricks", new List<LevelTrick> { ScriptableObject.CreateInstance<LevelTrick>().Initialize("trick", 1, 1000) });
            Set(data, "_inventoryItems", new List<InventoryItem>());
            Set(Root, "_levelData", data);
        }

        // The HUD panels as the master scene holds them, with the parts their code dereferences.
        static void Hud(GameObject canvas)
        {
            var coins = Child(canvas, "coins");
            coins.AddComponent<HorizontalLayoutGroup>();
            var coinPanel = coins.AddComponent<CoinPanel>();
            Set(coinPanel, "markerTransform", Child(coins, "marker").AddComponent<RectTransform>());
            Set(coinPanel, "coinSlotPrefab", Host.CreatePrefab("coin", p => p.AddComponent<Toggle>()));
            var player = Child(canvas, "player");
            var playerHead = player.AddComponent<PlayerHeadPanel>();
            Set(playerHead, "mainBubble", Bubble(player, "bubble"));
            Set(playerHead, "combineBubble", Bubble(player, "combine"));
            Set(playerHead, "descriptionBubble", Child(player, "description").AddComponent<TextBubble>());
            Set(playerHead, "liveAnimNames", new[] { "live1", "live2", "live3" });
            Set(playerHead, "overlayProgressBar", Bar(player, "progress"));
            var enemies = Child(canvas, "enemies");
            var enemyHeads = enemies.AddComponent<EnemyHeadsPanel>();
            Set(enemyHeads, "_neighborHeadPanel", Head(enemies, "neighbor"));
            Set(enemyHeads, "_motherHeadPanel", Head(enemies, "mother"));
            Set(enemyHeads, "rageMeter", Bar(enemies, "rage"));
            var bonus = Child(canvas, "bonus");
            var bonusPanel = bonus.AddComponent<RageBonusPanel>();
            Set(bonusPanel, "bonusCountLabel", Child(bonus, "count").AddComponent<TMPro.TextMeshProUGUI>());
        }

        // A progress bar with the filled image it drives.
        static ProgressBarHandler Bar(GameObject parent, string name)
        {
            var go = Child(parent, name);
            Child(go, "fill").AddComponent<Image>().type = Image.Type.Filled;
            return go.AddComponent<ProgressBarHandler>();
        }

        // The pause screen prefab: caption, level name and its five buttons.
        static LevelPauseScreen PauseScreen()
        {
            return Host.CreatePrefab("pause", p =>
            {
                p.AddComponent<CanvasGroup>();
                var screen = p.AddComponent<LevelPauseScreen>();
                Set(screen, "hideAtStart", false);
                Set(screen, "caption", Child(p, "caption").AddComponent<TMPro.TextMeshProUGUI>());
                Set(screen, "levelNameText", Child(p, "level").AddComponent<TMPro.TextMeshProUGUI>());
                foreach (string button in new[] { "resumeButton", "optionsButton", "restartLevelButton", "finishGameButton", "quitButton" })
                    Set(screen, button, Child(p, button).AddComponent<Button>());
            }).GetComponent<LevelPauseScreen>();
        }

        // The end screen prefab as far as a lost level shows it: the failed and results panels, caption and buttons.
        static LevelEndScreen EndScreen()
        {
            return Host.CreatePrefab("end", p =>
            {
                p.AddComponent<CanvasGroup>();
                var screen = p.AddComponent<LevelEndScreen>();
                Set(screen, "hideAtStart", false);
                Set(screen, "caption", Child(p, "caption").AddComponent<TMPro.TextMeshProUGUI>());
                Set(screen, "resultsPanel", Child(p, "results"));
                Set(screen, "failedPanel", Child(p, "failed"));
                Set(screen, "continueButton", Child(p, "continue").AddComponent<Button>());
                Set(screen, "restartButton", Child(p, "restart").AddComponent<Button>());
            }).GetComponent<LevelEndScreen>();
        }

        public static Sprite Icon(string name)
        {
            var sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0f, 0f, 1f, 1f), Vector2.zero);
            sprite.name = name;
            return sprite;
        }

        static BubbleHandler Bubble(GameObject parent, string name)
        {
            var go = Child(parent, name);
            Child(go, "image").AddComponent<Image>();
            return go.AddComponent<BubbleHandler>();
        }

        static HeadPanel Head(GameObject parent, string name)
        {
            var go = Child(parent, name);
            var head = go.AddComponent<HeadPanel>();
            Set(head, "mainBubble", Bubble(go, "bubble"));
            Set(head, "overlayProgressBar", Bar(go, "progress"));
            return head;
        }

        // The player's control states as the ControlStateSet asset holds them: START takes the
        // move events, south = use, triggers cycle the inventory.
        static ControlStateSet States()
        {
            var start = ControlState.Create("START", null);
            start.AddEvent(Evt.GamePadSouth, Cond.True, Act.Use, "THIS");
            start.AddEvent(Evt.TriggerLeft, Cond.InventoryNotEmpty, Act.CycleInventoryLeft, "THIS");
            start.AddEvent(Evt.TriggerRight, Cond.InventoryNotEmpty, Act.CycleInventoryRight, "THIS");
            // At a door the stick pushed towards it uses the door once; the stick does nothing more
            // until ChangeRoomJob reports InRoom (or the use ends without a job).
            start.AddEvent(Evt.AtDoorLeft, Cond.True, Act.None, "ATDOORLEFT");
            start.AddEvent(Evt.AtDoorRight, Cond.True, Act.None, "ATDOORRIGHT");
            var left = ControlState.Create("ATDOORLEFT", start);
            left.AddEvent(Evt.GoLeft, Cond.True, Act.Use, "CHANGEROOMS");
            left.AddEvent(Evt.LeaveHotZone, Cond.True, Act.None, "START");
            var right = ControlState.Create("ATDOORRIGHT", start);
            right.AddEvent(Evt.GoRight, Cond.True, Act.Use, "CHANGEROOMS");
            right.AddEvent(Evt.LeaveHotZone, Cond.True, Act.None, "START");
            var changing = ControlState.Create("CHANGEROOMS", null);
            changing.AddEvent(Evt.InRoom, Cond.True, Act.None, "START");
            changing.AddEvent(Evt.NoJob, Cond.True, Act.None, "START");
            var set = ScriptableObject.CreateInstance<ControlStateSet>();
            set.Initialize(new[] { start, left, right, changing, ControlState.CreateThePreviousSpecialState(), ControlState.CreateTheThisSpecialState() });
            return set;
        }

        // A room of the level at x (world units), its floor path from (x+1, 0) to (x+19, 0).
        public LevelRoom Room(string name, float x = 0f)
        {
            var go = Child(Root.gameObject, LevelRoom.NodeNamePrefix + name);
            go.transform.position = new Vector3(x, 0f);
            var room = go.AddComponent<LevelRoom>();
            room.RoomName = name;
            room.Size = new Vector3(20f, 10f);
            Set(room, "_roomRelativePath", new SimplePath(new Vector3(1f, 0f), new Vector3(19f, 0f)));
            Set(room, "_roomRegions", new List<RoomRegion> { new RoomRegion(new Vector3(0f, -2f), new Vector3(20f, 4f)) });
            return room;
        }

        // Two portals joining rooms a and b, each at the given local x of its room's floor.
        public Portal Door(LevelRoom a, float ax, LevelRoom b, float bx)
        {
            var there = Put<Portal>(a, a.RoomName + "/" + b.RoomName, new Vector3(ax, 0f));
            var back = Put<Portal>(b, b.RoomName + "/" + a.RoomName, new Vector3(bx, 0f));
            there.TargetPortal = back;
            back.TargetPortal = there;
            there.TargetPortalName = back.WorldObjectName;
            back.TargetPortalName = there.WorldObjectName;
            Set(there, "_flags", ax < 10f ? EntityFlag.ToLeft : EntityFlag.ToRight);
            Set(back, "_flags", bx < 10f ? EntityFlag.ToLeft : EntityFlag.ToRight);
            HotRegion(there);
            HotRegion(back);
            return there;
        }

        // The region where the player standing makes the entity hot (gamepad mode).
        public static void HotRegion(GameEntity entity, float width = 2f)
        {
            var go = Child(entity.gameObject, "HotRegion");
            go.AddComponent<BoxCollider2D>().size = new Vector2(width, 4f);
            Set(go.AddComponent<RegionHandler>(), "_regionType", RegionHandler.RegionTypeTag.HotRegion);
        }

        // The player "woody": Actor + SpriteAnimPlayer + WoodyMovement + ActorBrain with a WoodyBrain script.
        public ActorBrain Woody(LevelRoom room, float x)
        {
            Player = Actor("woody", room, x, ScriptableObject.CreateInstance<WoodyBrain>());
            Player.gameObject.AddComponent<Rigidbody2D>();
            Player.gameObject.AddComponent<ActorCollisionHandler>();
            // Stick moves run (sneak button: walk); running is loud enough to wake a sleeper within a few ticks, walking is not.
            Set(Player.gameObject.AddComponent<WoodyMovement>(), "_moveSpeeds", new List<MoveSpeed>
            {
                new MoveSpeed(MoveType.Run, new Vector2(2.5f, 1.5f), 0f, 100),
                new MoveSpeed(MoveType.Walk, new Vector2(1.5f, 1f), 0f, 5),
            });
            return Player;
        }

        // The neighbour, an enemy with a neighbour brain script.
        public ActorBrain Neighbor(LevelRoom room, float x)
        {
            var brain = Actor("neighbor", room, x, ScriptableObject.CreateInstance<SYDATO.Game.LevelUnknown.NeighborBrain>(), EntityFlag.Bad);
            brain.gameObject.AddComponent<NeighborMovement>();
            return brain;
        }

        // An actor with a sprite player, its move anims and a brain (script optional).
        public ActorBrain Actor(string name, LevelRoom room, float x, BrainScriptBase script = null, EntityFlag flags = 0)
        {
            var actor = Put<Actor>(room, name, new Vector3(x, 0f));
            Set(actor, "_flags", flags);
            actor.AnimSet = Anims(name, "start", "triumph", "wait", "fight", "die", "leave", "open", "take", "use");
            var sprite = Child(actor.gameObject, "sprite");
            sprite.AddComponent<SpriteRenderer>().sharedMaterial = new Material((Shader)null);
            sprite.AddComponent<SpriteAnimPlayer>();
            var brain = actor.gameObject.AddComponent<ActorBrain>();
            if (script != null) Set(brain, "brainScript", script);
            return brain;
        }

        // An item; with contents it is a container holding them.
        public Item Item(LevelRoom room, string name, float x, params InventoryItem[] contents)
        {
            var item = Put<Item>(room, room.RoomName + "/" + name, new Vector3(x, 0f));
            item.AnimSet = Anims(name, "open", "close");
            Child(item.gameObject, "sprite").AddComponent<SpriteAnimPlayer>();
            if (contents.Length > 0)
            {
                Set(item, "_flags", EntityFlag.Container);
                // The container's actions for the player, as its EntityActionHandler holds them.
                var actions = new List<EntityAction>();
                foreach (string name2 in new[] { "open", "close", "take" })
                {
                    var action = new EntityAction(name2);
                    Set(action, "_actorName", "woody");
                    Set(action, "_objectAnimName", name2 == "take" ? null : name2);
                    actions.Add(action);
                }
                Set(item.gameObject.AddComponent<EntityActionHandler>(), "_actions", actions);
                var inventory = item.gameObject.AddComponent<InventoryHandler>();
                foreach (var thing in contents) inventory.Add(thing, 1);
            }
            return item;
        }

        // An inventory item asset of the level's data.
        public InventoryItem Thing(string name)
        {
            var thing = ScriptableObject.CreateInstance<InventoryItem>().Initialize(name, name, name, Icon(name), null, null);
            Root.LevelData.AddInventoryItem(thing);
            return thing;
        }

        // Starts the level as SceneController.StartLevel does once the level scene is in: initialize, then start the game.
        public void Start(int frames = 10)
        {
            Root.gameObject.SetActive(true);
            Logic.InitializeLevel(Root);
            Step(1);
            Logic.StartGame();
            Step(frames);
        }

        public static void Step(int frames)
        {
            for (int i = 0; i < frames; i++) Host.Step();
        }

        public static EntityAnimSet Anims(string owner, params string[] names)
        {
            var set = ScriptableObject.CreateInstance<EntityAnimSet>();
            foreach (string prefix in new[] { "ms", "mg", "mr", "sn", "st", "sf", "mz" })
                for (int dir = 0; dir < 4; dir++)
                {
                    set.Add(Anim(owner, prefix + dir));
                    set.Add(Anim(owner, prefix + dir + "x"));
                }
            foreach (string name in names) set.Add(Anim(owner, name));
            return set;
        }

        static EntityAnimation Anim(string owner, string name) => new EntityAnimation(null, name, owner, null, Vector3.zero, Vector3.one, 1);

        public static T Put<T>(LevelRoom room, string name, Vector3 localPos) where T : GameEntity
        {
            var go = Child(room.gameObject, name);
            go.transform.position = room.transform.position + localPos;
            var entity = go.AddComponent<T>();
            entity.WorldObjectName = name;
            return entity;
        }

        // The start's scene kit lays objects out and sets serialized fields as a scene would.
        public static GameObject Child(GameObject parent, string name) => global::Start.SceneKit.Obj(name, parent);

        public static void Set(object o, string field, object value) => global::Start.SceneKit.Set(o, field, value);

        public static T Get<T>(object o, string field)
        {
            FieldInfo f = null;
            for (var t = o.GetType(); t != null && f == null; t = t.BaseType)
                f = t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            return (T)f.GetValue(o);
        }
    }
}
