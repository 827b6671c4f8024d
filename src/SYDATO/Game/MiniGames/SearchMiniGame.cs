using SYDATO.Game.UI;
using TMPro;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SYDATO.Game.MiniGames
{
    public sealed class SearchMiniGame : MiniGameBase
    {
        #region Serialized Fields

        [Header("Search MiniGame specific")]
        [SerializeField]
        private Transform slotAnchor;
        [SerializeField]
        private int _numSlots = 3;
        [SerializeField]
        private int _numItems = 6;
        [SerializeField]
        private bool autoDifficulty = true;

        [SerializeField, Tooltip("Number of logic ticks of cooldown for changing slots or items")]
        private int coolDownDuration = 15;
        [SerializeField, Tooltip("deadzone that the user has to move the stick past to interact")]
        private float stickDeadzone = 0.2f;
        [SerializeField, Tooltip("How long the game stays active after the user solved it")]
        private float postCompletionDisplayDuration = 1f;
        [SerializeField, Tooltip("how far the slots are spawned appart")]
        private float slotPadding = 1.1f;
        [SerializeField, Tooltip("how far the minigame will be placed from the anchored position")]
        private float anchorOffset = 0.2f;

        [Header("Visual Settings")]
        [SerializeField]
        private float highlightBlinkDuration = 0.2f;
        [SerializeField]
        private SearchMiniGameSlot slotPrefab;
        [SerializeField, Tooltip("the sprite that is the overlay for the leftmost slot")]
        private Sprite overlayLeft;
        [SerializeField, Tooltip("the sprite that is the overlay for the centered slots")]
        private Sprite overlayCenter;
        [SerializeField, Tooltip("the sprite that is the overlay for the rightmost slot")]
        private Sprite overlayRight;
        [SerializeField, Tooltip("the sprite (usually bubble) that is behind the minigame")]
        private GameObject underlay;
        [SerializeField, Tooltip("the sprite that is the 'tail' of the though bubble")]
        private Transform underlayTailTransform;

        [SerializeField]
        private SpriteRenderer highlightFrame;
        [Space, SerializeField]
        private List<Sprite> iconPool;
        #endregion // Serialized Fields

        #region Invidual Fields

        private Sprite targetSprite;
        private int currActiveSlot;
        private int slotChangeCooldown;
        private int itemChangeCooldown;
        private List<SearchMiniGameSlot> slots;
        private bool endTriggered;
        private bool doBlinkSprite;
        #endregion // Individual Fields


        #region Public Methods

        public override void SetMouseWheelAxis(float value)
        {
            base.SetMouseWheelAxis(value);

            if (isMouseControlled)
            {
                if (value != 0)
                {
                    stickPos.y = value * stickXYScale;
                }
            }
        }
        /// <summary>
        /// Places the minigame so that the minigame does not cover the anchor position.
        /// Tries to be above, below, left or right of the anchor position (pos target). 
        /// Takes screen center into acount.
        /// </summary>
        /// <param name="anchorPos"></param>
        public void PositionMinigameOnScreen(UnityEngine.Vector3 anchorPos)
        {
            var cam = Logic.LogicController.Instance.TheGameCam.Camera;

            // find anchorPos in viewport
            var anchorViewportPos = (UnityEngine.Vector2)cam.WorldToViewportPoint(anchorPos);

            // get direction facing away from screen center that we want to place the minigame at
            var facingAwayDirection = (new UnityEngine.Vector2(0.5f, 0.5f) - anchorViewportPos).normalized;

            // place minigame in facing away direction at adjustable offset
            var newMinigamePosition = cam.ViewportToWorldPoint(anchorViewportPos + facingAwayDirection * anchorOffset);
            newMinigamePosition.z = anchorPos.z;
            transform.position = newMinigamePosition;

            // Rotate the head tail so that it points at the anchor position
            var angle = UnityEngine.Mathf.Acos(UnityEngine.Vector3.Dot(UnityEngine.Vector2.up, facingAwayDirection.normalized)) * UnityEngine.Mathf.Rad2Deg;

            if (facingAwayDirection.x > 0)
            {
                angle = -angle;
            }

            underlayTailTransform.RotateAround(underlay.transform.position, UnityEngine.Vector3.forward, angle);
        }

        private void DebugDrawCross(UnityEngine.Vector3 pos)
        {
            // horizontal bar
            UnityEngine.Vector3 pa, pb;
            pa = pb = pos;
            pa.x -= 0.1f;
            pb.x += 0.1f;
            UnityEngine.Debug.DrawLine(pa, pb, UnityEngine.Color.cyan, 10);

            // vertical bar
            pa = pb = pos;
            pa.y -= 0.1f;
            pb.y += 0.1f;
            UnityEngine.Debug.DrawLine(pa, pb, UnityEngine.Color.yellow, 10);
        }

        /// <summary>
        /// Use this to set the number of slots and items in the understage directly to overwrite autoset difficulty
        /// </summary>
        /// <param name="numSlots"> number of slots in understage</param>
        /// <param name="numItems">number of items to use for understade items</param>
        public void SetNumSlotsAndItems(int numSlots, int numItems)
        {
            autoDifficulty = false;
            _numItems = numItems;
            _numSlots = numSlots;
        }
        public void SetTargetSprite(Sprite newTarget)
        {
            targetSprite = newTarget;
            if (!iconPool.Contains(targetSprite))
            {
                iconPool.Add(targetSprite);
            }

            // set internal variables in case we want to use a dynamic difficulty
            if (autoDifficulty)
            {
                float progress = _startDifficulty / 32.0f;

                _numSlots = progress < 0.5f ? 3 : 4;
                _numItems = progress < 0.3f ? 5 : (progress < 0.6f ? 6 : 7);
            }

            // create game slots
            slots = new List<SearchMiniGameSlot>();

            Vector3 slotPos = Vector3.zero;

            if (slotAnchor != null)
            {
                slotPos = Vector3.zero;
            }
            else
            {
                slotAnchor = transform;
            }

            var targetIndex = iconPool.IndexOf(targetSprite);

            for (int i = 0; i < _numSlots; ++i)
            {
                CreateSlot(_numItems, targetIndex, slotPos, slotAnchor);
                slotPos.x += slotPadding;

                if (i == currActiveSlot)
                {
                    slots[i].SetFocused(true);
                }
                else
                {
                    slots[i].SetFocused(false);
                }

                if (i == 0)
                {
                    slots[i].SetOverlay(overlayLeft);
                }
                else if (i == _numSlots - 1)
                {
                    slots[i].SetOverlay(overlayRight);
                }
                else
                {
                    slots[i].SetOverlay(overlayCenter);
                }
            }

            // if we have 4 slots, we need to modify the overlay and highlight frame a bit
            if (_numSlots == 4)
            {
                // shift overlay to the right a bit
                var underlayPos = underlay.transform.position;
                underlayPos.x += slotPadding / 2;
                underlay.transform.position = underlayPos;

                // shift highlight to the right a bit
                var highlightPos = highlightFrame.transform.position;
                highlightPos.x += slotPadding / 2;
                highlightFrame.transform.position = highlightPos;

                var underlaySize = underlay.transform.localScale;
                // increase scale a bit
                underlaySize.x += 0.3f;
                underlay.transform.localScale = underlaySize;
            }
            else if (_numSlots > 4)
            {
                Debug.LogWarning("SearchMiniGame: numSlots > 4 disabling Minigame background");
                underlay.SetActive(false);
            }

            // set highlight frame to the size of the overlay slots
            var underlayWidth = slots[0].GetOverlayWidth() * _numSlots - 0.12f;
            var frameSize = highlightFrame.size;
            frameSize.x = underlayWidth;
            highlightFrame.size = frameSize;

            highlightFrame.enabled = false;

            FixAccidentalMatches(iconPool.IndexOf(targetSprite));

            // make sure the target is not initially aligned
            while (CheckForMatchingRow())
            {
                foreach (var slot in slots)
                {
                    slot.CurrentIndex = UnityEngine.Random.Range(0, slot.ItemCount);
                }
            }

            // update the spites for the rendering
            foreach (var slot in slots)
            {
                slot.UpdateSprites(iconPool);
            }
        }

        #endregion // Public Methods


        #region Private Methods
        private void CreateSlot(int itemCount, int targetIndex, UnityEngine.Vector3 slotPos, UnityEngine.Transform parentTransform)
        {
            if (iconPool == null || iconPool.Count == 0)
            {
                Debug.LogError("SearchMiniGame::CreateSlot: no icons defined to fill slot with");
                return;
            }

            // sanity
            itemCount = Mathf.Min(itemCount, iconPool.Count);

            // create local instance of slot
            var slot = Instantiate(slotPrefab, parentTransform.position + slotPos, Quaternion.identity, parentTransform);


            // set up visual spite indices
            // fill slot with the item indices in random order
            slot.IconIndices = new List<int>(itemCount);
            List<int> indexPool = new List<int>(itemCount);

            for (int indexx = 0; indexx < itemCount; indexx++)
            {
                indexPool.Add(indexx);
            }

            while (indexPool.Count > 0)
            {
                int tempid = UnityEngine.Random.Range(0, indexPool.Count);

                if (!slot.IconIndices.Contains(indexPool[tempid]))
                {
                    slot.IconIndices.Add(indexPool[tempid]);
                }
                indexPool.RemoveAt(tempid);
            }



            // make sure the matching sprite is part of the slot
            if (!slot.IconIndices.Contains(targetIndex))
            {
                int tempT = UnityEngine.Random.Range(0, slot.IconIndices.Count);
                slot.IconIndices[tempT] = targetIndex;
            }
            slot.UpdateSprites(iconPool);
            slots.Add(slot);
        }

        /// <summary>
        /// For game balance we want to make sure that the target item is the only item that is contained in every slot.
        /// This function replaces random items in the slots array until no other item is in every slot.
        /// </summary>
        private void FixAccidentalMatches(int allowedMatch)
        {
            if (slots.Count == 0)
            {
                return;
            }

            // check items in first slot for matches in other slots
            for (int i = 0; i < slots[0].ItemCount; i++)
            {
                // skip initially allowed matching index
                var checkedIndex = slots[0].IconIndices[i];
                if (checkedIndex == allowedMatch)
                {
                    continue;
                }
                // do replacing until there is no match for the item at checked index
                while (ItemIsInEverySlot(checkedIndex))
                {
                    // grab random slot
                    var affectedSlot = slots[Random.Range(0, slots.Count)];
                    // get random icon index
                    var replacementIndex = Random.Range(0, iconPool.Count);

                    // make sure we dont replace with the target
                    if (replacementIndex == iconPool.IndexOf(targetSprite) || (affectedSlot.IconIndices.Count < iconPool.Count && affectedSlot.IconIndices.Contains(replacementIndex)))
                    {
                        continue;
                    }

                    // grab index of item to be replaced in the affected slot
                    var indexOfAfftectedItem = affectedSlot.IconIndices.IndexOf(checkedIndex);
                    // replace item with the random index
                    affectedSlot.IconIndices[indexOfAfftectedItem] = replacementIndex;
                    // update the index to check against
                    checkedIndex = replacementIndex;
                }
            }
        }

        private bool ItemIsInEverySlot(int iconIndex)
        {
            foreach (var slot in slots)
            {
                if (!slot.IconIndices.Contains(iconIndex))
                {
                    return false;
                }
            }
            return true;
        }

        private bool CheckForMatchingRow()
        {
            var targetIndex = iconPool.IndexOf(targetSprite);

            foreach (var slot in slots)
            {
                if (slot.IconIndices[slot.CurrentIndex] != targetIndex)
                {
                    return false;
                }
            }
            return true;
        }
        #endregion // Private Methods

        #region MiniGame Base Methods
        protected override void Start()
        {
            base.Start();
            BeginGame();
        }



        public override void Run()
        {
            // update cooldown
            if (slotChangeCooldown > 0)
            {
                slotChangeCooldown--;
            }
            else if (slotChangeCooldown < 0)
            {
                slotChangeCooldown++;
            }

            if (itemChangeCooldown > 0)
            {
                itemChangeCooldown--;
            }
            else if (itemChangeCooldown < 0)
            {
                itemChangeCooldown++;
            }

            if (!endTriggered)
            {
                // to avoid doubling both inputs for two axis we dont allow both axes to be controlled at once
                // kinda hacky but works
                bool didStickMove = false;

                if (Mathf.Abs(stickPos.x) > Mathf.Abs(stickPos.y))
                {

                    if (stickPos.x > stickDeadzone && slotChangeCooldown <= 0)
                    {
                        // change slot to the right
                        slotChangeCooldown = coolDownDuration;

                        slots[currActiveSlot].SetFocused(false);
                        currActiveSlot = Mathf.Min(++currActiveSlot, slots.Count - 1);
                        slots[currActiveSlot].SetFocused(true);
                        didStickMove = true;
                    }
                    else if (stickPos.x < -stickDeadzone && slotChangeCooldown >= 0)
                    {
                        // change slot the the left
                        slotChangeCooldown = -coolDownDuration;

                        slots[currActiveSlot].SetFocused(false);
                        currActiveSlot = Mathf.Max(--currActiveSlot, 0);
                        slots[currActiveSlot].SetFocused(true);
                        didStickMove = true;
                    }
                }
                else
                {
                    if (stickPos.y > stickDeadzone && itemChangeCooldown <= 0)
                    {
                        // increments 
                        itemChangeCooldown = coolDownDuration;

                        slots[currActiveSlot].CurrentIndex = (slots[currActiveSlot].CurrentIndex + 1) % slots[currActiveSlot].IconIndices.Count;
                        slots[currActiveSlot].UpdateSprites(iconPool);
                        didStickMove = true;
                    }
                    else if (stickPos.y < -stickDeadzone && itemChangeCooldown >= 0)
                    {
                        // decrements
                        itemChangeCooldown = -coolDownDuration;

                        slots[currActiveSlot].CurrentIndex = (slots[currActiveSlot].CurrentIndex - 1 + slots[currActiveSlot].IconIndices.Count) % slots[currActiveSlot].IconIndices.Count;
                        slots[currActiveSlot].UpdateSprites(iconPool);
                        didStickMove = true;
                    }
                }

                if (didStickMove && UIControllerBase.Instance != null)
                {
                    // Play Sound
                    UIControllerBase.PlaySelectSound();
                }
            }


            var won = CheckForMatchingRow();
            // the MG can be cancelled as long as we didnt win yet
            _canCancel = !won;
            if (won && !endTriggered)
            {
                endTriggered = true;
                foreach (var slot in slots)
                {
                    slot.SetFocused(false);
                }
                highlightFrame.enabled = true;

                // start highlight flashing
                doBlinkSprite = true;
                StartCoroutine(BlinkSpriteCoroutine(highlightFrame, highlightBlinkDuration));
                // wait for duration, then stop coroutine and end minigame with sucess
                StartCoroutine(SucceedGameDelayedCoroutine(postCompletionDisplayDuration));
            }
        }

        public override float KeyboardStickXYScale
        {
            get
            {
                return 1;
            }
        }



        IEnumerator SucceedGameDelayedCoroutine(float delay)
        {
            yield return new WaitForSeconds(delay);
            doBlinkSprite = false;
            SucceedGame();
        }

        IEnumerator BlinkSpriteCoroutine(SpriteRenderer sprite, float blinkDuration)
        {
            float accumTime = 0;
            while (doBlinkSprite)
            {

                accumTime += Time.deltaTime;

                if (accumTime > blinkDuration)
                {
                    sprite.enabled = !sprite.enabled;
                    accumTime = 0;
                }

                yield return new WaitForEndOfFrame();
            }
        }
        #endregion // MiniGame Base Methods
    }
}
