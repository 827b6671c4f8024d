using System.Collections.Generic;
using System.IO;
using System.Reflection;
using SYDATO.Game;
using SYDATO.Game.Logic;
using SYDATO.Game.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Game.Tests.Level
{
    // The smallest level built from the game's own components as a level scene holds them: a
    // LevelRoot with rooms, doors, the player "woody", other actors and items. It runs in the start's
    // launch and master scenes: "Start Game" loads the master scene, which loads this level as the
    // first level of the shipped season. Serialized fields are set by reflection.
    // Use: new LevelBuilder(device) → Room/Door/Woody/Actor/Item → Start().
    public sealed class LevelBuilder
    {
        // The first level of the shipped season, which "Start Game" loads for a new player.
        const string LevelName = "level_aboard";

        // A new player each time: the save folder starts empty.
        static readonly SaveFolder Saves = new SaveFolder();

        static LevelBuilder()
        {
            System.AppDomain.CurrentDomain.ProcessExit += (s, e) => Saves.Dispose();
        }

        public LogicController Logic => LogicController.Instance;
        public GameUI UI => GameUI.Instance;
        public readonly LevelRoot Root;
        public ActorBrain Player;
        readonly InputDevice device;

        public LevelBuilder(InputDevice device = InputDevice.GamePad)
        {
            Host.Reset();
            Directory.Delete(Saves.Path, true);
            Directory.CreateDirectory(Saves.Path);
            Saves.Use();
            PersistentData.Reset();
            SteamPlatform.ClearSteamStarted();
            this.device = device;
            // A level played on the pad has the host's pad plugged in, as the start plugs it in.
            if (device == InputDevice.GamePad)
                Rewired.ReInput.controllers.ConnectJoystick();
            // The pad keeps its state between tests: let go of what the tests press.
            var pad = Rewired.ReInput.players.GetPlayer(0);
            pad.SetAxis(RewiredConsts.Action.MoveWoodyX, 0f);
            foreach (int action in new[] { RewiredConsts.Action.Sneak, RewiredConsts.Action.GamePause, RewiredConsts.Action.InventoryLeft, RewiredConsts.Action.InventoryRight })
                pad.SetButton(action, false);
            global::Start.Scenes.Register();
            // The level's scene: once loaded it holds the level built here, as a level scene file holds its root.
            SceneManager.RegisterScene(LevelName, null);
            SceneManager.sceneLoaded += (scene, mode) =>
            {
                if (scene.name == LevelName) SceneManager.MoveGameObjectToScene(Root.gameObject, scene);
            };
            SceneManager.LoadScene(0);
            Host.Step();
            var userData = UserDataController.Instance;
            for (int i = 0; i < 60 && !userData.IsLoadingFinished; i++) Host.Step();
            // The intro video is seen and tutorials are off, unless a test turns them on.
            userData.CurrentSaveGameData.HasWatchedIntro = true;
            userData.CurrentOptions.TutorialLevel = 0;

            // Built inactive and kept across the launch scene's unloading until its scene loads.
            var rootObject = new GameObject(LevelName);
            rootObject.SetActive(false);
            Object.DontDestroyOnLoad(rootObject);
            Root = rootObject.AddComponent<LevelRoot>();
            Set(rootObject.AddComponent<DescriptionHandler>(), "_description", new DescriptionRecord(LevelName, "Test level", "", null, null, null));
            Root.gameObject.AddComponent<CombinationHandler>();
            Root.LevelName = LevelName;
            // Unity deserializes a scene's lists empty, never null.
            var data = new LevelData();
            // One trick to play, so the level is not won at the first tick.
            Set(data, "_levelTricks", new List<LevelTrick> { ScriptableObject.CreateInstance<LevelTrick>().Initialize("trick", 1, 1000) });
            Set(data, "_inventoryItems", new List<InventoryItem>());
            Set(Root, "_levelData", data);
        }

        public static Sprite Icon(string name)
        {
            var sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0f, 0f, 1f, 1f), Vector2.zero);
            sprite.name = name;
            return sprite;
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

        // Starts the level: the launch UI's StartMasterScene (what "Start Game" on the menu calls), then
        // the level's loading screen confirmed once it shows (the intro video counts as watched, see
        // the constructor), and the given frames of play once the level's logic ticks.
        public void Start(int frames = 10)
        {
            // The launch screen leaves the device the test plays with, as after the device switch prompt.
            PersistentData.BlockInputDetection = true;
            InputController.SetCurrentInputDevice(device);
            Object.FindObjectOfType<LaunchUI>().StartMasterScene();
            LevelLoadingScreen loading = null;
            for (int i = 0; i < 300 && loading == null; i++, Host.Step()) loading = Object.FindObjectOfType<LevelLoadingScreen>();
            loading.HandleSubmitEvent();
            for (int i = 0; i < 600 && Logic.LogicTicks == 0; i++) Host.Step();
            Step(frames);
        }

        // A press of a pad button for the given frames, then the frames after letting go.
        public static void Press(int action, int held = 2, int after = 2)
        {
            var pad = Rewired.ReInput.players.GetPlayer(0);
            pad.SetButton(action, true);
            Step(held);
            pad.SetButton(action, false);
            Step(after);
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
