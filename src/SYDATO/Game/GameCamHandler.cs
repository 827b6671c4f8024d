/*
 * Drives a ProCamera2D camera for each level and moves it in response to panning, trick cams and
 * zoom. When the logic controller reports a level initialized, it finds the player, neighbor and
 * mother focus transforms, clamps the camera to the level bounds and can snap to the player. Each
 * frame, Update turns the vector given to SetPanVector into small instant moves. It clears camera
 * targets when a pan starts and hands focus back to the player or the pre-pan target when it
 * stops. Under mouse control it also records an edge-hover vector, exposed as MousePan. Trick cams
 * run a ProCamera2DCinematics sequence toward an actor while the HUD is hidden. Zoom methods work
 * against the orthographic size captured in Awake, so Awake must run before any other call.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using Com.LuisPedroFonseca.ProCamera2D;
using SYDATO.Game.Logic;
using SYDATO.Game.UI;

namespace SYDATO.Game
{
	/// <summary>
	///  works as game camera handler
	/// </summary>
    public class GameCamHandler : MonoBehaviour
    {
        /// <summary>
        /// When true, HandleLevelWasInitialized snaps the camera straight to the player through
        /// SetFocusTargetNoDelay.
        /// </summary>
        [SerializeField] private bool focusPlayerAtLevelInitialize = true;

        /// <summary>
        /// When true, ending a pan refocuses the player. OnEnable forces it off under mouse
        /// control, so a mouse pan leaves the camera where it stopped.
        /// </summary>
        [SerializeField] private bool focusPlayerAfterPan = true;
        /// <summary>
        /// Seconds handed to ProCamera2D when targets are added or removed, so focus changes ease
        /// in rather than jump.
        /// </summary>
        [SerializeField] private float reachFocusTargetDuration = 0.5f;
        /// <summary>
        /// Multiplied by Time.deltaTime for the Lerp in Update. At 60 fps and 10, each frame covers
        /// about 16.7% of the way to the position plus panVector.
        /// </summary>
        [SerializeField] private float panSpeed = 10f;
        /// <summary>
        /// Serves both as the boundaries' SoftAreaSize and as the padding added to the level bounds
        /// in HandleLevelWasInitialized.
        /// </summary>
        [SerializeField] private float softAreaSize = 0.01f;
        /// <summary>
        /// Fraction of the screen width and height that GetScreenEdgeValue treats as an edge band.
        /// A value of 0.25 on a screen 1000 pixels wide gives bands 250 pixels wide.
        /// </summary>
        [SerializeField] private float edgeRegionThickness = 0.25f;

        [Header("TrickCam Setup")]
        [SerializeField] private float trickCamFocusTime = 0.25f;
        [SerializeField, Range(0.5f, 2f)] private float trickCamZoom = 2f;

        [SerializeField] private Com.LuisPedroFonseca.ProCamera2D.ProCamera2D proCam;
        [SerializeField] private EaseType trickCamEasyType;
        /// <summary>
        /// Read in Awake; IsZoomed compares against this size and ZoomReset restores it.
        /// </summary>
        float defaultOrthoSize;

        ProCamera2DCinematics proCine;
        Vector2 panVector;

        Transform playerTransform;
        Transform neighborTransform;
        Transform motherTransform;
        /// <summary>
        /// Target that was first when a pan began, so a touch pan can hand focus back to it when
        /// the pan ends.
        /// </summary>
        Transform prePanTarget;
        /// <summary>
        /// Filled by BackupFocusTargets; both backup lists are reset to empty on each level
        /// initialization.
        /// </summary>
        List<CameraTarget> backupCamTargets;
        List<CinematicTarget> backupCineTargets;

        bool _isUserPanned;
        bool _isUserTrickCam;
        bool useMouse;

        /// <summary>
        /// Static so MousePan can be read without an instance. Holds the edge-hover vector last
        /// computed in Update, or zero while the pointer is over UI.
        /// </summary>
        static Vector2 _mousePan;

        Camera _camera;
        /// <summary>
        /// The instance ID serves as the DOTween id, so OnDisable kills only this handler's zoom
        /// tweens.
        /// </summary>
        int DOTweenID;


        //  //  //  //  //  //  //  //  //  //  //  //  //  //  //  //  //  //  //  //  //  //  //  //
        //  Unity event cycles
        //  //  //  //  //  //  //  //  //  //  //  //  //  //  //  //  //  //  //  //  //  //  //  //

        private void Awake()
        {
            DOTweenID = GetInstanceID();

            // Looks for a ProCamera2D on this object first, then anywhere under the main camera.
            if (proCam == null)
                proCam = GetComponent<ProCamera2D>();

            if (proCam == null)
                proCam = Camera.main.GetComponentInChildren<ProCamera2D>();

            // proCine and _camera come from this GameObject only. The cinematics end settings are
            // copied here once, so changing the serialized values later does not reach them.
            proCine = GetComponent<ProCamera2DCinematics>();
            proCine.EndDuration = trickCamFocusTime;
            proCine.EndEaseType = trickCamEasyType;

            _camera = GetComponent<Camera>();
            defaultOrthoSize = _camera.orthographicSize;

            _isUserPanned = false;
        }

        private void OnEnable() 
        {
            // Unsubscribing first keeps a disable and re-enable cycle from registering the handler
            // twice.
            LogicController.Instance.OnLevelWasInitialized -= HandleLevelWasInitialized;
            LogicController.Instance.OnLevelWasInitialized += HandleLevelWasInitialized;

            // Mouse mode is read once per enable; Start and Update rely on this cached flag.
            useMouse = InputController.IsMouseControlled;

            if (useMouse)
                focusPlayerAfterPan = false;

            _mousePan = Vector2.zero;
        }

        private void OnDisable()
        {
            // Passing false kills the tweens without completing them, so a pending ZoomReset
            // OnComplete does not run.
            DOTween.Kill(DOTweenID, false);
            if (LogicController.Instance != null)
                LogicController.Instance.OnLevelWasInitialized -= HandleLevelWasInitialized;
        }

        private void Start()
        {
            if (useMouse)
            {
                // Under mouse control, pointer events raycast only 2D colliders on the
                // click-region and "MiniGame" layers. This is how RoomClickRegion and the region
                // handlers receive clicks.
                Physics2DRaycaster ray2d = GetComponent<Physics2DRaycaster>();
                if (ray2d == null)
                    ray2d = gameObject.AddComponent<Physics2DRaycaster>();
                ray2d.eventMask = LayerMask.GetMask(RegionHandler.ClickRegionLayerName, "MiniGame");
            }
        }

        private void Update()
        {
            if (useMouse)
            {
                // The edge vector is zeroed while the pointer is over UI, so HUD elements near the
                // screen border do not report hovering.
                _mousePan = InputController.IsPointOverUI(Input.mousePosition) ?
                    Vector2.zero :
                    GetScreenEdgeValue(_camera, Input.mousePosition, edgeRegionThickness);
            }

            // A zero panVector means no pan this frame. The switch from panning to idle runs only
            // once, guarded by _isUserPanned.
            if (panVector == Vector2.zero)
            {
                if (_isUserPanned)
                {
                    _isUserPanned = false;

                    // With focusPlayerAfterPan, the player becomes the only target. Otherwise a
                    // touch pan re-adds the pre-pan target, while a mouse pan leaves the target
                    // list empty.
                    if (focusPlayerAfterPan)
                        FocusTarget = playerTransform;
                    else if (!useMouse)
                        proCam.AddCameraTarget(prePanTarget);

                    prePanTarget = null;
                }
            }
            else
            {
                if (!_isUserPanned)
                {
                    _isUserPanned = true;

                    // Records the first camera target, or the player when there is none, before
                    // the targets are cleared below.
                    prePanTarget = proCam.CameraTargets.Count > 0 ?
                        proCam.CameraTargets[0].TargetTransform : playerTransform;

                    // Any trick cam is stopped and all targets are removed at once, so ProCamera2D
                    // does not pull the camera back while the user pans.
                    StopTrickCam();
                    proCam.RemoveAllCameraTargets(0);
                }

                // Each frame moves a fraction Time.deltaTime * panSpeed of the way from the
                // current position toward the position plus panVector.
                proCam.MoveCameraInstantlyToPosition(Vector3.Lerp(proCam.transform.position,
                    (Vector2)proCam.transform.position + panVector, Time.deltaTime * panSpeed));
            }

            // A mouse pan decays toward zero at a factor of 5 per second. Any other input must
            // call SetPanVector again every frame, or the pan ends on the next frame.
            if (useMouse)
                panVector = Vector2.Lerp(panVector, Vector2.zero, Time.deltaTime * 5f);
            else
                panVector = Vector2.zero;
        }


        public Camera Camera => _camera;

        public static Vector2 MousePan => _mousePan;

        public bool IsUserInitiatedTrickCam => _isUserTrickCam;

        public bool IsUserPanned => _isUserPanned;

        /// <summary>
        /// Returns false during a trick cam, even if the player is the first camera target.
        /// </summary>
        public bool IsFocussingPlayer
        {
            get
            {
                if (IsTrickCamActive) return false;
                Transform ft = FocusTarget;
                return ft != null && ft == playerTransform;
            }
        }

        /// <summary>
        /// Any size other than the Awake value counts as zoomed, ZoomOut's included, except while a
        /// trick cam plays.
        /// </summary>
        public bool IsZoomed => !IsTrickCamActive &&
            !Mathf.Approximately(_camera.orthographicSize, defaultOrthoSize);

        public bool IsTrickCamActive => proCine.IsPlaying;


        /// <summary>
        /// Reports only the first camera target. The setter replaces all targets through
        /// SetFocusTarget and does nothing if the value is already first.
        /// </summary>
        public Transform FocusTarget
        {
            get
            {
                return proCam.CameraTargets.Count > 0 ?
                proCam.CameraTargets[0].TargetTransform : null;
            }
            set
            {
                if (FocusTarget != value) SetFocusTarget(value);
            }
        }


        /// <summary>
        /// Backs up whichever list currently drives the camera. RestoreFocusTargets chooses its
        /// list by the same test, so trick-cam state must match between the two calls, or the other
        /// list is applied.
        /// </summary>
        public void BackupFocusTargets()
        {
            if (IsTrickCamActive)
                backupCineTargets = new List<CinematicTarget>(proCine.CinematicTargets);
            else
                backupCamTargets = new List<CameraTarget>(proCam.CameraTargets);
        }

        public void RestoreFocusTargets()
        {
            if (IsTrickCamActive)
                proCine.CinematicTargets = backupCineTargets;
            else
                proCam.CameraTargets = backupCamTargets;
        }


        /// <summary>
        /// Adds beside the existing targets rather than replacing them.
        /// </summary>
        public void AddFocusTarget(Transform target)
        {
            proCam.AddCameraTarget(target, reachFocusTargetDuration);
        }

        public void AddFocusTarget(IFocusable focusable)
        {
            AddFocusTarget(focusable.Transform);
            focusable.IsFocused = true;
        }


        /// <summary>
        /// Removes all targets at once. Unlike SetFocusTarget, it passes no duration, so the new
        /// target takes over immediately.
        /// </summary>
        public void SetFocusTargetNoDelay(Transform target)
        {
            proCam.RemoveAllCameraTargets(0);
            proCam.AddCameraTarget(target, 1f);
        }

        public void SetFocusTarget(Transform target)
        {
            proCam.RemoveAllCameraTargets(0);
            proCam.AddCameraTarget(target, 1f, 1f, reachFocusTargetDuration);
        }

        public void SetFocusTarget(IFocusable focusable)
        {
            SetFocusTarget(focusable.Transform);
            focusable.IsFocused = true;
        }


        /// <summary>
        /// The target's influence fades out over reachFocusTargetDuration rather than vanishing.
        /// </summary>
        public void RemoveFocusTarget(Transform target)
        {
            proCam.RemoveCameraTarget(target, reachFocusTargetDuration);
        }

        public void RemoveFocusTarget(IFocusable focuseable)
        {
            RemoveFocusTarget(focuseable.Transform);
            focuseable.IsFocused = false;
        }

        public void RemoveFocusTargets()
        {
            proCam.RemoveAllCameraTargets(0);
        }


        public void StartNeighborTrickCam(Action targetReachedHandler = null)
        {
            StartTrickCam(neighborTransform, targetReachedHandler);
        }

        public void StartMotherTrickCam(Action targetReachedHandler = null)
        {
            StartTrickCam(motherTransform, targetReachedHandler);
        }


        /// <summary>
        /// The listener ignores the target index. Listeners pile up until StopTrickCam removes them
        /// all.
        /// </summary>
        public void AddTrickCamTargetReachedListenener(Action targetReachedHandler)
        {
            if (targetReachedHandler != null)
                proCine.OnCinematicTargetReached.AddListener(delegate (int a) { targetReachedHandler(); });
        }

        public void StartTrickCam(Transform target, Action targetReachedHandler = null)
        {
            if (target == null)
                return;

            // The user zoom is reset instantly before the trick cam applies its own zoom.
            ZoomReset(0f);

            Transform lastTarget = null;
            if (proCine.CinematicTargets.Count > 0)
                lastTarget = proCine.CinematicTargets[0].TargetTransform;

            // If the first cinematic target differs, its parent is compared instead. So the target
            // is not added again when it, or one of its children, is already first.
            if (lastTarget != null && lastTarget != target)
                lastTarget = lastTarget.parent;

            if (lastTarget != target)
            {
                proCine.AddCinematicTarget(target, trickCamFocusTime, -1, trickCamZoom,
                    trickCamEasyType, "", "");
            }

            // Registered after the target is added; like AddTrickCamTargetReachedListenener, it
            // stays registered until StopTrickCam.
            if (targetReachedHandler != null)
                proCine.OnCinematicTargetReached.AddListener(delegate (int a) { targetReachedHandler(); });

            GameUI.Instance.ShowTrickCamHintPanel();
            proCine.Play();
            GameUI.Instance.IsHUDVisible = false;
        }

        public void StopTrickCam()
        {
            // Fires the reached event once before clearing listeners, so every pending handler
            // runs even if the target was never reached. This also happens when no trick cam is
            // playing, such as when a pan starts.
            proCine.OnCinematicTargetReached.Invoke(0);
            proCine.OnCinematicTargetReached.RemoveAllListeners();

            if (proCine.IsPlaying)
                proCine.Stop();

            // With the list cleared, the next StartTrickCam always adds its target afresh.
            proCine.CinematicTargets.Clear();

            GameUI.Instance.IsHUDVisible = true;
            GameUI.Instance.HideTrickCamHintPanel();
        }


        /// <summary>
        /// Only marks the trick cam as user-started while one is actually playing.
        /// </summary>
        public void SetUserTrickCamFlag()
        {
            if (IsTrickCamActive)
                _isUserTrickCam = true;
        }

        public void ClearUserTrickCamFlag()
        {
            _isUserTrickCam = false;
        }


        public void SetPanVector(Vector2 vec)
        {
            panVector = vec;
        }

        /// <summary>
        /// Does nothing during a trick cam. Otherwise it turns the mouse panel's zoom toggle on if
        /// that panel is shown.
        /// </summary>
        public void ZoomOut(float duration = 0.1f)
        {
            if (IsTrickCamActive) return;
            proCam.Zoom(4f, duration, EaseType.Linear);
            if (GameUI.Instance.IsMouseControlPanelVisible)
                GameUI.Instance.MouseControlPanel.SetZoomCamToggleOn(true);
        }

        /// <summary>
        /// refocusPlayer forces the instant path. Whether or not the camera was zoomed, the mouse
        /// panel's zoom toggle is switched off at the end.
        /// </summary>
        public void ZoomReset(float duration = 0.1f, bool refocusPlayer = false)
        {
            if (IsZoomed)
            {
                if (refocusPlayer)
                    duration = 0;

                // The instant path sets the size and recomputes screen size in the same call, so
                // bounds apply at once.
                if (duration == 0)
                {
                    _camera.orthographicSize = defaultOrthoSize;
                    proCam.CalculateScreenSize();
                    ProCamera2DNumericBoundaries nbs;

                    if (proCam.TryGetComponent(out nbs))
                    {
                        // Top and bottom boundaries are re-enabled after the size returns to
                        // default.
                        nbs.UseTopBoundary = true;
                        nbs.UseBottomBoundary = true;
                    }

                    if (refocusPlayer)
					{
						// Clearing _isUserPanned here keeps Update from running its end-of-pan
						// refocus on the next frame.
						panVector = _mousePan = Vector2.zero;
						_isUserPanned = false;
						proCam.MoveCameraInstantlyToPosition(playerTransform.position);
                    }
                }
                else
                {
                    // The tween carries DOTweenID so OnDisable can kill it. Screen size and
                    // boundaries update only once the tween completes.
                    _camera.DOOrthoSize(defaultOrthoSize, duration).SetId(DOTweenID).SetEase(Ease.Linear).OnComplete(delegate ()
                    {
                        proCam.CalculateScreenSize();
                        ProCamera2DNumericBoundaries nbs;
                        if (proCam.TryGetComponent(out nbs))
                        {
                            nbs.UseTopBoundary = true;
                            nbs.UseBottomBoundary = true;
                        }
                    });
                }
            }

            if (GameUI.Instance.IsMouseControlPanelVisible)
                GameUI.Instance.MouseControlPanel.SetZoomCamToggleOn(false);
        }


        // helper to detect screen edge hovering.
        public static Vector2 GetScreenEdgeValue(Camera camera, Vector2 pos, float edgeWidthPercent)
        {
            // Returns a value from -1 to 1 on each axis: zero outside the edge bands, growing
            // linearly toward the screen border. With a width of 1000 and a fraction of 0.25, x =
            // 50 gives -(1 - 50/250) = -0.8 and x = 900 gives 1 - 100/250 = 0.6. A null camera
            // yields zero.
            if (camera != null)
            {
                Vector2 vec = Vector2.zero;
                float edgeWidthX = camera.pixelWidth * edgeWidthPercent;
                float edgeWidthY = camera.pixelHeight * edgeWidthPercent;

                // Left and bottom bands give negative values, right and top give positive ones.
                // Where bands overlap, the left or bottom test is checked first and wins.
                if (pos.x <= edgeWidthX)
                    vec.x = -Mathf.Clamp01(1f - pos.x / edgeWidthX);
                else if (pos.x >= camera.pixelWidth - edgeWidthX)
                    vec.x = Mathf.Clamp01(1f - (camera.pixelWidth - pos.x) / edgeWidthX);

                if (pos.y <= edgeWidthY)
                    vec.y = -Mathf.Clamp01(1f - pos.y / edgeWidthY);
                else if (pos.y >= camera.pixelHeight - edgeWidthY)
                    vec.y = Mathf.Clamp01(1f - (camera.pixelHeight - pos.y) / edgeWidthY);

                return vec;
            }

            return Vector2.zero;
        }


        void HandleLevelWasInitialized(LevelRoot level)
        {
            // Actors not found leave their transform null, and StartTrickCam then returns early
            // for them. Each lookup prefers the actor's "focus" anchor.
            if (LogicController.HasInstance)
            {
                Actor actor;
                actor = LogicController.Instance.GetPlayer();
                playerTransform = actor != null ? actor.GetAnchorOrEntityTransform("focus") : null;
                actor = LogicController.Instance.GetActorByName("neighbor");
                neighborTransform = actor != null ? actor.GetAnchorOrEntityTransform("focus") : null;
                actor = LogicController.Instance.GetActorByName("mother");
                motherTransform = actor != null ? actor.GetAnchorOrEntityTransform("focus") : null;

            }

            // State from the previous level is dropped, including both backup lists.
            prePanTarget = null;
            backupCamTargets = new List<CameraTarget>();
            backupCineTargets = new List<CinematicTarget>();

            Bounds bounds = level.Bounds;
            var nbs = GetComponent<ProCamera2DNumericBoundaries>();
            if (nbs == null)
                nbs = gameObject.AddComponent<ProCamera2DNumericBoundaries>();

            nbs.UseSoftBoundaries = false;
            nbs.SoftAreaSize = softAreaSize;
            // Each edge is pushed outward by softAreaSize times half the bounds' extent, plus
            // softAreaSize itself. For bounds from y = 0 to 10 with 0.01, top is 10 + 0.05 + 0.01
            // = 10.06 and bottom is -0.06.
            nbs.Settings = new NumericBoundariesSettings
            {
                UseNumericBoundaries = true,

                UseTopBoundary = true,
                UseBottomBoundary = true,
                UseLeftBoundary = true,
                UseRightBoundary = true,
                TopBoundary = bounds.max.y + (bounds.size.y * softAreaSize / 2f) + softAreaSize,
                BottomBoundary = bounds.min.y - (bounds.size.y * softAreaSize / 2f) - softAreaSize,
                LeftBoundary = bounds.min.x - (bounds.size.x * softAreaSize / 2f) - softAreaSize,
                RightBoundary = bounds.max.x + (bounds.size.x * softAreaSize / 2f) + softAreaSize
            };


            if (focusPlayerAtLevelInitialize)
                SetFocusTargetNoDelay(playerTransform);
        }


        /// <summary>
        /// Waits for the end of the frame, then enables the AudioListener on this object if it has
        /// one.
        /// </summary>
        System.Collections.IEnumerator EnableAudioListenerAfterEndOfFrame()
        {
            yield return new WaitForEndOfFrame();
            AudioListener audioListener;
            if (TryGetComponent(out audioListener))
                audioListener.enabled = true;
        }

    }
}
