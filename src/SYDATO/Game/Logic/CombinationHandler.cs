/*
 * Holds the level's list of item combinations and resolves each one against the running scene.
 * RefreshSceneReferences looks up every combination's result and every ingredient by name in the
 * current level and caches them in two dictionaries that the query methods read. Awake must create
 * those dictionaries before any refresh. Start refreshes once and, with sanitizing on, drops
 * combinations whose ingredients were not found. Lookups find the combinations for one or two
 * clicked combinables, and MakeCombination then consumes ingredients, spawns or grants the result
 * and may play trick feedback.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using SYDATO.Game.MiniGames;

namespace SYDATO.Game.Logic
{
    public sealed class CombinationHandler : MonoBehaviour
    {
        [System.Serializable] public class CombinationArray : Malee.ReorderableArray<Combination> { } //CombinationArray

        /// <summary>
        /// Raised by AddCombination, and by ClearCombinations only when a list exists. It is not
        /// raised when Start removes combinations during sanitizing.
        /// </summary>
        public Action<CombinationHandler> OnCombinationsChanged = null;


        [SerializeField]
        [Malee.Reorderable]
        private CombinationArray _combinations = null;
        public CombinationArray Combinations { get { return _combinations; } } //Combinations

        [SerializeField] private bool debugOutput = false;

        /// <summary>
        /// When true, an ingredient also matches a combinable whose logic name equals the
        /// ingredient name, ignoring case. When false, it matches only its cached scene reference.
        /// </summary>
        [SerializeField] private bool _matchByName = true;
        public bool MatchByName { get { return _matchByName; } set { _matchByName = value; } } //MatchByName

        /// <summary>
        /// Maps each combination to its result object, found by the combination's name. The value
        /// is null when no entity or inventory item has that name.
        /// </summary>
        private Dictionary<Combination, ICombinable> _combineResults = null;
        /// <summary>
        /// Maps each ingredient to the inventory item, entity or room of the same name. Ingredients
        /// that resolved to nothing are absent.
        /// </summary>
        private Dictionary<Ingredient, ICombinable> _ingredientSceneRefs = null;

        [SerializeField] private bool sanitizeAtLaunch = true;

        /// <summary>
        /// Set by a refresh that reached a current level. Every query checks it and refreshes
        /// lazily if that has not happened yet.
        /// </summary>
        private bool isInitialized = false;

        #region Unity calls

        /// <summary>
        /// Creates the collections before anything else can use them. RefreshSceneReferences logs
        /// an error and does nothing while either dictionary is still null.
        /// </summary>
        public void Awake()
        {
            if (_combinations == null)
            {
                _combinations = new CombinationArray();
            }
            if (_combineResults == null)
            {
                _combineResults = new Dictionary<Combination, ICombinable>();
            }
            if (_ingredientSceneRefs == null)
            {
                _ingredientSceneRefs = new Dictionary<Ingredient, ICombinable>();
            }
        } //Awake

        private void Start()
        {
            if (sanitizeAtLaunch)
            {
                // The refresh returns each combination that has at least one unresolved
                // ingredient. Removing these from _combinations hides them from every later lookup
                // that iterates the list.
                var toRemove = RefreshSceneReferences();

                if (toRemove.Count > 0)
                {
                    foreach (var combi in toRemove)
                    {
                        _combinations.Remove(combi);
                    }
                    Debug.LogErrorFormat("Combinations: santized at launch for Level '{0}'", LogicController.Instance.CurrentLevel.LevelName);
                }
            }
            else
            {
                RefreshSceneReferences();
            }

            if (debugOutput)
            {
                // Debug listing of each combination and its resolved result, null results
                // included.
                foreach (Combination c in _combineResults.Keys)
                {
                    Debug.LogFormat("{0}->{1}", c.CombinationName, _combineResults[c]);
                }
            }
        } //Start

        #endregion

        public void AddCombination(Combination combi)
        {
            if (combi == null) return;

            if (_combinations == null)
            {
                _combinations = new CombinationArray();
            }

            _combinations.Add(combi);

            if (OnCombinationsChanged != null) OnCombinationsChanged(this);
        } //AddCombination

        public void ClearCombinations()
        {
            if (_combinations != null)
            {
                _combinations.Clear();

                if (OnCombinationsChanged != null) OnCombinationsChanged(this);
            }
        } //ClearCombinations

        public Combination GetCombinationByName(string combiName)
        {
            // Linear search that compares names ignoring case and returns the first match. With
            // duplicate names, later entries are never returned.
            if (_combinations == null || _combinations.Count == 0) return null;
            foreach (Combination c in _combinations)
            {
                if (c.CombinationName.EqualsIgnoreCase(combiName))
                {
                    return c;
                }
            }

            return null;
        } //GetCombinationByName

        public bool IsIngredient(ICombinable combinable)
        {
            // Compares the cached scene objects by reference, so an ingredient that failed to
            // resolve can never match.
            if (isInitialized == false) RefreshSceneReferences();

            //instead of dictionary keys use values, because values are the scene references
            foreach (var c in _ingredientSceneRefs.Values)
            {
                if (c == combinable) return true;
            }

            return false;
        } //IsIngredient

        public bool IsLaunchingMiniGame(Combination combi)
        {
            // True when any ingredient of the combination resolves to a game entity carrying a
            // MiniGameHandler component.
            return GetMiniGameDefinition(combi) != null;
        } //IsLaunchingMiniGame

        public MiniGameHandler GetMiniGameDefinition(Combination combi)
        {
            if (isInitialized == false) RefreshSceneReferences();

            // Walks the ingredients in order and returns the first entity's handler, skipping
            // non-entity and unresolved ingredients. A handler on an entity without the MiniGame
            // flag is still returned, only with a warning.
            foreach (Ingredient ingredient in combi.Ingredients)
            {
                GameEntity entity = GetSceneReference(ingredient) as GameEntity;

                if (entity == null) continue;

                MiniGameHandler miniGameHandler = null;

                if (entity.TryGetComponent(out miniGameHandler))
                {
                    if (entity.GetFlag(EntityFlag.MiniGame) == false)
                    {
                        Debug.LogWarningFormat("CombinationHandler: MiniGameHandler found on '{0}', but MiniGame-Flag is false...", entity.WorldObjectName);
                    }
                    return miniGameHandler;
                }
            }

            return null;
        } //GetMiniGameDefinition

        public ICombinable GetCombineResult(Combination combi)
        {
            if (isInitialized == false) RefreshSceneReferences();

            // A combination not present at the last refresh throws KeyNotFoundException from the
            // indexer. A present one whose result was not found returns null.
            return _combineResults[combi];
        } //GetCombineResult

        public ICombinable GetSceneReference(Ingredient ingredient)
        {
            if (isInitialized == false) RefreshSceneReferences();

            ICombinable combinable;

            // Returns null both for ingredients that failed to resolve and for ones the last
            // refresh never saw.
            if (_ingredientSceneRefs.TryGetValue(ingredient, out combinable))
            {
                return combinable;
            }

            return null;
        } //GetSceneReference

        public Ingredient GetFirstInventoryItemIngredient(Combination combi)
        {
            if (isInitialized == false) RefreshSceneReferences();

            ICombinable combinable;

            // Returns the first ingredient, in list order, whose scene object is an InventoryItem.
            // The entity and room variants below work the same way with their own type test.
            foreach (Ingredient ingredient in combi.Ingredients)
            {
                if (_ingredientSceneRefs.TryGetValue(ingredient, out combinable))
                {
                    if (combinable is InventoryItem) return ingredient;
                }
            }
            return null;
        } //GetFirstInventoryItemIngredient

        public Ingredient GetFirstEntityIngredient(Combination combi)
        {
            if (isInitialized == false) RefreshSceneReferences();

            ICombinable combinable;

            foreach (Ingredient ingredient in combi.Ingredients)
            {
                if (_ingredientSceneRefs.TryGetValue(ingredient, out combinable))
                {
                    if (combinable is GameEntity) return ingredient;
                }
            }
            return null;
        } //GetFirstEntityIngredient

        public Ingredient GetFirstRoomIngredient(Combination combi)
        {
            if (isInitialized == false) RefreshSceneReferences();

            ICombinable combinable;

            foreach (Ingredient ingredient in combi.Ingredients)
            {
                if (_ingredientSceneRefs.TryGetValue(ingredient, out combinable))
                {
                    if (combinable is LevelRoom) return ingredient;
                }
            }
            return null;
        } //GetFirstRoomIngredient

        public Combination GetFirstCombinationUsingSingleCombinable(ICombinable combinableA)
        {
            var combi = GetFirstCombinationUsingCombinables(combinableA, null, false);
            // No second combinable is passed, so only single-ingredient combinations can be found.
            // The count check repeats that restriction.
            if (combi != null && combi.IngredientCount == 1) return combi;
            return null;
        } //GetFirstCombinationUsingSingleCombinable

        public Combination GetFirstCombinationUsingCombinables(ICombinable combinableA, ICombinable combinableB, bool validOnly = false)
        {
            var combiList = GetCombinationsUsingCombinables(combinableA, combinableB);

            if (combiList.Count > 0)
            {
                // With validOnly, the first combination not flagged invalid wins. If all are
                // invalid, the method still falls through to the first match.
                if (validOnly)
                {
                    foreach (var c in combiList)
                    {
                        if (!c.IsInvalid) return c;
                    }
                }

                return combiList[0];
            }

            return null;
        } //GetFirstCombinationUsingCombinables

        public List<Combination> GetCombinationsUsingCombinables(ICombinable combinableA, ICombinable combinableB)
        {
            if (isInitialized == false) RefreshSceneReferences();

            List<Combination> resultList = new List<Combination>();

            // Normalizes the arguments so that A is the non-null one. With both null, the result
            // is empty.
            if (combinableA == null)
            {
                combinableA = combinableB;
                combinableB = null;
            }

            if (combinableA == null) return resultList;

            foreach (Combination combi in _combinations)
            {
                // singleMatch lets one combinable satisfy a combination only when no second
                // combinable was given and the combination has exactly one ingredient. A
                // one-ingredient combination is never returned for a pair.
                bool firstMatch = false, secondMatch = false, singleMatch = (combinableB == null && combi.IngredientCount == 1);

                foreach (Ingredient ing in combi.Ingredients)
                {
                    // An ingredient matches by cached scene reference or, with name matching, by
                    // logic name. The else means one ingredient never counts for both A and B.
                    // Example: A = rope, B = hook, ingredients [hook, rope]. The hook sets
                    // secondMatch, the rope sets firstMatch, and the combination is added and the
                    // loop breaks.
                    if (GetSceneReference(ing) == combinableA || (_matchByName && ing.IngredientName.EqualsIgnoreCase(combinableA.GetLogicName())))
                    {
                        firstMatch = true;
                    }
                    else if (combinableB != null && (GetSceneReference(ing) == combinableB || (_matchByName && ing.IngredientName.EqualsIgnoreCase(combinableB.GetLogicName()))))
                    {
                        secondMatch = true;
                    }

                    if (firstMatch && (secondMatch || singleMatch))
                    {
                        resultList.Add(combi);
                        break;
                    }
                }
            }

            return resultList;
        } //GetCombinationsUsingCombinables

        /// <summary>
        /// Consumes every ingredient marked ConsumeOnUse, then adds the cached result unless the
        /// consumption was a recall, then handles trick feedback. A position equal to Vector3.zero
        /// keeps the result entity where it already is.
        /// </summary>
        public void MakeCombination(ActorBrain theBrain, Combination combi, Vector3 position)
        {
            if (isInitialized == false) RefreshSceneReferences();

            LogicController logic = LogicController.Instance;
            bool isRecall = false;
            LevelRoom consumeRoom = null;

            // May be null. Inventory changes are then skipped, while entity changes still happen.
            InventoryHandler inventory = theBrain.Entity.Inventory;
            //remove consumed items
            foreach (Ingredient ingredient in combi.Ingredients)
            {
                if (ingredient.ConsumeOnUse)
                {
                    ICombinable combinable = GetSceneReference(ingredient);
                    ICombinable consumeResultCombinable = null;
                    if (!string.IsNullOrEmpty(ingredient.ConsumeResultName))
                    {
                        // The consume result is looked up as an inventory item first and as an
                        // entity second.
                        consumeResultCombinable = logic.TheLevelData.GetInventoryItemByName(ingredient.ConsumeResultName);

                        if (consumeResultCombinable == null)
                        {
                            consumeResultCombinable = logic.GetEntityByName(ingredient.ConsumeResultName);
                        }
                    }

                    if (combinable is InventoryItem && inventory != null)
                    {
                        inventory.Remove(combinable as InventoryItem, 1);
                    }
                    else if (combinable is GameEntity)
                    {
                        // consumeRoom keeps the room of the last consumed entity in ingredient
                        // order. The new result entity is placed there.
                        GameEntity entity = _ingredientSceneRefs[ingredient] as GameEntity;
                        consumeRoom = entity.CurrentRoom;

                        // Example: combination X consuming an entity also named X counts as a
                        // recall. The entity stays in the world, and the result step below adds
                        // nothing.
                        if (entity.WorldObjectName.EqualsIgnoreCase(combi.CombinationName))
                        {
                            //same name as combi result -> recall of entity (no need to remove entity from level...)
                            isRecall = true;
                        }
                        else
                        {
                            logic.RemoveEntityFromWorld(entity);
                        }
                    }

                    if (consumeResultCombinable != null)
                    {
                        if (consumeResultCombinable is InventoryItem && inventory != null)
                        {
                            InventoryItem item = consumeResultCombinable as InventoryItem;

                            // Grants the consume result only while the actor holds none, so
                            // repeated consumption never stacks it above one.
                            if (inventory.GetCount(item) <= 0)
                            {
                                inventory.Add(item, 1);
                            }
                        }
                        else if (consumeResultCombinable is GameEntity)
                        {
                            (consumeResultCombinable as GameEntity).IsActiveInWorld = true;
                        }

                        Debug.LogFormat("Combination: consumption of ingredient '{0}' resulted in '{1}'", ingredient.GetLogicName(), consumeResultCombinable.GetLogicName());
                    }

                }
            }

            //add combination result based on recall info
            var result = _combineResults[combi];

            // A null cached result means nothing is added. An uncached combination has already
            // thrown at the indexer above.
            if (result != null)
            {
                GameEntity resultEntity = result as GameEntity;

                if (isRecall == false)
                {
                    //add new result entity
                    if (resultEntity != null && resultEntity.IsActiveInWorld == false)
                    {
                        // Room fallback order is the last consumed entity's room, then the
                        // result's own room, then the acting brain's room. Only entity results not
                        // yet active in the world are added; an already active one is left alone.
                        if (consumeRoom == null) consumeRoom = resultEntity.CurrentRoom;
                        if (consumeRoom == null) consumeRoom = theBrain.CurrentRoom;

                        if (position != Vector3.zero)
                        {
                            resultEntity.SetPosition(position);
                        }

                        string animName = combi.ResultAnimNameToPlay;

                        if (string.IsNullOrEmpty(animName))
                        {
                            // Animation fallback order is the combination's own animation name,
                            // then the entity's default animation name, then a fixed literal.
                            animName = resultEntity.DefaultAnim != null ? resultEntity.DefaultAnim.Name : "ms";
                        }

                        logic.AddEntityToWorld(resultEntity, consumeRoom, combi.ResultSpriteLayer, animName);
                    }
                    else if (result is InventoryItem && inventory != null)
                    {
                        InventoryItem item = result as InventoryItem;
                        // Inventory results always add one more, unlike consume results.
                        inventory.Add(item, 1);
                    }
                }
            }

            // Trick combinations play the install applause and trigger the setup tutorial after
            // the result is placed.
            if (combi.IsTrick)
            {
                logic.PlayApplause(ApplauseType.Install);
                logic.TriggerTutorial(TutorialID.Setup, true);
            }
        } //MakeCombination

        /// <summary>
        /// Rebuilds both caches from scratch against the current level, marks the handler
        /// initialized, and returns each combination with an unresolved ingredient once. Without a
        /// current level or level data, it clears the caches, returns an empty list and leaves
        /// isInitialized unchanged, so later queries refresh again.
        /// </summary>
        public List<Combination> RefreshSceneReferences()
        {
            List<Combination> invalidCombinations = new List<Combination>();
            
            if (_combineResults == null || _ingredientSceneRefs == null)
            {
                Debug.LogErrorFormat("CombinationHandler(): use before initialiation....");
                return invalidCombinations;
            }

            _combineResults.Clear();
            _ingredientSceneRefs.Clear();
            LogicController logic = LogicController.Instance;

            if (logic.CurrentLevel == null || logic.CurrentLevel.LevelData == null) return invalidCombinations;

            LevelData levelData = logic.CurrentLevel.LevelData;

            foreach (Combination c in _combinations)
            {
                // The result is looked up as an entity first, then as an inventory item. A missing
                // result is cached as null and does not make the combination invalid.
                ICombinable theResult = logic.GetEntityByName(c.CombinationName);

                if (theResult == null)
                {
                    theResult = levelData.GetInventoryItemByName(c.CombinationName);
                }

                // Dictionary.Add throws ArgumentException for a key that is already present. Each
                // combination and each ingredient object must therefore be distinct within one
                // refresh.
                _combineResults.Add(c, theResult);

                foreach (Ingredient ing in c.Ingredients)
                {
                    ICombinable sceneRef;

                    // Ingredient lookup order is inventory item, then entity, then room. A name
                    // shared by an item and an entity resolves to the item.
                    sceneRef = levelData.GetInventoryItemByName(ing.IngredientName);
                    if (sceneRef == null) sceneRef = logic.GetEntityByName(ing.IngredientName);
                    if (sceneRef == null) sceneRef = logic.GetRoomByName(ing.IngredientName);

                    if (sceneRef == null)
                    {
                        if (invalidCombinations.Contains(c) == false) invalidCombinations.Add(c);
                        Debug.LogErrorFormat("Combinations: '{0}' for combi '{1}' not found in scene [ {2} ]", ing.IngredientName, c.CombinationName, logic.CurrentLevel.LevelName);
                    }
                    else
                    {
                        _ingredientSceneRefs.Add(ing, sceneRef);
                    }
                }
            }

            isInitialized = true;

            return invalidCombinations;
        } //RefreshSceneReferences
    } //CombinationHandler
} //SYDATO.Game.Logic
