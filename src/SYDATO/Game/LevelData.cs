using System;
using System.Collections.Generic;
using SYDATO.Core;
using UnityEngine;

namespace SYDATO.Game
{
    [Serializable]
    public class LevelData
    {
        public const float RespawnTime = 6f;
        public const float HuntingDuration = 20f;
        public const int DefaultUnrageDeltaPerSecond = 360;
        public const int SleepSpeedMax = 100;

        public const int NoiseThreshold = 500; // threshold value deciding of the neighbor hears the noise
        public const int NoiseLevelMax = 1000; // maximum noise level
        public const int LegacyNoiseDecrement = 10; // noise level decrement per second

        /// 
        /// Config:
        /// Player Level Stats
        /// 
        [SerializeField]
        [ReadOnly]
        private int _achievableCoins;
        [SerializeField]
        private int _requiredCoins;
        [SerializeField]
        private int _playerHighScore;
        [SerializeField]
        private int _unrageDeltaPerSecond; // is auto-sleepspeed if calm

        ///
        /// Neighbor Rage Level Maximum and Multiplier per Trick (defaults)
        ///
        [Header("Neighbor Rage Decrease: bonus reached at 100000")]
        [SerializeField]
        private int _rageLevelMax = 120000;
        [SerializeField]
        private float _ragePerTrickMulti = 1.0f;

        // (used for determination whether to fire event or not, assuming level tricks are only changed via the toolbox)
        private int oldTrickCount = -1;

        /// 
        /// Assets:
        /// Assets referenced by level
        ///
        [Header("Referenced Assets")]
        [SerializeField]
        private List<InventoryItem> _inventoryItems;
        [SerializeField]
        private List<LevelTrick> _levelTricks;

        /// 
        /// Externally Notifiable Events signaling data modifications
        /// 
        public Action<LevelData> OnInventoryItemsChanged;
        public Action<LevelData> OnLevelTricksChanged;

        /// 
        /// Default constructor sets the Sleep Speed to Default
        /// 
        public LevelData()
        {
            // default
            _unrageDeltaPerSecond = DefaultUnrageDeltaPerSecond;
            Validate();
        }

        /// 
        /// Initializing constructor
        /// 
        /// number of coins to achieve
        /// required coins to proceed to win the level
        /// level sleep speed
        /// player's highscore
        public LevelData(int achivableCoins, int requiredCoins, int unrageDeltaPerSecond, int playerHighScore)
        {
            _achievableCoins = achivableCoins;
            _requiredCoins = requiredCoins;
            _playerHighScore = playerHighScore;
            _unrageDeltaPerSecond = unrageDeltaPerSecond;
            Validate();
        }

        /// 
        /// Auto-highscore updates accessor
        /// 
        public int PlayerHighScore
        {
            get { return _playerHighScore; }
            set { if (value > _playerHighScore) _playerHighScore = value; }
        }

        /// 
        /// Achievable coins accessor
        /// 
        public int AchievableCoins
        {
            get { return _achievableCoins; }
        }

        /// 
        /// Required coins accessor
        /// 
        public int RequiredCoins
        {
            get { return _requiredCoins; }
        }

        /// 
        /// Rage Level Maximum accessor
        /// 
        public int RageLevelMax
        {
            set { _rageLevelMax = Mathf.Clamp(value, 100000, value); }
            get { return _rageLevelMax; }
        }

        ///
        /// Rage Multiplier per Trick accessor
        ///
        public float RagePerTrickMulti
        {
            set { _ragePerTrickMulti = value; }
            get { return _ragePerTrickMulti; }
        }

        /// 
        /// Unrage Delta accessor
        /// 
        public int UnrageDeltaPerSecond
        {
            get { return _unrageDeltaPerSecond; }
        }

        /// 
        /// Inventory Items accessor
        /// 
        public List<InventoryItem> InventoryItems
        {
            get { return _inventoryItems; }
        }

        /// 
        /// Level Tricks accessor
        /// 
        public List<LevelTrick> LevelTricks
        {
            get { return _levelTricks; }
        }

