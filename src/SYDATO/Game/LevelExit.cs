/*
 * Switches a level exit between locked and unlocked. Start finds the target room by name through
 * the parent LevelRoot, caches the hot region, audio source and an empty icon, then applies the
 * serialized lock state. Lock and Unlock act only on a real state change: each calls
 * RefreshLockStates and plays an optional sound. RefreshLockStates moves the hot region and the
 * exit portal's target portal between this exit's room and the target room, then updates the
 * visual entities and swaps the description key, so Start must have run first.
 */
using SYDATO.Game.Logic;
using SmartLocalization;
using System.Collections.Generic;
using UnityEngine;

using GameAudio = SYDATO.Game.GameAudioPlayer;

namespace SYDATO.Game
{
    public class LevelExit : GameEntity
    {
        /// <summary>
        /// Logic names that RefreshLockStates swaps onto this exit's description.
        /// </summary>
        const string KeyNameLocked = "endgame_exit_locked";
        const string KeyNameUnLocked = "endgame_exit_unlocked";

        [Header("LevelExit specific")]
        [SerializeField] List<GameEntity> visualEntities;
        [SerializeField] string targetRoomName;
        [SerializeField] Portal _exitPortal;

        [Space]
        [SerializeField] AudioClip lockSFX;
        [SerializeField] AudioClip unlockSFX;

        [Space]
        [SerializeField] bool stripIconsOnUnlock;
        [SerializeField] bool _autoTrigger;

        [Header("Mousecontrol specific")]
        [SerializeField] bool _exitAtFirstUse;


        RegionHandler hotRegion;
        AudioSource audioSource;
        IconDefinition emptyIcon;

        /// <summary>
        /// Resolved from targetRoomName in Start or set through TargetRoom; stays null when no room
        /// matches and nothing is assigned.
        /// </summary>
        LevelRoom _targetRoom;

        protected override void Start()
        {
            base.Start();

            emptyIcon = new IconDefinition("empty");
            audioSource = GetComponentInChildren<AudioSource>();

            hotRegion = GetHotRegion(true);

            // hookup room lookup if needed
            if(!string.IsNullOrEmpty(targetRoomName))
            {
                LevelRoot level = GetComponentInParent<LevelRoot>();
                if (level != null)
                {
                    _targetRoom = level.GetRoomByName(targetRoomName);
                }
            }

            // Applies the initial lock state without sound; the locked branch moves nothing while
            // the hot region already sits under this transform.
            RefreshLockStates();
        }

        public LevelRoom TargetRoom
        {
            get { return _targetRoom; }
            // A new room only takes effect on the next unlocking refresh; an exit that is already
            // unlocked leaves its target portal where it is.
            set { _targetRoom = value; }
        }

        public Portal ExitPortal
        {
            get { return _exitPortal; }
            set { _exitPortal = value; }
        }

        public bool AutoTrigger
        {
            get { return _autoTrigger; }
            set { _autoTrigger = value; }
        }

        public bool ExitAtFirstUse
        {
            get { return _exitAtFirstUse; }
            set { _exitAtFirstUse = value; }
        }

        public void Lock(bool silent = false)
        {
            // The guard makes repeated Lock calls no-ops, so the sound plays once per state
            // change.
            if (!_isLocked)
            {
                _isLocked = true;
                RefreshLockStates();

                if (!silent && lockSFX != null && audioSource != null)
                {
                    audioSource.PlayOneShot(lockSFX, GameAudio.SFXVolume);
                }
            }
        }

        public void Unlock(bool silent = false)
        {
            if (_isLocked)
            {
                _isLocked = false;
                RefreshLockStates();

                if (!silent && unlockSFX != null && audioSource != null)
                {
                    audioSource.PlayOneShot(unlockSFX, GameAudio.SFXVolume);
                }
            }
        }

        void RefreshLockStates()
        {
            if ( _exitPortal != null && _exitPortal.TargetPortal != null )
            {
                if (_isLocked)
                {
                    // hot region is regular level region
                    if (hotRegion.transform.parent != transform)
                    {
                        // Runs only when the hot region hangs elsewhere, as after an unlock, so
                        // the target portal moves back into this exit's room and is placed beside
                        // the exit portal.
                        hotRegion.transform.SetParent(transform);
                        _exitPortal.TargetPortal.SetCurrentRoom(CurrentRoom, keepRoomRelativePosition: false, refreshHotRegions: true);
                        _exitPortal.TargetPortal.transform.SetParent(_exitPortal.transform.parent);
                    }
                }
                else
                {
                    // hot region now hangs off the target
                    hotRegion.transform.SetParent(_exitPortal.TargetPortal.transform);
                    // Runs on every unlocked refresh; the target portal joins _targetRoom, which
                    // may be null.
                    _exitPortal.TargetPortal.SetCurrentRoom(_targetRoom, keepRoomRelativePosition: false, refreshHotRegions: true);
                }
            }

            // visuals
            foreach( GameEntity entity in visualEntities )
            {
                entity.IsLocked = _isLocked;
                // Visuals are single-use while locked and lose that flag once unlocked.
                entity.SetFlag(EntityFlag.SingleUse, _isLocked);

                entity.PlayAnimByName(_isLocked ? "lock" : "unlock");

                // strip icons if needed
                if (!_isLocked && stripIconsOnUnlock && null != entity.Description )
                {
                    entity.Description.SetIcon(emptyIcon);
                }
            }

            // change to LevelExit description
            var desc = Description;
            if (null != desc)
            {
                // Localize runs right after the rename so the displayed text follows the new key
                // at once.
                desc.SetLogicName(_isLocked ? KeyNameLocked : KeyNameUnLocked);
                descriptionHandler.Localize();
            }
        }
    }
}
