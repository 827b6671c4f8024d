using SYDATO.Core;
using SYDATO.Game.Logic;
using SYDATO.Game.MiniGames;
using UnityEngine;
using UnityEngine.UI;

namespace SYDATO.Game.MiniGames {
	public class MiniGameHandler : MonoBehaviour {
		public const string MiniGameLayerName = "MiniGame";

		[SerializeField] private MiniGameBase _prefab;          // task entity prefab that handler holds to determine MiniGameBase type + spawn more instances...
		[SerializeField, ReadOnly] private string _miniGameName;    // independent name of the minigame

		[SerializeField] private int _startDifficulty = 1;
		[SerializeField] private int _endDifficulty = 5;

		public string MiniGameName {
			get {
				if (string.IsNullOrEmpty(_miniGameName) && _prefab != null)
					return _prefab.MiniGameName;
				return _miniGameName;
			}
			set => _miniGameName = value;
		}
		// returns the MiniGameType of the prefab, 'Undefined' if it's none of the known ones
		public MiniGameType GetMiniGameType() {
			if (_prefab is TrickMiniGame) {
				return MiniGameType.TrickMiniGame;
			}
			else if (_prefab is SearchMiniGame) {
				return MiniGameType.SearchMiniGame;
			}
			else if (_prefab is HideMiniGame) {
				return MiniGameType.HideMiniGame;
			}
			return MiniGameType.Undefined;
		}
		public int StartDifficulty {
			get => _startDifficulty;
			set => _startDifficulty = value;
		}
		public int EndDifficulty {
			get => _endDifficulty;
			set => _endDifficulty = value;
		}

		public bool IsEmpty => _prefab == null || string.IsNullOrEmpty(_miniGameName);


		public void Initialize(string miniGameName, MiniGameBase miniGamePrefab, int startDifficulty = 1, int endDifficulty = 5) {
			_miniGameName = miniGameName;
			_prefab = miniGamePrefab;
			_startDifficulty = startDifficulty;
			_endDifficulty = endDifficulty;
		}

		public MiniGameBase CreateInstance(Transform parent) {

			MiniGameBase instance = Instantiate(_prefab, parent);

			instance.SetDifficultyRange(StartDifficulty, EndDifficulty);

			// SPECIAL minigame tries: these items use a "InventoryHandler" on their .gameObject scripts...
			if (instance is SearchMiniGame smg) {
				if (targetItem == null && TryGetComponent<InventoryHandler>(out var inv)) {
					targetItem = inv.GetFirstItem();
				}
				if (targetItem == null) {
					Debug.LogError("SearchMiniGame: no target item for minigame on " + gameObject.name);
				}

				if (!autoDifficulty) {
					smg.SetNumSlotsAndItems(numSlots, numItems);
				}

				if (targetItem != null) {
					smg.SetTargetSprite(targetItem.Icon.Sprite);
				}
			}
			else if (instance is TrickMiniGame tmg) {
				tmg.SetCursorSprites(_overlaySprite, _underlaySprite);
			}

			return instance;
		}

		[SerializeField] private int numSlots = 3;              // set DEFAULT slots to use...
		[SerializeField] private int numItems = 6;              // set DEFAULT items to use...

		[Header("Trick-Minigame related")]
		[SerializeField] private Sprite _overlaySprite;         // set minigame target highlight sprite (nullable; only in TrickMG!) 
		[SerializeField] private Sprite _underlaySprite;        // set minigame specific underlayer sprite (nullable; only in TrickMG!) 


		[Header("Search-Minigame related")]
		[SerializeField] private InventoryItem targetItem;      // set minigame target...

		[SerializeField] private bool autoDifficulty = true;
	}
}
