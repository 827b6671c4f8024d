/*
 * Carries out one Combination for an actor over several Run calls. In the first phase it chooses a
 * target from the combination's ingredients, locks that entity and queues an ActionJob, creating a
 * minigame when the combination launches one. A later Run applies the combination through
 * logic.MakeCombination if there is no minigame or it succeeded. It also queues follow-ups for
 * auto-take results or a "failed" action, then destroys the minigame and unlocks the entity. The
 * Run after isFinished is set signals completion, and Stop performs the same minigame and lock
 * cleanup.
 */
using UnityEngine;
using SYDATO.Game.GenericNames;

namespace SYDATO.Game.Logic
{
    public class CombineJob : JobBase
    {
        #region Fields
        private const string NameInternal = "CombineJob";
        /// <summary>
        /// A null combination finishes the job without doing anything.
        /// </summary>
        private Combination combiToCreate;
        private Vector3 resultOffset;
        /// <summary>
        /// Splits Run into the phase that queues the action and the phase that handles the result.
        /// </summary>
        private bool hasActionBeenRun;
        /// <summary>
        /// Set one Run before the Run that reports completion.
        /// </summary>
        private bool isFinished;
        /// <summary>
        /// Computed once in the constructor and used by both RunActionJob and the result check.
        /// </summary>
        private bool hasMiniGame;
        private GameEntity targetEntity;
        /// <summary>
        /// Entity this job locked. It is cleared when unlocked, so the lock is released only once,
        /// whether by Run or by Stop.
        /// </summary>
        private GameEntity lockedEntity;
        /// <summary>
        /// Entity whose action was queued. It receives the "failed" action and is named in
        /// GetStateInfo.
        /// </summary>
        private GameEntity actionTarget;
        #endregion

        #region Properties

        public override string Name
        {
            get { return NameInternal; }
        }
        #endregion

        #region Constructor
        public CombineJob(Combination combination, Vector3 offset) : base(true)
        {
            combiToCreate = combination;
            resultOffset = offset;
            hasActionBeenRun = false;
            isFinished = false;
            hasMiniGame = logic.IsLaunchingMiniGame(combiToCreate);
        }
        #endregion

        #region Methods (overall in this file)
        #region Methods (public)

        public static CombineJob Create(Combination combination, Vector3 offset)
        {
            return new CombineJob(combination, offset);
        }

