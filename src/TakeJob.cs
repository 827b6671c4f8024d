/*
 * A multi-step actor job that moves items between a container entity and the acting entity's
 * inventory, advancing one state per Run call. Init locks the container and picks a branch, Search
 * waits for a player mini-game, Take performs the transfer, and Finish unlocks and reports
 * completion by returning true. Each step may queue ActionJob animations or texts on the brain. A
 * negative count means giving an item to the container; any other count means taking. Stop
 * releases the lock and destroys the mini-game.
 */
using UnityEngine;using SYDATO.Game.GenericNames;using SYDATO.Game.MiniGames; namespace SYDATO.Game.Logic {
    public class TakeJob : JobBase {
        enum TakeJobState { Init, Search, Take, Close, Finish };
        const string NameInternal = "TakeJob";
        public override string Name { get { return NameInternal; } }

        private GameEntity container = null;
        private InventoryItem itemToTake = null;
        private int countToTake = 0;
        /// <summary>
        /// True once this job has set the container's lock, so Finish and Stop clear only a lock
        /// this job took.
        /// </summary>
        private bool isLocked = false;
        private bool takeItem, takeAll, containsItem;
        private TakeJobState state = TakeJobState.Init;
        /**********************/
        public TakeJob(GameEntity container, InventoryItem item, int count, bool allowStop) : base(allowStop) {
            this.container = container; itemToTake = item; countToTake = count; isLocked = false;
            this.state = TakeJobState.Init;
        }
        public static TakeJob Create(GameEntity container, InventoryItem item, int count, bool allowStop) {
            return new TakeJob(container, item, count, allowStop);
        }
        /***********************/
        public override bool Run(ActorBrain thisBrain) {
            Vector3 brainPosition = thisBrain.Entity.Position;
            Vector3 containerPosition = container.GetAnchorOrEntityPositionByTargetName(thisBrain.Entity.WorldObjectName);

           InventoryHandler containerInv = container.Inventory; InventoryHandler brainInv = thisBrain.Entity.Inventory;
            JobBase nested = null;
            switch(state) {
                case TakeJobState.Init: {
                        // nur wenn noch aktiv!
                        if(!container.IsActiveInWorld) {
                            // An inactive container ends the job with a surprise reaction; no lock
                            // is taken, so Finish leaves the container's lock alone.
                            nested = ActionJob.Create(thisBrain.Entity, "surprise", false, _isStoppable);
                            thisBrain.AddJob(nested);
                            state = TakeJobState.Finish;
                        } else {
                        // Another job holds the container: stay in Init and retry on the next Run.
                        if(container.IsLocked) {
                            return false;
                        }
                        isLocked = container.IsLocked = true;
                            // gibt es den Gegenstand im Container? oder ist der Container leer?
                            if (ContainsItemToTake(thisBrain)) {
                                // nehmen oder geben?
                                if (countToTake >= 0) {
                                    // check if any items of container already exist in bag
                                    foreach (var content in containerInv.GetContent()) {
                                        // If the actor already owns any kind of item in the
                                        // container, show the already-in-inventory text and end;
                                        // the lock set above is released by the following Finish
                                        // call.
                                        if(brainInv.GetCount(content) > 0) {
                                            _isStoppable = true;
                                            nested = ActionJob.CreateWithText(thisBrain.Entity, "declinetext", "alreadyininv", TextCategory.String, false, true);
                                            thisBrain.AddJob(nested);
                                            state = TakeJobState.Finish;
                                            return false;
                                        }
                                    } // wenn player: minigames als nested job
                                    // A player waits in Search when CreateMiniGame returns a
                                    // mini-game; otherwise, and for every non-player, the take
                                    // action starts at once.
                                    if (thisBrain.IsPlayer && logic.CreateMiniGame(thisBrain, container) != null) {
                                        state = TakeJobState.Search;
                                    } else {
                                        nested = ActionJob.Create(container, "take", false, _isStoppable);
                                        state = TakeJobState.Take;
                                    }
                                } else {
                                    // Negative count: play the give action, then Take moves one
                                    // unit from actor to container.
                                    nested = ActionJob.Create(container, "give", false, _isStoppable);
                                    state = TakeJobState.Take;
                                }
                            } else {
                                // Nothing to take, or the container cannot store the given item:
                                // react with surprise and finish.
                                nested = ActionJob.Create(thisBrain.Entity, "surprise", false, _isStoppable);
                                state = TakeJobState.Finish;
                            }

                            if (nested != null) {
                                thisBrain.AddAndRunJob(nested);
                            }
                        }
                    } break;
                case TakeJobState.Search: {
                        SearchMiniGame search = logic.CurrentMiniGame as SearchMiniGame;
                        // A missing or failed search ends the job without a transfer; success
                        // starts the take action and moves to Take. The mini-game is destroyed in
                        // both cases.
                        if (search == null || search.IsFailed) {
                            state = TakeJobState.Finish; logic.DestroyMiniGame(); _isStoppable = false;
                        } else if (search.IsSucceeded) {
                            nested = ActionJob.Create(container, "take", false, _isStoppable); state = TakeJobState.Take;
                            thisBrain.AddAndRunJob(nested);
                            logic.DestroyMiniGame();
                            _isStoppable = false;
                        } else {
                            _isStoppable = true; // once the search started the search job never fails, unable to continue search if search job is stopped
                        }
                    } break;
                case TakeJobState.Take: {
                        // Finish is set first, so the next Run unlocks and ends the job whatever
                        // happens below, even if the container became inactive meanwhile.
                        state = TakeJobState.Finish;
                        if(container.IsActiveInWorld) {
                            bool gotAlreadyItem = false;
                            // A set item moves one unit of that item; a null item takes one unit
                            // of each kind in the container.
                            if (itemToTake != null) {
                                gotAlreadyItem = TakeItem(thisBrain);
                            } else {
                                gotAlreadyItem = TakeAllItems(thisBrain);
                            }
                            // Only a player is told an item was already owned; for other actors
                            // those items are skipped silently.
                            if(gotAlreadyItem && thisBrain.IsPlayer) {
                                _isStoppable = true;
                                nested = ActionJob.CreateWithText(thisBrain.Entity, "declinetext", "alreadyininv", TextCategory.String, false, true);
                                thisBrain.AddJob(nested);
                            }
                        }
                    } break;
                case TakeJobState.Finish: {
                        if(isLocked) container.IsLocked = false;
                        SignalOnJobFinished(thisBrain); return true;
                    }
            }
            return false;
        }
        /***********************/
        public override IActorJob Stop(ActorBrain brain) {
            // Same cleanup as Finish, without signalling completion; no follow-up job is returned.
            if(isLocked) container.IsLocked = false; logic.DestroyMiniGame(); return null;
        }
        /***********************/
        private bool ContainsItemToTake(ActorBrain theBrain) {
            // Decides Init's branch: with no item, any content counts; for a give it asks whether
            // the container can store the item; otherwise the container must hold at least one.
            if (container == null || container.Inventory == null) return false;
            if (itemToTake == null) {
                return container.Inventory.GetTotalCount() > 0;
            }
            if (countToTake < 0) { // give
                return logic.CanStoreItem(container, itemToTake);
            }
            return container.Inventory.GetCount(itemToTake) > 0;
        }
        private bool TakeItem(ActorBrain theBrain) {
            bool gotAlreadyItem = false;
            InventoryHandler containerInv = container.Inventory; InventoryHandler brainInv = theBrain.Entity.Inventory;
            if (countToTake >= 0) { // TAKE
                
                // Moves at most one unit, and only if the actor does not own the item yet;
                // otherwise nothing changes and true is returned. With container 3 and actor 0, a
                // count of 1 gives 2 and 1, while a count of 0 gives 3 and 1, since no unit is
                // removed.
                InventoryItem takenItem = null; if(containerInv.GetCount(itemToTake) >= 1) takenItem = itemToTake;
                if (takenItem != null) {
                    if (brainInv.GetCount(takenItem) == 0) {
                        if (countToTake > 0) containerInv.Remove(takenItem, 1);
                        brainInv.Add(takenItem, 1);
                    } else {
                        gotAlreadyItem = true;
                    }
                }
            } else { // GIVE
                // Give moves one unit from actor to container when the actor has any; this branch
                // always returns false.
                InventoryItem remainingItem = null; if(brainInv.GetCount(itemToTake) >= 1) remainingItem = itemToTake;
                if (remainingItem != null) {
                    brainInv.Remove(remainingItem, 1);
                    containerInv.Add(remainingItem, 1);
                }
            }
            return gotAlreadyItem;
        }
        private bool TakeAllItems(ActorBrain theBrain) {
            bool gotAlreadyItem = false;
            InventoryHandler containerInv = container.Inventory; // use direct container inv for now
            InventoryHandler theBrainInv = theBrain.Entity.Inventory;
            
            if (container != null && theBrainInv != null) {
                // Per item kind: one unit goes to the actor unless it already owns that kind,
                // which is skipped and flagged; as in TakeItem, a count of 0 adds without
                // removing.
                foreach(var item in containerInv.GetContent()) {
                    if(theBrainInv.GetCount(item) == 0){
                        if (countToTake > 0) //simulate as move
                        {
                            containerInv.Remove(item, 1);
                        }
                        theBrainInv.Add(item, 1);
                    } else {
                        gotAlreadyItem = true;
                    }
                }
            }
            return gotAlreadyItem;
        }
    }
}
