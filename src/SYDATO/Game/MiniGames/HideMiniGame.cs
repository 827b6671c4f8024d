using SYDATO.Core;
using SYDATO.Game.Logic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;

namespace SYDATO.Game.MiniGames {
	public sealed class HideMiniGame : MiniGameBase {

		[Header("General Behaviour Parameters")]
		[SerializeField] private float stickDeadzone = 0.1f;
		[SerializeField] private float maxFallDistance = 50f;                                   // Fail the game if the ball falls further below the board as this
		[SerializeField] private float maxTiltAngle = 45f;                                      // Scales stick input angle between +- this value
		[SerializeField] private float maxPhysicsTiltAngle = 60f;                               // For board-only physics calculations
		[SerializeField] private GameAudioClip contactSound;
		[Header("Tuneable Difficulty Parameters")]
		[SerializeField] private Vector2 minBallSpawnRandomOffest = new Vector2(0.1f, 0.1f);    // Spawn the ball randomly (up to min and max params)
		[SerializeField] private Vector2 maxBallSpawnRandomOffset = new Vector2(0.2f, 0.2f);    // Spawn ball randomly on both axis, not just Y axis
		[SerializeField] private Vector2 bouncinessRange = new Vector2(0.3f, 0.8f);             // Added force applied in the bouncing direction of ball on contact (min/max range for difficult time)
		[SerializeField] private float bouncinessIncreaseDuration = 12f;                        // Seconds into the minigame until bounciness reaches its peak difficulty
		[SerializeField] private float inputStrength = 25f;
		[SerializeField] private float springFrequency = 5f;                                    // Spring system band permissiveness, similar to a damper; smaller = more permissive, higher = sharper edges
		[SerializeField] private float ballWeightContribution = 20f;                            // Factor of how much the ball distance from the pivot is taken into account in the tilt of the board
		[SerializeField] private float minTiltAngle = 0.15f;                                    // Minimum incline caused by the ball while it is on the board

		[Header("Hide MiniGame specific")]
		[SerializeField] private Transform boardTransform;
		[SerializeField] private Transform ballTransform;
		[SerializeField] private Rigidbody2D targetRigidbody;
		[SerializeField] private PhysicsMaterial2D ballMaterial;
		[SerializeField] private Sprite[] boardSprites;
		[SerializeField] private float springDampening;

		private Rigidbody2D boardRB;
		private Rigidbody2D ballRB;
		private Collider2D boardCol;
		private Collider2D ballCol;
		private HingeJoint2D jointRef;
		private Vector3 startPos;
		private SpriteRenderer boardRenderer;

		// Computed during gameplay

		private float boardWidth;
		private float boardHeight;
		private float angleNormalizationDivisor;
		private float accumTime;
		private bool playContactSound;  private float lastContactTime;

		protected override void Awake() {
			base.Awake();
			if (ballTransform == null) {
				Debug.LogError("MiniGameDummy: no overlay sprite transform assigned...");
			}
			_progressStep				= 0;
			angleNormalizationDivisor	= (2.0f * maxTiltAngle);
			accumTime					= 0.0f;
			boardRenderer				= boardTransform.GetComponent<SpriteRenderer>();

			boardRB = boardTransform.GetComponentInChildren<Rigidbody2D>();
			ballRB = ballTransform.GetComponentInChildren<Rigidbody2D>();

			boardCol = boardRB.GetComponent<Collider2D>();
			ballCol = ballRB.GetComponent<Collider2D>();

			jointRef = boardTransform.GetComponent<HingeJoint2D>();

			// For some reason the Spring settings of the SpringJoints can't be settled from prefab...
			foreach (SpringJoint2D springRef in boardTransform.GetComponents<SpringJoint2D>()) {
				springRef.frequency = springFrequency;
				springRef.dampingRatio = springDampening;
			}

			if (boardTransform.TryGetComponent<BoxCollider2D>(out var boardColRef)) {
				boardWidth = boardColRef.bounds.extents.x;
			}
			else {
				boardWidth = 1.0f;
			}

			playContactSound = GameAudioPlayer.HasInstance && contactSound != null;
		}

		protected override void Start() {
			base.Start();
			ballTransform.Translate(minBallSpawnRandomOffest + (Random.insideUnitCircle * maxBallSpawnRandomOffset));
			BeginGame();
		}

		private void FixedUpdate() {
			//count up a difficulty related variable that starts climbing when the minigame starts (bounciness)
			accumTime += Time.fixedDeltaTime;
			float bouncinessAmount = Mathf.Lerp(bouncinessRange.x, bouncinessRange.y,
												accumTime / bouncinessIncreaseDuration);

			// Player input (mouse, keyboard, controller)
			float angularVelocity = -stickPos.x * maxTiltAngle;

			float ballOffsetX = (ballTransform.localPosition.x - boardTransform.localPosition.x);
			if (Mathf.Abs(ballOffsetX) <= (boardWidth + 0.15f)) {
				float incline = Mathf.Max(minTiltAngle, (ballOffsetX * ballOffsetX) / boardWidth);
				boardHeight = ballOffsetX < 0.0f ? incline : -incline;
			}
			else {
				boardHeight = boardHeight > 0.0f
					? Mathf.Max(0.0f, boardHeight - 0.1f)
					: Mathf.Min(0.0f, boardHeight + 0.1f);
			}
			// Ball contribution
			angularVelocity += boardHeight * ballWeightContribution;

			// Clamp angular velocity to only allow -+ max tilt
			angularVelocity = Mathf.Clamp(angularVelocity, -maxTiltAngle, maxTiltAngle);

			targetRigidbody.SetRotation(angularVelocity);
			boardRB.SetRotation(Mathf.Clamp(boardRB.rotation, -maxPhysicsTiltAngle, maxPhysicsTiltAngle));

			// Swipe the sprites
			int spriteIndex = Mathf.RoundToInt((angularVelocity + maxTiltAngle) / angleNormalizationDivisor * (boardSprites.Length - 1));
			spriteIndex = (boardSprites.Length - Mathf.Clamp(spriteIndex, 0, boardSprites.Length - 1)) - 1;
			boardRenderer.sprite = boardSprites[spriteIndex];

			// Contact-detection with the wobbly board
			if (ballCol.IsTouching(boardCol)) {
				// We're touching the board... Play sound, if configured, at the end of the sound clip's runtime
				if (playContactSound && (Time.fixedTime - lastContactTime) > contactSound.Clip.length) {
					lastContactTime = Time.fixedTime;
					GameAudioPlayer.Instance.PlaySound(contactSound);
				}
				Vector2 flyingForce = new Vector2(
					Random.Range(-0.1f, 0.1f),
					bouncinessAmount + (Random.value * 0.08f));

				ballRB.AddForce(flyingForce, ForceMode2D.Impulse);
			}
		}

		// Gameplay happens in FixedUpdate(); Run() only checks whether the game was lost or is finishing.
		public override void Run() {
			// Check if the ball fell to infinity
			if (Mathf.Abs(boardTransform.localPosition.y - ballTransform.localPosition.y) > maxFallDistance) {
				_progressStep = -100;
				FailGame();                             // FailGame() on purpose does not kill the GameObject
			}
			else {
				// NOTE: We check against 0.9f "almost there" here too (instead of ==1? as a float...)
				SetState(_successValue > 0.9f ? State.Finishing : State.Running);
			}
		}

		public override float KeyboardStickXYScale => 0.3f;

		public GameAudioClip GetContactAudioClip() {
			return contactSound;
		}
	}
}
