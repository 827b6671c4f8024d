using System.Collections.Generic;
using System.Linq;
using Game.Tests.Level;
using Rewired;
using SYDATO.Game;
using SYDATO.Game.Logic;
using SYDATO.Game.MiniGames;
using TMPro;
using UnityEngine;
using Xunit;
using static Game.Tests.Level.LevelBuilder;

namespace Game.Tests.Tricks
{
    // Taking from a container with a search mini game (TakeJob → LogicController.CreateMiniGame →
    // SearchMiniGame run per tick with the stick → succeeded → item taken → DestroyMiniGame) and the trick mini game.
    public class MiniGameJobTests
    {
        static Sprite Icon(string name)
        {
            var sprite = Sprite.Create(new Texture2D(64, 64), new Rect(0f, 0f, 64f, 64f), new Vector2(0.5f, 0.5f));
            sprite.name = name;
            return sprite;
        }

        // The search mini game prefab: its slot prefab, bubble, highlight frame and icon pool.
        static SearchMiniGame SearchPrefab() => Host.CreatePrefab("search", go =>
        {
            var game = go.AddComponent<SearchMiniGame>();
            Set(game, "slotPrefab", Host.CreatePrefab("slot", s =>
            {
                var slot = s.AddComponent<SearchMiniGameSlot>();
                foreach (string field in new[] { "topSlot", "midSlot", "bottomSlot", "overlay" })
                    Set(slot, field, Child(s, field).AddComponent<SpriteRenderer>());
                Set(slot, "focusRenderer", Child(s, "focus"));
            }).GetComponent<SearchMiniGameSlot>());
            var underlay = Child(go, "underlay");
            Set(game, "underlay", underlay);
            Set(game, "underlayTailTransform", Child(underlay, "tail").transform);
            Set(game, "highlightFrame", Child(go, "frame").AddComponent<SpriteRenderer>());
            Set(game, "iconPool", new List<Sprite> { Icon("a"), Icon("b"), Icon("c"), Icon("d") });
        }).GetComponent<SearchMiniGame>();

        [Fact]
        public void SearchingTheContainerWithTheStickFindsTheItem()
        {
            var level = new LevelBuilder(InputDevice.GamePad);
            Random.InitState(3); // the game lays the slots out at random: one fixed layout
            var hall = level.Room("hall");
            var keyIcon = Icon("key");
            var key = ScriptableObject.CreateInstance<InventoryItem>().Initialize("key", "Key", "", keyIcon, null, null);
            level.Root.LevelData.AddInventoryItem(key);
            var chest = level.Item(hall, "chest", 12f, key);
            chest.gameObject.AddComponent<MiniGameHandler>().Initialize("search", SearchPrefab());
            var woody = level.Woody(hall, 5f);
            level.Start(30);

            Assert.True(woody.HandleTriggerCommand(UseObjectCommand.Create(chest, null, false)));
            for (int i = 0; i < 1200 && level.Logic.CurrentMiniGame == null; i++) Host.Step();
            var game = Assert.IsType<SearchMiniGame>(level.Logic.CurrentMiniGame);
            int target = Get<List<Sprite>>(game, "iconPool").IndexOf(keyIcon);

            // As a player would: turn the focused slot up until it shows the key, then move right.
            var player = ReInput.players.GetPlayer(0);
            for (int push = 0; push < 40 && woody.Entity.Inventory.GetTotalCount() == 0; push++)
            {
                var slots = game.GetComponentsInChildren<SearchMiniGameSlot>().ToList();
                var focused = slots.FindIndex(s => Get<GameObject>(s, "focusRenderer").activeSelf);
                bool shown = focused >= 0 && slots[focused].IconIndices[slots[focused].CurrentIndex] == target;
                int index = focused >= 0 ? slots[focused].CurrentIndex : -1;
                player.SetAxis(shown ? RewiredConsts.Action.MoveWoodyX : RewiredConsts.Action.MoveWoodyY, 1f);
                for (int i = 0; i < 60 && focused >= 0 && slots[focused].CurrentIndex == index
                    && Get<GameObject>(slots[focused], "focusRenderer").activeSelf; i++) Host.Step();
                player.SetAxis(RewiredConsts.Action.MoveWoodyX, 0f);
                player.SetAxis(RewiredConsts.Action.MoveWoodyY, 0f);
                Step(5);
            }
            for (int i = 0; i < 300 && woody.Entity.Inventory.GetTotalCount() == 0; i++) Host.Step();

            Assert.Equal(1, woody.Entity.Inventory.GetCount(key));
            Assert.Null(level.Logic.CurrentMiniGame);
            Assert.True(game == null, "the mini game is destroyed");
        }

