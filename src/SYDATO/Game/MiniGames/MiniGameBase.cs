/*
 * Holds the state, success value and stick input shared by every minigame, while each subclass
 * supplies Run() and its keyboard stick scale. BeginGame moves a game from Initialized to Running
 * and resets success to 0. SucceedGame and FailGame end it, setting success to 1 or 0. Stick
 * values are scaled by stickXYScale only when mouse control was found in Start.
 */
using Rewired.Integration.UnityUI;
using TMPro;
using UnityEngine;

namespace SYDATO.Game.MiniGames {
	public abstract class MiniGameBase : MonoBehaviour {
		/// <summary>
		/// Finishing does not count as running for IsRunning, and Initialized is only left through
		/// BeginGame or a subclass's own SetState call.
		/// </summary>
		protected enum State {
			Initialized,
			Running,
			Finishing,
			Succeeded,
			Failed
		}

		[SerializeField] protected GameAudioClip successSound;

		[Header("MouseControl specific")]
		[SerializeField] protected float stickXYScale = 1.0f;		// mouse stick sensitivity...

		[Header("Base MiniGame")]
		[SerializeField] protected int _startDifficulty = 1;
		[SerializeField] protected int _endDifficulty = 5;

		/// <summary>
		/// This class only ever writes 0 when a game begins or fails and 1 when it succeeds, but
		/// SetSuccessValue stores whatever value it is given as is.
		/// </summary>
		protected float _successValue;
		protected string _miniGameName;
		protected int _progressStep;
		protected bool _canCancel;

		protected Vector2 stickPos;
		protected bool isMouseControlled;

		private State _state;

		public abstract float KeyboardStickXYScale { get; }

		public abstract void Run();

		protected virtual void Awake() {    // NOTE: Awake() = ALWAYS FIRST >>>, then OnEnable(), then Start() = ONLY WHEN ACTIVE, (THEN biz as usual...)
			_state = State.Initialized;     // NOTE: Awake() always first...
		}

		protected virtual void Start() {
			// This is read only once here, so stick values set before Start are stored unscaled,
			// and later changes of the input mode are not picked up.
			isMouseControlled = InputController.IsMouseControlled;
		}

		public void Initialize(string miniGameName) {
			_miniGameName = miniGameName;
		}

		/// <summary>
		/// A call that passes only a name binds to the one-argument overload, which leaves the
		/// difficulty range untouched.
		/// </summary>
		public void Initialize(string miniGameName, int startDifficulty = 1, int endDifficulty = 5) {
			Initialize(miniGameName);
			_startDifficulty = startDifficulty;
			_endDifficulty = endDifficulty;
		}

		public virtual string MiniGameName => _miniGameName;

        public int StartDifficulty {
			get => _startDifficulty;
			set => _startDifficulty = value;
		}
		public int EndDifficulty {
			get => _endDifficulty;
			set => _endDifficulty = value;
		}

		public virtual int ProgressStep => _progressStep;   // integer value in progress along some minigame (tick count, for ex)
		public virtual float SuccessValue => _successValue; // success metric -> (0f(bad) <= success <= 1f(great) )f

		// Some MiniGame states...
		public virtual bool IsRunning => _state == State.Running;
		public virtual bool IsFailed => _state == State.Failed;
		public virtual bool IsSucceeded => _state == State.Succeeded;
		public virtual bool CanCancel => _canCancel;


		public void SetName(string miniGameName) {
			_miniGameName = miniGameName;
		}

		public void SetDifficultyRange(int startLevel, int endLevel) {
			_startDifficulty = startLevel;
			_endDifficulty = endLevel;
		}

		public void SetSuccessValue(float value) {
			_successValue = value;
		}

		// Mostly just sets several multi-option flags to default...
		public void BeginGame() {
			_successValue = 0f;
			_canCancel = true;
			SetState(State.Running);
		}

		public void EndGame(bool success) {
			if (success) {
				SucceedGame();
			}
			else {
				FailGame();
			}
		}

		public void SucceedGame() {
			_successValue = 1f;

			if (successSound != null && GameAudioPlayer.HasInstance) {
				GameAudioPlayer.Instance.PlaySound(successSound);
			}

			SetState(State.Succeeded);
		}

		public void FailGame() {
			_successValue = 0f;
			SetState(State.Failed);
		}

		public void DestroyGame() {
			Destroy(gameObject);
		}

		public virtual void SetMouseWheelAxis(float value) {
		}

		public void SetStickXY(Vector2 xy) {
			// With stickXYScale 2 and mouse control, an input of (0.5, -1) is stored as (1, -2),
			// while controller input passes through as given.
			stickPos = isMouseControlled ? xy * stickXYScale : xy;
		}

		public void SetStickX(float x) {
			stickPos.x = isMouseControlled ? x * stickXYScale : x;
		}

		public void SetStickY(float y) {
			stickPos.y = isMouseControlled ? y * stickXYScale : y;
		}

		protected State GetState() { return _state; }
		protected void SetState(State newState) { _state = newState; }
	} // MiniGameBase : MonoBehaviour
} // SYDATO.Game.MiniGames : "namespace"