        public override bool Run(ActorBrain theBrain)
        {
            if (isFinished)
            {
                SignalOnJobFinished(theBrain);
                return true;
            }
            if (combiToCreate != null)
            {
                // The result counts as a container only if it is a GameEntity with the Container
                // flag and an inventory. Auto-take also needs the AutoTake flag.
                ICombinable result = logic.GetCombineResult(combiToCreate);
                GameEntity resultEntity = result as GameEntity;
                InventoryItem resultItem = resultEntity == null ? result as InventoryItem : null;
                bool resultAutoTake = false;
                bool resultIsInventoryItem = false;
                if (resultEntity != null)
                {
                    resultIsInventoryItem = resultEntity.GetFlag(EntityFlag.Container) && resultEntity.Inventory != null;
                    resultAutoTake = resultIsInventoryItem && resultEntity.GetFlag(EntityFlag.AutoTake);
                }


                InventoryHandler brainInventory = theBrain.Entity.Inventory;
                // This duplicate check runs on every Run before the job finishes. If any item in
                // the result container is already in the actor's inventory, the job declines with
                // "alreadyininv" and finishes.
                if (resultAutoTake && brainInventory != null)
                {
                    bool isAlreadyInBrainInventory = false;
                    if (resultItem != null && brainInventory.GetCount(resultItem) > 0)
                    {
                        isAlreadyInBrainInventory = true;
                    }
                    else if (resultEntity != null && resultEntity.Inventory != null)
                    {
                        foreach (InventoryItem inventoryItem in resultEntity.Inventory.GetContent())
                        {
                            if (brainInventory.GetCount(inventoryItem) > 0)
                            {
                                isAlreadyInBrainInventory = true;
                                break;
                            }
                        }
                    }
                    if (isAlreadyInBrainInventory)
                    {
                        // The job is made stoppable before the decline text is queued.
                        _isStoppable = true;
                        theBrain.AddJob(ActionJob.CreateWithText(theBrain.Entity, "declinetext", "alreadyininv", TextCategory.String, false, true));
                        isFinished = true;
                        return false;
                    }
                }
                
                if (!hasActionBeenRun)
                {
                    hasActionBeenRun = true;

                    Ingredient entityIngredient = logic.GetFirstEntityIngredient(combiToCreate);
                    Ingredient inventoryItemIngredient = logic.GetFirstInventoryItemIngredient(combiToCreate);
                    Ingredient roomIngredient = logic.GetFirstRoomIngredient(combiToCreate);
                    // Ingredients are checked in this order: entity plus inventory item, inventory
                    // item plus room, entity alone, inventory item alone. If none matches, nothing
                    // is queued, and the next Run goes straight to the result phase.
                    if (entityIngredient != null && inventoryItemIngredient != null)
                    {
                        targetEntity = logic.GetSceneReference(entityIngredient) as GameEntity;
                        // Available on inventory used, as key on door unlocked
                        if (targetEntity.IsLocked || !targetEntity.IsActiveInWorld)
                        {
                            isFinished = true;
                        }
                        else
                        {
                            // The target is locked only after the check passes. Other CombineJobs
                            // that hit a locked target finish without acting.
                            lockedEntity = targetEntity;
                            lockedEntity.IsLocked = true;
                            string targetActionName = inventoryItemIngredient.IngredientName;
                            // The action name is the ingredient name, or its "inv" actor-action
                            // form when the item is consumed and the actor has a parent entity.
                            if (inventoryItemIngredient.ConsumeOnUse && theBrain.Entity.ParentEntity != null)
                            {
                                targetActionName = EntityAction.CreateActorActionName("inv", inventoryItemIngredient.IngredientName);
                            }
                            RunActionJob(theBrain, logic.GetSceneReference(entityIngredient) as GameEntity, targetActionName, combiToCreate);
                        }
                    }
                    else if (inventoryItemIngredient != null && roomIngredient != null)
                    {
                        // Laying an item into the room plays "laydown" on the actor itself and
                        // locks nothing.
                        RunActionJob(theBrain, theBrain.Entity, "laydown", combiToCreate);
                    }
                    else if (entityIngredient != null)
                    {
                        targetEntity = logic.GetSceneReference(entityIngredient) as GameEntity;
                        if (targetEntity.IsLocked || !targetEntity.IsActiveInWorld)
                        {
                            isFinished = true;
                        }
                        else
                        {
                            lockedEntity = targetEntity;
                            lockedEntity.IsLocked = true;
                            RunActionJob(theBrain, targetEntity, "use", combiToCreate);
                        }
                    }
                    else if (inventoryItemIngredient != null)
                    {
                        // For an inventory item alone, the target is the entity named like the
                        // combination. If it is missing or inactive, no action is queued.
                        targetEntity = logic.GetEntityByName(combiToCreate.CombinationName);

                        // (Placements can be marked as done, when EntityState == Inactive on load)
                        if (targetEntity != null && targetEntity.IsActiveInWorld)
                        {
                            string targetActionName = string.Empty;
                            // Here the "inv" form depends only on the actor having a parent
                            // entity, not on ConsumeOnUse.
                            if (theBrain.Entity.ParentEntity != null)
                            {
                                targetActionName = EntityAction.CreateActorActionName("inv", inventoryItemIngredient.IngredientName);
                            }
                            else
                            {
                                targetActionName = inventoryItemIngredient.IngredientName;
                            }
                            RunActionJob(theBrain, targetEntity, targetActionName, combiToCreate);
                        }
                    }
                }
                else // ActionJob was run => maybe animation, maybe not.
                {
                    // The combination is made only with no minigame, or when the current
                    // minigame's SuccessValue is exactly 1. An expected minigame that no longer
                    // exists counts as not successful.
                    if (!hasMiniGame || (logic.CurrentMiniGame != null && logic.CurrentMiniGame.SuccessValue == 1f))
                    {

                        logic.MakeCombination(combiToCreate, theBrain, resultOffset);
                        if (resultAutoTake)
                        {

                            if (resultIsInventoryItem)
                            {
                                ShowContainerJob sc = ShowContainerJob.Create(resultEntity);
                                theBrain.AddJob(sc);
                            }
                            else if (resultItem != null && theBrain.Entity.Inventory != null)
                            {
                                if (theBrain.Entity.HasAction("take"))
                                {
                                    theBrain.AddJob(ActionJob.Create(theBrain.Entity, "take", false, false));
                                }
                                theBrain.Entity.Inventory.Add(resultItem, 1);
                            }
                        }
                    }
                    else if (logic.CurrentMiniGame != null && logic.CurrentMiniGame.IsFailed && actionTarget != null)
                    {
                        ActionJob aj = ActionJob.Create(actionTarget, "failed", false, false);
                        theBrain.AddJob(aj);
                    }
                    // Cleanup runs whatever the outcome, so the minigame and the lock never
                    // outlive the result phase.
                    if (logic.CurrentMiniGame != null)
                    {
                        logic.DestroyMiniGame();
                    }
                    if (lockedEntity != null)
                    {
                        lockedEntity.IsLocked = false;
                        lockedEntity = null;
                    }
                    isFinished = true;
                }
            }
            else
            {
                isFinished = true;
            }
            return false;
        }

        /// <summary>
        /// Releases the minigame and the lock, and queues no replacement job.
        /// </summary>
        public override IActorJob Stop(ActorBrain theBrain)
        {
            if (logic.IsMiniGameRunning)
            {
                logic.DestroyMiniGame();
            }
            if (lockedEntity != null)
            {
                lockedEntity.IsLocked = false;
                lockedEntity = null;
            }
            return null;
        }

        public override string GetStateInfo(ActorBrain theBrain = null)
        {
            return string.Format("{0}, Combi: {1}, Target: {2}", NameInternal, combiToCreate.CombinationName, actionTarget != null ? actionTarget.WorldObjectName : string.Empty);
        }



        #endregion
        #region Methods (private)

        /// <summary>
        /// The minigame is created before the ActionJob, which is told whether one exists. The
        /// entity is recorded as the action target for later failure handling.
        /// </summary>
        private void RunActionJob(ActorBrain theBrain, GameEntity destEntity, string actionName, Combination combi)
        {
            SYDATO.Game.MiniGames.MiniGameBase mg = null;
            if (hasMiniGame)
            {
                mg = logic.CreateMiniGame(theBrain, destEntity);
            }
            ActionJob actionToUse = ActionJob.Create(destEntity, actionName, mg != null, _isStoppable);
            theBrain.AddAndRunJob(actionToUse);
            actionTarget = destEntity;
        }
        #endregion
        #endregion
    }
}
