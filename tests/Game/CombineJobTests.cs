/*
 * The constructor builds a one-room level with Woody and an InventoryHandler. It registers five
 * Combination assets on the root's CombinationHandler in the order stale, wrong, trick, spill,
 * drink, starts the level and gives the inventory beer, laxative and soap. Each test then asks the
 * level's logic about those items. Wrong and spill, which pass true as Initialize's fifth
 * argument, are the ones the tests show refused or skipped as invalid.
 */
using SYDATO.Game;
using SYDATO.Game.Logic;
using Game.Tests.Level;
using UnityEngine;
using Xunit;

namespace Game.Tests.Game
{
    // Combining two inventory items through the level's CombinationHandler (Combination/Ingredient assets).
    public class CombineJobTests
    {
        readonly LevelBuilder level;
        readonly InventoryItem beer, laxative, soap, laxBeer;
        readonly Combination trick, wrong, spill, drink;
        readonly InventoryHandler inventory;

        public CombineJobTests()
        {
            level = new LevelBuilder();
            var kitchen = level.Room("kit");
            var woody = level.Woody(kitchen, 5f);
            beer = level.Thing("kit/beer");
            laxative = level.Thing("laxative");
            soap = level.Thing("soap");
            laxBeer = level.Thing("kit/laxativebeer");
            inventory = woody.gameObject.AddComponent<InventoryHandler>();

            var combinations = level.Root.GetComponent<CombinationHandler>();
            trick = ScriptableObject.CreateInstance<Combination>();
            trick.Initialize("kit/laxativebeer", null, 0, true, false, new Ingredient("kit/beer", true), new Ingredient("laxative", true));
            wrong = ScriptableObject.CreateInstance<Combination>();
            wrong.Initialize("kit/soapbeer", null, 0, false, true, new Ingredient("kit/beer", false), new Ingredient("soap", false));
            spill = ScriptableObject.CreateInstance<Combination>();
            spill.Initialize("kit/spiltbeer", null, 0, false, true, new Ingredient("kit/beer", false));
            drink = ScriptableObject.CreateInstance<Combination>();
            drink.Initialize("kit/emptybeer", null, 0, false, false, new Ingredient("kit/beer", true));
            // A combination naming an item the level lacks, kept as the launch does not sanitize.
            var stale = ScriptableObject.CreateInstance<Combination>();
            stale.Initialize("kit/glassbeer", null, 0, false, false, new Ingredient("kit/glass", true));
            LevelBuilder.Set(combinations, "sanitizeAtLaunch", false);
            combinations.AddCombination(stale);
            combinations.AddCombination(wrong);
            combinations.AddCombination(trick);
            combinations.AddCombination(spill);
            combinations.AddCombination(drink);
            level.Start();
            inventory.Add(beer);
            inventory.Add(laxative);
            inventory.Add(soap);
        }

        [Fact]
        public void CombiningTwoItemsConsumesThemAndAddsTheResult()
        {
            // The items are given in the reverse of trick's ingredient order and still match;
            // success leaves an empty error and swaps both for one laxativebeer.
            Assert.True(level.Logic.CombineInventoryItems(level.Player, laxative, beer, Vector3.zero, out string error));
            Assert.Equal("", error);
            Assert.Equal(0, inventory.GetCount(beer));
            Assert.Equal(0, inventory.GetCount(laxative));
            Assert.Equal(1, inventory.GetCount(laxBeer));
        }

        [Fact]
        public void AnInvalidCombinationIsRefusedWithItsName()
        {
            Assert.False(level.Logic.CombineInventoryItems(level.Player, beer, soap, Vector3.zero, out string error));
            // The refusal puts the combination's result name in the error and leaves all 3 items
            // in the inventory.
            Assert.Equal("kit/soapbeer", error);
            Assert.Equal(3, inventory.GetTotalCount());
        }

        // A lookup with one side empty finds single-ingredient combinations only (ControlState's CombineAction rests on it).
        [Fact]
        public void LookupSkipsInvalidCombinationsOnlyWhenAskedForValidOnes()
        {
            // With one side null only single-ingredient combinations match: spill comes first for
            // beer, and drink is the first valid one since spill is not valid.
            Assert.Same(spill, level.Logic.GetFirstCombination(beer, null));
            Assert.Same(drink, level.Logic.GetFirstValidCombination(null, beer));
            // No combination uses laxative with soap, and none uses laxative alone.
            Assert.Null(level.Logic.GetFirstCombination(laxative, soap));
            Assert.Null(level.Logic.GetFirstCombination(null, laxative));
        }

        // A combination with an ingredient missing from the level leaves the others found.
        [Fact]
        public void AStaleCombinationLeavesTheOthersFound()
        {
            // Stale sits first in the list, yet trick is still found, with its ingredients given
            // in reverse.
            Assert.Same(trick, level.Logic.GetFirstCombination(laxative, beer));
        }
    }
}
