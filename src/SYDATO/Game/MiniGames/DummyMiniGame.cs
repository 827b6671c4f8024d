using TMPro;
using UnityEngine;

namespace SYDATO.Game.MiniGames {
	public sealed class DummyMiniGame : MiniGameBase {
		[Space]
		[SerializeField] private Color fitCol = Color.green;
		[SerializeField] private Color offCol = Color.red;
		[SerializeField][Range(0f, 2f)] private float offRange = 1f;

		[SerializeField] private Transform overlayTransform;

		private Vector3 startPos;
		private SpriteRenderer indicatorSprite;
		private TextMeshPro progressLabel;

		protected override void Awake() {
			base.Awake();
			indicatorSprite = GetComponentInChildren<SpriteRenderer>();
			progressLabel = GetComponentInChildren<TextMeshPro>();
		}

		protected override void Start() {
			base.Start();
			startPos = overlayTransform.localPosition;
			BeginGame();
		}

		private void Update() {
			if (GetState() == MiniGameBase.State.Running || GetState() == MiniGameBase.State.Finishing) {
				if (Input.GetKeyDown(KeyCode.Escape) || Input.GetMouseButtonDown(1)) {
                    FailGame();
				}
				else
					Run();
			}
		}

		public override float KeyboardStickXYScale => 1.0f;

		public override void Run() {
			// Mark us as finishing or running given the current % meter of success
			SetState(_successValue > 0.9f ? State.Finishing : State.Running);

			// Color the minigame-space background with some very temporary "greenish/orangish" because the functionality here is just a placeholder...
			indicatorSprite.color = Color.Lerp(offCol, fitCol, _successValue);
			progressLabel.text = string.Format("Dummy MG ('ESC/B' to fail)\n{0:0%}", _successValue);     // also totally temporary: shows the success value as a percentage

			Vector3 offsetPosition = overlayTransform.localPosition;                                        // keep current offset as a reference, then sample a random offset
			Vector3 startTotalOffset = new Vector3(Random.Range(-1f, 1f),
				Random.Range(-1f, 1f)) * offRange * (offRange - _successValue); // shrinks towards zero as success grows
			_progressStep = Mathf.Max(1, Mathf.RoundToInt(startTotalOffset.sqrMagnitude * 10f));

			overlayTransform.localPosition =                                            // where will the object position on screen update on next render time?
				Vector3.Lerp(offsetPosition, offsetPosition + startTotalOffset, Time.deltaTime);

			if (_successValue >= 1f) {
				_successValue = 1f;
				overlayTransform.localPosition = Vector3.zero;
				SetState(MiniGameBase.State.Succeeded);
			}
		}
	}
}
