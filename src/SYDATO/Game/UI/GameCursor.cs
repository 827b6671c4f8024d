/*
 * Replaces the system pointer with an animated one by letting Animancer animate the sprite of a
 * hidden SpriteRenderer on the same object, while a coroutine copies that sprite's texture into
 * Cursor.SetCursor at a fixed real-time interval. Awake must run first: it picks the single
 * instance, adds any missing components and builds the name-to-clip dictionary that the static
 * SetType, Set and RestoreSystemCursor methods read through _instance. OnEnable starts the "arrow"
 * animation and OnDisable goes back to the system pointer. Static helpers show, hide and confine
 * the pointer depending on whether InputController reports mouse control, and a load hook hides it
 * before the splash screen.
 */
using System.Collections;
using System.Collections.Generic;
using Animancer;
using UnityEngine;

namespace SYDATO.Game.UI
{
    /// <summary>
    /// Manages the game cursor as a "singleton" class with static fields and methods.
    /// The instance is looked up in the scene if it is not already set, usually through Awake().
    /// You can also use your own object with this component as "dummy" cursor for reference.
    /// </summary>
    public class GameCursor : MonoBehaviour
    {
        /// <summary>
        /// Frame rate of animation (frames per second).
        /// </summary>
        [SerializeField]
        private float frameRate = 24f;

        /// <summary>
        /// Hot spot of the cursor. Determines the coordinates that correspond to your mouse pointer.
        /// </summary>
        [SerializeField]
        private Vector2 hotSpot = Vector2.zero;

        /// <summary>
        /// Cursor mode used for updating custom cursor graphics.
        /// </summary>
        [SerializeField]
        private CursorMode mode;

        /// <summary>
        /// Set of animations for the cursor.
        /// </summary>
        [SerializeField]
        private EntityAnimSet cursorAnimSet;

        #region Private fields

        /// <summary>
        /// Animation clip currently playing.
        /// </summary>
        private AnimationClip currentClip;

        /// <summary>
        /// Dictionary of animations, for easy access with respect to clip names.
        /// </summary>
        private Dictionary<string, AnimationClip> animDict;

        /// <summary>
        /// Reference to Animancer component.
        /// </summary>
        private AnimancerComponent animancer;

        /// <summary>
        /// The dummy cursor's sprite renderer.
        /// </summary>
        private SpriteRenderer dummyRenderer;

        /// <summary>
        /// Reference to the animation coroutine.
        /// </summary>
        private Coroutine frameStepCoroutine;

        #endregion

        #region Static fields and properties

        /// <summary>
        /// Reference to the singleton instance of GameCursor.
        /// </summary>
        private static GameCursor _instance;

        /// <summary>
        /// The singleton instance of GameCursor.
        /// </summary>
        public static GameCursor Instance
        {
            get
            {
                // The scene lookup runs only while no instance is cached, so later reads return
                // the stored reference.
                if (_instance == null) {
                    _instance = FindObjectOfType<GameCursor>();
                }
                return _instance;
            }
        }

        #endregion

        /// <summary>
        /// The "singleton" GameCursor instance is detected here.
        /// That means one from the scene hierarchy is found and initialized;
        /// any other instance destroys its game object.
        /// </summary>
        private void Awake()
        {
            // The first object to wake up becomes the instance, and any
            // later object with this component destroys itself before it does any setup.
            if (_instance == null) {
                _instance = this;
            }
            else {
                if (_instance != this) {
                    Destroy(this.gameObject);
                    return;
                }
            }

            // Only a warning is logged here; setup carries on, and with no set the dictionary
            // below stays empty.
            if (cursorAnimSet == null || cursorAnimSet.Count == 0) {
                Debug.LogWarning("CursorAnimator: no animset or empty animset assigned...");
            }

            // Any missing Animancer component or SpriteRenderer is added, so the object needs
            // neither set up in the editor.
            animancer = this.GetComponent<AnimancerComponent>();
            if (animancer == null) {
                animancer = this.gameObject.AddComponent<AnimancerComponent>();
            }

            dummyRenderer = this.GetComponent<SpriteRenderer>();
            if (dummyRenderer == null) {
                dummyRenderer = this.gameObject.AddComponent<SpriteRenderer>();
            }
            // The renderer stays hidden; it only holds the animated sprite that the frame-step
            // coroutine reads.
            dummyRenderer.enabled = false;

            animDict = new Dictionary<string, AnimationClip>();
            if (cursorAnimSet != null)
            foreach (EntityAnimation anim in cursorAnimSet) {
                // Dictionary.Add throws ArgumentException on a repeated key, so animation names in
                // the set must be unique.
                animDict.Add(anim.Name, anim.AnimClip);
            }
        }

        /// <summary>
        /// Sets the cursor to something. Using SetType() with a valid paramater will
        /// start an animated cursor from an animset. The animset is defined as a
        /// serialized field in the inspector.
        /// </summary>
        private void OnEnable()
        {
            // Awake has already filled the dictionary by now; if there is no "arrow" entry,
            // SetType does nothing and the system pointer stays.
            SetType("arrow");
        }

        /// <summary>
        /// Clears a previously customized and animated cursor.
        /// </summary>
        private void OnDisable()
        {
            RestoreSystemCursor();
        }

        #region Public methods and properties

        /// <summary>
        /// Default lock mode for the cursor; controls the cursor's "scope".
        /// This determines under which conditions the cursor
        /// will be confined to the center of the game view
        /// or confined within the game window.
        /// </summary>
        public static CursorLockMode DefaultCursorLockMode
        {
            // The pointer is confined to the game window only under mouse control; with other
            // devices it is left free.
            get { return InputController.IsMouseControlled ? CursorLockMode.Confined : CursorLockMode.None; }
        }