        // The trick mini game prefab: the progress ring, the overlay cursor over its underlay.
        // The glued table, hidden until glue and the hall's table combine into it.
        static Item GluedTable(LevelBuilder level, LevelRoom hall)
        {
            var glued = level.Item(hall, "table_manip", 12f);
            glued.gameObject.SetActive(false);
            var combi = ScriptableObject.CreateInstance<Combination>();
            combi.Initialize("hall/table_manip", null, 0, true, false, new Ingredient("hall/table", true), new Ingredient("glue", true));
            level.Root.GetComponent<CombinationHandler>().AddCombination(combi);
            return glued;
        }

        static TrickMiniGame TrickPrefab() => Host.CreatePrefab("trickgame", go =>
        {
            var game = go.AddComponent<TrickMiniGame>();
            var progress = Child(go, "progress").AddComponent<SpriteRenderer>();
            progress.sharedMaterial = new Material((Shader)null);
            Set(game, "progressRenderer", progress);
            Set(game, "underlayRenderer", Child(go, "underlay").AddComponent<SpriteRenderer>());
            var overlay = Child(go, "overlay");
            Set(game, "overlayRenderer", overlay.AddComponent<SpriteRenderer>());
            Set(game, "overlayTransform", overlay.transform);
        }).GetComponent<TrickMiniGame>();

        // The trick: glue on the table (CombineObjectsCommand → CombineJob → TrickMiniGame fed the stick per tick,
        // ActionJob.WaitProgress reads its zone). Steering the overlay back places the trick; letting it drift fails.
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void SteeringTheTrickMiniGamePlacesTheTrick(bool steer)
        {
            var level = new LevelBuilder(InputDevice.GamePad);
            Random.InitState(5); // the overlay starts at a random offset
            var hall = level.Room("hall");
            var glue = level.Thing("glue");
            var table = level.Item(hall, "table", 12f);
            Set(table, "_flags", EntityFlag.MiniGame);
            var handler = table.gameObject.AddComponent<MiniGameHandler>();
            handler.Initialize("trick", TrickPrefab());
            Set(handler, "_overlaySprite", Icon("over"));
            Set(handler, "_underlaySprite", Icon("under"));
            TrickLevel.Action(table, "glue", "woody", 2f);
            TrickLevel.Action(table, "failed", "woody", 0.1f);
            var glued = GluedTable(level, hall);
            HotRegion(table);
            var woody = level.Woody(hall, 12f);
            level.Start(30);
            var bag = woody.Entity.Inventory ?? woody.Entity.AddInventory();
            bag.Add(glue);

            // On the pad at the table: a trigger picks the glue for the combine bubble, south combines.
            var player = ReInput.players.GetPlayer(0);
            foreach (int button in new[] { RewiredConsts.Action.InventoryRight, RewiredConsts.Action.Action0 })
                Press(button);
            for (int i = 0; i < 600 && level.Logic.CurrentMiniGame == null; i++) Host.Step();
            var game = Assert.IsType<TrickMiniGame>(level.Logic.CurrentMiniGame);
            var overlay = Get<Transform>(game, "overlayTransform");
            for (int i = 0; i < 600 && level.Logic.CurrentMiniGame != null; i++)
            {
                // As a player would: push the overlay back towards the middle of the underlay.
                var back = steer ? -(Vector2)overlay.localPosition.normalized : Vector2.zero;
                player.SetAxis(RewiredConsts.Action.MoveWoodyX, back.x);
                player.SetAxis(RewiredConsts.Action.MoveWoodyY, back.y);
                Host.Step();
            }
            player.SetAxis(RewiredConsts.Action.MoveWoodyX, 0f);
            player.SetAxis(RewiredConsts.Action.MoveWoodyY, 0f);
            Step(30);

            Assert.Null(level.Logic.CurrentMiniGame);
            Assert.True(game == null, "the mini game is destroyed");
            Assert.Equal(steer, glued.IsActiveInWorld);
            Assert.Equal(!steer, table.IsActiveInWorld);
            Assert.Equal(steer ? 0 : 1, bag.GetCount(glue));
        }

