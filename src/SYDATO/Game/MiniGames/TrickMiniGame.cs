/*
 * Runs a steering minigame in which a drag force keeps pushing an overlay sprite away from its
 * starting point while stick input pulls it back. Start caches that point, nudges the overlay off
 * it at random and sizes the distance zones. Each logic tick, Run measures how far the overlay has
 * drifted and, by zone, sets the base class's progress step positive (near) or negative (far). It
 * also tints and fills the progress material, and ends the game once the shared success value
 * leaves its range.
 */
using TMPro;
using SYDATO.Game.Logic;
using UnityEngine;


namespace SYDATO.Game.MiniGames
{
    public sealed class TrickMiniGame : MiniGameBase
    {
        #region Serialized Fields
        [SerializeField]
        private SpriteRenderer progressRenderer;
        [SerializeField]
        private SpriteRenderer overlayRenderer, underlayRenderer;
        [SerializeField]
        private Transform overlayTransform;

        [Header("Trick MiniGame specific"), SerializeField]
        private Color fitCol = Color.green;
        [SerializeField]
        private Color offCol = Color.red;
        [SerializeField, Range(0, 2)]
        private float offRange = 1;

        [SerializeField, Tooltip("Time in seconds between the game appearing on screen and interactivity starting")]
        private float warmupTime = 0.5f;

        [SerializeField, Tooltip("Zones determine the ammount of progress the player makes. Reward does not scale linearly but in a step function determined by the zone")]
        private int numZones = 3;

        [SerializeField, Tooltip("scaling factor that is applied to user input axis (Range -1 - 1)")]
        private float userInputDampening = 0.9f;

        [SerializeField, Tooltip("maximumg length of the noise vector that is used to push the overlay out.")]
        private float maxNoiseVecLength = 0.9f;

        #endregion Serialized Fields

        #region Individual Fields

        private int colorPropID, progressPropID;

        /// <summary>
        /// Local position captured at Start before the random nudge; every distance and drag
        /// direction in Run is measured from it.
        /// </summary>
        private Vector3 startPos;
        private Material progressMaterial;
        private TextMeshPro progressLabel;
        /// <summary>
        /// Together with accumTime, holds off input handling until warmupTime seconds of logic
        /// ticks have passed.
        /// </summary>
        private bool armed;
        private float accumTime;
        /// <summary>
        /// Width of one zone; with offRange 1 and numZones 3 each zone is about 0.333 units.
        /// </summary>
        private float zoneStepSize;

        Vector3 largeNoise, smallNoise;

        #endregion // Individual Fields

        #region MiniGame Base Methods

        protected override void Start()
        {
            base.Start();

            startPos = overlayTransform.localPosition;
            progressMaterial = progressRenderer.material;
            progressMaterial.SetFloat(progressPropID, 0);

            if (progressLabel != null)
            {
                progressLabel.text = "0%";
            }

            // add random offset
            Vector3 rpos = Random.onUnitSphere * 0.2f;
            // Dropping z from a point scaled onto a 0.2-radius sphere keeps the offset in the x-y
            // plane with a length of at most 0.2.
            rpos.z = 0;

            overlayTransform.Translate(rpos);

            zoneStepSize = offRange / numZones;
            BeginGame();
        }

        public override float KeyboardStickXYScale
        {
            get
            {
                return 0.25f;
            }
        }
        #endregion // MiniGame Base Methods

        #region Public Methods
        public void SetCursorSprites(Sprite overlay, Sprite underlay)
        {
            if (overlayRenderer != null)
            {
                overlayRenderer.sprite = overlay;
            }

            if (underlayRenderer != null)
            {
                underlayRenderer.sprite = underlay;
            }


            // Each renderer that exists is still assigned before the error is logged for the
            // missing one.
            if (overlayRenderer == null || underlayRenderer == null)
            {
                Debug.LogError("TrickMiniGame::SetCursorSprite: renderer references not set", this);
            }
        }

        public override void Run()
        {
            // warmup
            if (!armed)
            {
                accumTime += LogicController.Instance.LogicTickLength;
                if (accumTime < warmupTime)
                {
                    return;
                }
                else
                {
                    armed = true;
                }
            }

            // change state dpending on how deep the overlay is in the underlay
            var offDistance  = (overlayTransform.localPosition - startPos).magnitude;

            // Truncation picks the zone, e.g. a distance of 0.5 with step 0.333 gives zone 1.
            int currentZone = (int)(offDistance / zoneStepSize);

            // now lets make some updates
            progressMaterial.SetFloat(progressPropID, _successValue);
            if (progressLabel != null)
            {
                progressLabel.text = (_successValue * 100f).ToString("0") + "%";
            }
            
            // With 3 zones every zone from 1 outward penalizes; the step scales with current
            // success, e.g. success 0.5 gives -10, clamped to -20..-4.
            if (currentZone >= (numZones - 2))
            {
                _progressStep = UnityEngine.Mathf.Clamp((int) (-2.0f * (_successValue * 100f) / 10.0f),  -20, -4);
                progressMaterial.SetColor(colorPropID, offCol);
            }
            else
            {
                // Inner zones reward more the closer they are: zone 0 of 3 gives a step of 2.
                _progressStep = numZones - currentZone - 1;
                progressMaterial.SetColor(colorPropID, fitCol);
            }

            // Interpolates difficulty by success, e.g. start 10, end 30, success 0.5 gives
            // (20*0.5+10)/10 = 2.
            float blowUpScale = ((float)(EndDifficulty - StartDifficulty) * _successValue + (float)StartDifficulty) / 10.0f;
            // drag mag grows quadratically towards the center: 0.25 at the edge, 1 at the center
            float dragMag = Mathf.Pow(1 + (offRange - offDistance) / offRange, 2) / 4.0f;
            // Drag points away from startPos, so the overlay keeps drifting outward; when it sits
            // exactly on startPos the normalized vector is zero and there is no drag.
            Vector3 dragVector =  (overlayTransform.localPosition - startPos).normalized * dragMag;
            dragVector *= LogicController.Instance.LogicTickLength;

            // user input is stick input scaled
            Vector3 userInputVec = new Vector3(stickPos.x * userInputDampening * LogicController.Instance.LogicTickLength, stickPos.y * userInputDampening * LogicController.Instance.LogicTickLength, 0);

            // cap length of drag depending on the current difficulty 
            float maxLen = maxNoiseVecLength * LogicController.Instance.LogicTickLength * (1 + blowUpScale * 0.5f);

            // With blowUpScale 2 the cap is 0.9 * tick * 2, so harder settings allow a stronger
            // outward push per tick.
            dragVector = Vector3.ClampMagnitude(dragVector, maxLen);

            // add drag and user input
            overlayTransform.Translate(dragVector + userInputVec);

            // clamp resulting position again
            overlayTransform.localPosition = Vector3.ClampMagnitude(overlayTransform.localPosition, offRange);

            // keep minigame alive as long as player did not succeed
            SetState((_successValue > 0.9f) ? State.Finishing : State.Running);

            // Leaving the 0..1 success range recenters the overlay at the local origin; only the
            // negative side fails the game.
            if (_successValue >= 1)
            {
                overlayTransform.localPosition = Vector3.zero;
            }
            else if (_successValue < 0)
            {
                overlayTransform.localPosition = Vector3.zero;
                FailGame();
            }
        }

            #endregion

        }
}