        /// 
        /// Effectively a constructor after reading in JSON
        /// 
        public void Validate()
        {
            if (_levelTricks != null && _levelTricks.Count > 0)
            {
                int coins = 0;
                for (int i = _levelTricks.Count - 1; i >= 0; i--)
                {
                    if (_levelTricks[i] == null)
                    {
                        _levelTricks.RemoveAt(i);
                        oldTrickCount = _levelTricks.Count; // reset event notifier
                        continue;
                    }

                    coins += _levelTricks[i].CoinCount;
                }

                _achievableCoins = coins;

                // allow negative levels for test purposes
                if (_requiredCoins == 0 || _requiredCoins > _achievableCoins)
                {
                    _requiredCoins = _achievableCoins;
                }

                if (_unrageDeltaPerSecond <= 0)
                {
                    _unrageDeltaPerSecond = DefaultUnrageDeltaPerSecond;
                }

                // fire init event if needed
                if (OnLevelTricksChanged != null && (oldTrickCount != -1 && oldTrickCount != _levelTricks.Count))
                {
                    OnLevelTricksChanged(this);
                }

                oldTrickCount = _levelTricks.Count;
            }
            else
            {
                _achievableCoins = 0;
            }
        }

        /// 
        /// Reset player highscore
        /// 
        public void ResetPlayerHighScore()
        {
            _playerHighScore = 0;
        }

        /// 
        /// Set achievable coins 
        /// 
        /// number of coins
        public void SetAchievableCoins(int numCoins)
        {
            _achievableCoins = numCoins;
        }

        /// 
        /// Add Inventory Item to level
        /// 
        /// inventory item
        public void AddInventoryItem(InventoryItem invItem)
        {
            if (invItem == null)
            {
                return;
            }

            if (_inventoryItems == null)
            {
                _inventoryItems = new List<InventoryItem>();
            }

            int index = _inventoryItems.FindIndex(ii => ii != null && ii.ItemName.EqualsIgnoreCase(invItem.ItemName));
            if (index >= 0)
            {
                _inventoryItems.RemoveAt(index);
            }

            _inventoryItems.Add(invItem);

            // then notify
            if (OnInventoryItemsChanged != null)
            {
                OnInventoryItemsChanged(this);
            }
        }

        /// 
        /// Clear all Inventory Items
        /// 
        public void ClearInventoryItems()
        {
            if (_inventoryItems != null)
            {
                _inventoryItems.Clear();

                // then notify
                if (OnInventoryItemsChanged != null)
                {
                    OnInventoryItemsChanged(this);
                }
            }
        }

        /// 
        /// Find Inventory Item by name
        /// 
        /// name of the inventory item
        /// inventory item reference
        public InventoryItem GetInventoryItemByName(string itemName)
        {
            if (_inventoryItems != null && _inventoryItems.Count > 0)
            {
                // iterate inventory items
                foreach (InventoryItem invItem in _inventoryItems)
                {
                    if (invItem != null && invItem.ItemName.EqualsIgnoreCase(itemName))
                    {
                        return invItem;
                    }
                }
            }

            return null;
        }

        /// 
        /// Add Level Trick to level
        /// 
        /// level trick
        public void AddLevelTrick(LevelTrick trick)
        {
            if (trick == null)
            {
                return;
            }

            if (_levelTricks == null)
            {
                _levelTricks = new List<LevelTrick>();
            }

            int index = _levelTricks.FindIndex(tr => tr.TrickName.EqualsIgnoreCase(trick.TrickName));
            if (index >= 0)
            {
                _levelTricks.RemoveAt(index);
            }

            _levelTricks.Add(trick);

            // then notify
            if (OnLevelTricksChanged != null)
            {
                OnLevelTricksChanged(this);
            }
        }

        /// 
        /// Clear all Level Tricks
        /// 
        public void ClearLevelTricks()
        {
            if (_levelTricks != null)
            {
                _levelTricks.Clear();

                // then notify
                if (OnLevelTricksChanged != null)
                {
                    OnLevelTricksChanged(this);
                }
            }
        }

        /// 
        /// Find Level Trick by name
        /// 
        /// name of the level trick
        /// level trick reference
        public LevelTrick GetLevelTrickByName(string trickName)
        {
            if (_levelTricks != null && _levelTricks.Count > 0)
            {
                // iterate Level Tricks
                foreach (LevelTrick levelTrick in _levelTricks)
                {
                    if (levelTrick.TrickName.EqualsIgnoreCase(trickName))
                    {
                        return levelTrick;
                    }
                }
            }

            return null;
        }

    } // level data

} // namespace SYDATO.Game