        // The auto trick and the dummy mini game: glue on the table runs the table's mini game
        // (a prefab with its background sprite, label and overlay) per tick to success, from the tick that creates it
        // with no exception, and the table is glued.
        [Theory]
        [InlineData(typeof(AutoTrickMiniGame))]
        [InlineData(typeof(DummyMiniGame))]
        public void GluingTheTableRunsItsMiniGameToSuccess(System.Type type)
        {
            var level = new LevelBuilder(InputDevice.GamePad);
            Random.InitState(5);
            var hall = level.Room("hall");
            var glue = level.Thing("glue");
            var table = level.Item(hall, "table", 12f);
            Set(table, "_flags", EntityFlag.MiniGame);
            var prefab = Host.CreatePrefab(type.Name, go =>
            {
                var mg = go.AddComponent(type);
                Child(go, "background").AddComponent<SpriteRenderer>();
                Child(go, "label").AddComponent<TextMeshPro>();
                Set(mg, "overlayTransform", Child(go, "overlay").transform);
            }).GetComponent<MiniGameBase>();
            table.gameObject.AddComponent<MiniGameHandler>().Initialize(type.Name, prefab);
            TrickLevel.Action(table, "glue", "woody", 1f);
            var glued = GluedTable(level, hall);
            var woody = level.Woody(hall, 12f);
            level.Start(30);
            (woody.Entity.Inventory ?? woody.Entity.AddInventory()).Add(glue);

            MiniGameBase game = null;
            bool succeeded = false;
            string log = Flow.FlowWorld.Log(() =>
            {
                Assert.True(woody.HandleTriggerCommand(CombineObjectsCommand.Create(glue, table, table.Position)));
                for (int i = 0; i < 600 && level.Logic.CurrentMiniGame == null; i++) Host.Step();
                game = level.Logic.CurrentMiniGame;
                Assert.IsType(type, game);
                for (int i = 0; i < 600 && level.Logic.CurrentMiniGame != null; i++, Host.Step()) succeeded |= game.IsSucceeded;
            });
            Step(30);

            Assert.True(succeeded, "the mini game succeeds");
            Assert.DoesNotContain("Exception", log);
            Assert.True(game == null, "the mini game is destroyed");
            Assert.True(glued.IsActiveInWorld);
            Assert.False(table.IsActiveInWorld);
        }

        // The hide mini game prefab: the board (sprite, body, collider) and the ball resting above it.
        static HideMiniGame HidePrefab() => Host.CreatePrefab("hidegame", go =>
        {
            var game = go.AddComponent<HideMiniGame>();
            var board = Child(go, "board");
            board.AddComponent<SpriteRenderer>();
            board.AddComponent<Rigidbody2D>();
            board.AddComponent<BoxCollider2D>();
            var ball = Child(go, "ball");
            ball.transform.localPosition = new Vector3(0f, 2f, 0f);
            ball.AddComponent<Rigidbody2D>();
            ball.AddComponent<BoxCollider2D>();
            Set(game, "boardTransform", board.transform);
            Set(game, "ballTransform", ball.transform);
            Set(game, "targetRigidbody", Child(go, "target").AddComponent<Rigidbody2D>());
            Set(game, "boardSprites", new[] { Icon("board") });
        }).GetComponent<HideMiniGame>();

        // Hiding: the player hides in a hideout with a hide mini game (HideJob → CreateMiniGame, run per tick);
        // when the ball falls off the board the game fails, is destroyed and woody comes out, seen again.
        [Fact]
        public void DroppingTheBallInTheHideMiniGameLetsWoodyOut()
        {
            var level = new LevelBuilder(InputDevice.GamePad);
            var hall = level.Room("hall");
            var wardrobe = level.Item(hall, "wardrobe", 12f);
            Set(wardrobe, "_flags", EntityFlag.HideOut);
            wardrobe.gameObject.AddComponent<MiniGameHandler>().Initialize("hide", HidePrefab());
            var woody = level.Woody(hall, 5f);
            level.Start(30);

            Assert.True(woody.HandleTriggerCommand(UseObjectCommand.Create(wardrobe, null, false)));
            for (int i = 0; i < 600 && level.Logic.CurrentMiniGame == null; i++) Host.Step();
            var game = Assert.IsType<HideMiniGame>(level.Logic.CurrentMiniGame);
            Step(60);
            Assert.True(game.IsRunning);
            Assert.True(woody.Entity.IsHidden);
            Assert.Same(wardrobe, woody.Entity.ParentEntity);

            Get<Transform>(game, "ballTransform").localPosition = new Vector3(0f, -60f, 0f);
            for (int i = 0; i < 300 && woody.Entity.ParentEntity != null; i++) Host.Step();

            Assert.Null(level.Logic.CurrentMiniGame);
            Assert.True(game == null, "the mini game is destroyed");
            Assert.Null(woody.Entity.ParentEntity);
            Assert.False(woody.Entity.IsHidden);
        }
    }
}