        /// <summary>
        /// Specialized lock mode for the cursor that will be used
        /// for certain mini games.
        /// </summary>
        public static CursorLockMode MiniGameCursorLockMode
        {
            get
            {
                // Under mouse control the pointer is locked to the centre. Otherwise this falls
                // back to the default, which is None in that case.
                return InputController.IsMouseControlled ? CursorLockMode.Locked : DefaultCursorLockMode;
            }
        }

        /// <summary>
        /// Restores mouse functionality and shows it.
        /// </summary>
        public static void Show()
        {
            Cursor.visible = true;
            // The lock mode is reapplied because Hide only changes visibility, and the splash hook
            // leaves the pointer locked.
            Cursor.lockState = GameCursor.DefaultCursorLockMode;
        }

        /// <summary>
        /// Hides the mouse, so it doesn't blend
        /// in the middle of the game when you play.
        /// Great.
        /// </summary>
        public static void Hide()
        {
            // The lock state is left as it is, so a confined or locked pointer stays that way
            // while hidden.
            Cursor.visible = false;
        }

        /// <summary>
        /// Sets the cursor according to the type of animation,
        /// by using the type's name (which is a key in a dictionary).
        /// </summary>
        /// <param name="cursorName">Name of the cursor/animation to be used</param>
        public static void SetType(string cursorName)
        {
            AnimationClip type;
            // Unknown names are ignored silently and the current animation keeps playing.
            if (GameCursor._instance.animDict.TryGetValue(cursorName, out type)) {
                GameCursor.Set(type);
            }
        }

        /// <summary>
        /// Animates the cursor according to an already searched animation.
        /// You must already have an animation clip at hand before using this
        /// method, so this method does not attempt to search the clip by a name,
        /// like the SetType() method does.
        /// </summary>
        /// <param name="newClip">Animation clip to play</param>
        /// <param name="force">Play the clip even if it's the one playing now or not</param>
        public static void Set(AnimationClip newClip, bool force = false)
        {
            // Asking again for the clip that is already playing does nothing, which keeps it from
            // restarting, unless force is true.
            if (force || newClip != GameCursor._instance.currentClip) {
                GameCursor._instance.currentClip = newClip;
                // The state speed set below scales the clip to the component's rate: with
                // frameRate 24 and a 12 fps clip, Speed is 2, so the clip plays twice as fast.
                AnimancerState state = GameCursor._instance.animancer.Play(GameCursor._instance.currentClip);

                /* Clip is not looping, so stop after first playthrough */
                if (!GameCursor._instance.currentClip.isLooping) {
                    // When it ends, a non-looping clip is stopped and holds its last pose, so the
                    // pointer freezes on that frame.
                    state.Events.OnEnd += () => { state.Stop(); };
                }

                /* Multiply speed by frame rate ratio to reduce awkwardness */
                state.Speed = GameCursor._instance.frameRate / GameCursor._instance.currentClip.frameRate;

                /* Start animation */
                if (GameCursor._instance.frameStepCoroutine == null)
                {
                    // The coroutine starts only once and keeps running across clip changes, so its
                    // interval is set from frameRate now. The rate is clamped to 0.2–60: 24 gives
                    // about 0.042 s, 100 gives 1/60 s and 0.1 gives 5 s.
                    GameCursor._instance.frameStepCoroutine = GameCursor._instance.StartCoroutine(
                        GameCursor._instance.FrameStepCoroutine(1f / Mathf.Clamp(GameCursor._instance.frameRate, 0.2f, 60f))
                        );
                }
            }
        }

        /// <summary>
        /// Restores the system mouse cursor, i.e. removes the custom animated cursor.
        /// You can call this method to disable a previously animated cursor.
        /// </summary>
        public static void RestoreSystemCursor()
        {
            /* Stop coroutine, since it is no longer needed */
            if (GameCursor._instance.frameStepCoroutine != null) {
                // The handle is cleared after stopping, so the next Set call starts a new
                // coroutine.
                GameCursor._instance.StopCoroutine(GameCursor._instance.frameStepCoroutine);
                GameCursor._instance.frameStepCoroutine = null;
            }
            /* Restore old cursor */
            Cursor.SetCursor(null, Vector2.zero, GameCursor._instance.mode);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Steps through the animation frames with a delay between each step.
        /// </summary>
        /// <param name="delay">The delay between each animation step</param>
        /// <returns>IEnumerator for coroutine</returns>
        private IEnumerator FrameStepCoroutine(float delay)
        {
            while (true)
            {
                // A real-time wait keeps the pointer animating when Time.timeScale is zero, for
                // example while paused.
                yield return new WaitForSecondsRealtime(delay);
                // While the pointer is locked to the centre, the texture is not pushed.
                if (Cursor.lockState != CursorLockMode.Locked) {
                    // The whole texture of the current sprite becomes the pointer image, with the
                    // configured hot spot.
                    Cursor.SetCursor(this.dummyRenderer.sprite.texture, this.hotSpot, this.mode);
                }
            }
        }

        #endregion

        #region Private static methods

        /// <summary>
        /// Hides the cursor during the Unity splash screen activities.
        /// This will also be shown automatically if the mouse is needed
        /// in the game, so this is useful for customized splash screens
        /// which are created by modifying the intro scene.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSplashScreen)]
        private static void HideSplashScreenCursor()
        {
            // The pointer is locked and hidden before any scene loads; Show later makes it visible
            // again and sets the default lock mode.
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
        }

        #endregion
    }
}
