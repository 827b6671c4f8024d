using SYDATO.Game.Logic;
using TMPro;
using UnityEngine;

namespace SYDATO.Game.MiniGames {
	public sealed class AutoTrickMiniGame : MiniGameBase {

		[Space]
		[SerializeField] private Color fitCol = Color.green;
		[SerializeField] private Color offCol = Color.red;
		[SerializeField][Range(0f, 2f)] private float offRange = 1f;

		[SerializeField] private Transform overlayTransform;

		private Vector3 startPos;
		private SpriteRenderer backgroundSprite;
		private TextMeshPro progressLabel;

		protected override void Awake() {
			base.Awake();
			backgroundSprite = GetComponentInChildren<SpriteRenderer>();
			progressLabel = GetComponentInChildren<TextMeshPro>();
		}

		protected override void Start() {
			base.Start();

			startPos = overlayTransform.localPosition;
			BeginGame();
		}

		public override float KeyboardStickXYScale => 1.0f;

		public void SetCursorSprites(Sprite overlay, Sprite underlay) {
			foreach (SpriteRenderer sprite in GetComponentsInChildren<SpriteRenderer>()) {
				if (sprite.transform != transform)
					sprite.sprite = sprite.transform == overlayTransform ? overlay : underlay;
			}
		}

		public override void Run() {
			// Mark us as finishing or running given the current % meter of success
			SetState(_successValue > 0.9f ? State.Finishing : State.Running);

			// Color the minigame-space background with some very temporary "greenish/orangish" because the functionality here is just a placeholder...
			backgroundSprite.color = Color.Lerp(offCol, fitCol, _successValue);
			progressLabel.text = string.Format("Trick MG ('ESC/View' to fail)\n{0:0%}", _successValue);     // also totally temporary: shows the success value as a percentage

			Vector3 startTargetOverlayTransformOffset = overlayTransform.localPosition;                     // keep current offset as a reference, then sample a random offset
			Vector3 startTotalOffset = new Vector3(Random.Range(-1f, 1f),
				Random.Range(-1f, 1f)) * offRange * (offRange - _successValue); // shrinks towards zero as success grows
			_progressStep = Mathf.Max(1, Mathf.RoundToInt(startTotalOffset.sqrMagnitude * 200f));
			Debug.Log(_progressStep);

			overlayTransform.localPosition =											// where will the (trick) object position on screen update on next render time?
				Vector3.Lerp(startTargetOverlayTransformOffset, startTargetOverlayTransformOffset + startTotalOffset, LogicController.Instance.LogicTickLength);

			if (_successValue >= 1f) {
				overlayTransform.localPosition = Vector3.zero;
				SucceedGame();
			}
		}
	}
}
