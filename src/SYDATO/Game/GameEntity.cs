// GameEntity.cs

using System;
using System.Collections.Generic;
using System.Linq;

using SYDATO.Core;
using SYDATO.Game.Logic;
using SYDATO.Game.MiniGames;
using SYDATO.Game.UI;

using TMPro;

using UnityEngine;

namespace SYDATO.Game
{
    /// <summary>
    /// Entity class common base, rendered in the game world, and optionally
    /// animated and combined with other entities.
    /// </summary>
    public abstract class GameEntity : MonoBehaviour, ITriggerSubject, IFocusable, IInventory, ICombinable, IDescribable
    {
        #region Properties

        [HideInInspector]
        public bool UseBottomLeftOrigin = true;

        /// <summary>
        /// Read-only in the inspector. GetLogicName returns it, the missing-anim warning names it,
        /// SetDescription stamps it onto a new description, and ShowProgressDisplay passes it when
        /// creating the progress bar.
        /// </summary>
        [Space]
        [ReadOnly]
        [SerializeField]
        protected string _worldObjectName;
        /// <summary>
        /// Only exposed through DefaultActionName; nothing in this class chooses an action from it.
        /// </summary>
        [SerializeField]
        protected string _defaultActionName;
        [SerializeField]
        protected ProgressBarHandler _progressDisplay;

        [HideInInspector]
        [SerializeField]
        protected bool _isLocked;
        /// <summary>
        /// Awake always overwrites this with ObjectClass.Unspecified, so a serialized value does
        /// not survive startup.
        /// </summary>
        [HideInInspector]
        [SerializeField]
        protected ObjectClass _class;
        [HideInInspector]
        [SerializeField]
        protected Vector3 _legacyRoomOffset;

        /// <summary>
        /// Initialize may overwrite the serialized value, based on the MiniGame, Container,
        /// AutoTake and HideOut flags and any MiniGameHandler.
        /// </summary>
        [Space]
        [SerializeField]
        private TutorialID _tutorial;

        /// <summary>
        /// Bitmask of EntityFlag values. It is written only through SetFlag and tested through
        /// GetFlag and GetFlagAny.
        /// </summary>
        [SerializeField]
        [EnumMask(false)]
        protected EntityFlag _flags;
        /// <summary>
        /// Created on first read by Alternatives when the serialized list is null.
        /// </summary>
        [SerializeField]
        protected List<GameEntity> _alternatives;

        /// <summary>
        /// Keys are compared case-insensitively (see NamedValuesDictionary). NamedValues creates
        /// the dictionary on first read when it is null.
        /// </summary>
        [Space]
        [SerializeField]
        private NamedValuesDictionary _namedValues;

        /// <summary>
        /// Index 0 is treated as the default animation by DefaultAnim, and SetDefaultAnimation
        /// reorders the set to change it.
        /// </summary>
        [Space]
        [ExpandableSO]
        [SerializeField]
        protected EntityAnimSet _animSet;

        /// <summary>
        /// Filled on the first read of Anchors with every child Anchor, including inactive ones. It
        /// is never rebuilt after that, so anchors added later are not found by the lookups below.
        /// </summary>
        private List<Anchor> _anchors;
        /// <summary>
        /// Recorded in Start from the parent LevelRoom at that moment.
        /// </summary>
        protected LevelRoom _initialRoom;
        /// <summary>
        /// FocusCenter, Offset and Size all read this rectangle. Nothing in this class assigns it,
        /// so it stays the default zero rect until a subclass does.
        /// </summary>
        protected Rect _bounds;
        /// <summary>
        /// Resolved in Awake. Every animation method below does nothing, or returns false, while
        /// this is null.
        /// </summary>
        protected SpriteAnimPlayer _spriteAnimPlayer;
        /// <summary>
        /// Resolved lazily by HasAction, HasActorAction and GetActionByObjectAnim, because
        /// GetAction and GetActionForActor rely on HasAction having set it.
        /// </summary>
        protected EntityActionHandler _actionHandler;
        protected AnimEventHandler _animEventhandler;
        /// <summary>
        /// Set in Initialize from an existing AudioSource. ConfigureAnimAudioSource may add one
        /// when an animation has sound triggers.
        /// </summary>
        protected AudioSource _animAudioSource;
        protected InventoryHandler _inventory;
        /// <summary>
        /// Cached lazily by Description. SetDescription adds the component when none exists.
        /// </summary>
        protected DescriptionHandler descriptionHandler;
        protected TextBubble _textBubble;

        /// <summary>
        /// Awake resets this to false directly, which bypasses the IsHidden setter, so no
        /// OnHiddenStateChanged event fires at startup.
        /// </summary>
        private bool _isHidden;

        /// <summary>
        /// Lazily finds the SpriteAnimPlayer on this object or a child, including inactive ones,
        /// and caches it. Most members below read the _spriteAnimPlayer field directly instead, so
        /// they see null until Awake or this getter has filled it.
        /// </summary>
        public SpriteAnimPlayer SpriteAnimPlayer
        {
            get
            {
                if (_spriteAnimPlayer == null)
                {
                    _spriteAnimPlayer = GetComponentInChildren<SpriteAnimPlayer>(true);
                }

                return _spriteAnimPlayer;
            }
        }

        /// <summary>
        /// Finds the DescriptionHandler lazily and caches it once found. It returns null when the
        /// object has no handler, and PrettyName, DescriptionName and Icon all guard against that.
        /// </summary>
        public virtual DescriptionRecord Description
        {
            get
            {
                if (descriptionHandler == null)
                {
                    descriptionHandler = GetComponent<DescriptionHandler>();
                }

                if (descriptionHandler != null) return descriptionHandler.Description;
                else return null;
            }
        }
        public string PrettyName
        {
            get
            {
                if (Description == null) return null;
                return Description.PrettyName;
            }
        }

        /// <summary>
        /// Unlike PrettyName and Icon, this returns an empty string rather than null when there is
        /// no description.
        /// </summary>
        public string DescriptionName
        {
            get
            {
                if (Description == null)
                {
                    return string.Empty;
                }

                return Description.DescriptionText;
            }
        }
        public IconDefinition Icon
        {
            get
            {
                if (Description == null)
                {
                    return null;
                }

                return Description.Icon;
            }
        }

        public TutorialID Tutorial => _tutorial;

        /// <summary>
        /// The getter reads activeInHierarchy, so it stays false under an inactive parent even
        /// after the setter has activated this object.
        /// </summary>
        public bool IsActiveInWorld
        {
            get => gameObject.activeInHierarchy;
            set => gameObject.SetActive(value);
        }
        /// <summary>
        /// The event fires only when the value actually changes; setting the same value twice
        /// raises it once.
        /// </summary>
        public bool IsHidden
        {
            get => _isHidden;
            set
            {
                if (_isHidden != value)
                {
                    _isHidden = value;
                    OnHiddenStateChanged?.Invoke(this);
                }
            }
        }

        /// <summary>
        /// An exact, case-sensitive compare with the current animation name. The other name lookups
        /// in this class ignore case.
        /// </summary>
        public bool IsPlayingInvisibleAnim => CurrentAnimName == "inv";

        public bool IsPortal => this is Portal;
        public bool IsLevelExit => this is LevelExit;
        public bool IsItem => this is Item;
        public bool IsFloor => this is Floor;
        public bool IsActor => this is Actor;
        public bool IsHideout => GetFlag(EntityFlag.HideOut);
        /// <summary>
        /// An entity counts as a container if it has the Container flag, or if it has an inventory
        /// and is not an Actor. Actors carry inventories without counting as containers.
        /// </summary>
        public bool IsContainer => GetFlag(EntityFlag.Container) || (Inventory != null && !(this is Actor));
        public bool IsHideoutNeighbor => GetFlag(EntityFlag.HideOutNeighbor);
        public Transform Transform => transform;

        public bool IsFocused { get; set; }
        public Vector3 FocusCenter => _bounds.center;

        public event Action<GameEntity> OnHiddenStateChanged;

        public virtual string GetLogicName() => _worldObjectName;

        /// <summary>
        /// Searches this object and its ancestors for the nearest LevelRoot. It returns an empty
        /// string when there is none.
        /// </summary>
        public virtual string GetLevelName()
        {
            LevelRoot level = GetComponentInParent<LevelRoot>();
            if (level != null)
            {
                return level.LevelName;
            }
            return string.Empty;
        }

        public bool IsLocked
        {
            get => _isLocked;
            set => _isLocked = value;
        }
        /// <summary>
        /// The getter only asks whether any RegionHandler exists on an active object in the
        /// hierarchy and ignores their enabled state. The setter toggles enabled on every handler,
        /// including those on inactive objects.
        /// </summary>
        public bool IsInteractible
        {
            get => GetComponentsInChildren<RegionHandler>().Length != 0;
            set
            {
                foreach (RegionHandler handler in GetComponentsInChildren<RegionHandler>(true))
                {
                    handler.enabled = value;
                }
            }
        }

        public bool IsAtPosition(Vector3 targetPos) => IsSamePosition(Position, targetPos);

        /// <summary>
        /// Positions within 0.001 world units count as equal; for example, (1,0,0) and (1.0005,0,0)
        /// match.
        /// </summary>
        public static bool IsSamePosition(Vector3 pos1, Vector3 pos2) => Vector3.Distance(pos1, pos2) <= 0.001f;

        public ProgressBarHandler ProgressDisplay => _progressDisplay;
        public TextBubble TextBubble { get => _textBubble; set => _textBubble = value; }

        /// <summary>
        /// On the first call, while no display exists, a bar is created through GameUI with the
        /// logic name. Its follower uses the game camera when a LogicController exists and
        /// Camera.main otherwise, and it is bound to the "progressbar" anchor. Later calls only
        /// update the progress value.
        /// </summary>
        public void ShowProgressDisplay(float progress, bool attached = true)
        {
            // if the progress display (GameObject) is not there for us => create it
            if (_progressDisplay == null && GameUI.HasInstance)
            {
                _progressDisplay = GameUI.Instance.CreateProgressDisplay(GetLogicName());
                AttachToWorldPosition attacher;

                if (_progressDisplay.TryGetComponent(out attacher))
                {
                    attacher.WorldCamera = LogicController.HasInstance ? LogicController.Instance.TheGameCam.Camera : Camera.main;
                    Anchor anchor = GetAnchorByTargetName("progressbar");
                    if (anchor != null)
                    {
                        attacher.SetAnchor(anchor);
                    }
                    // The follower runs only when the caller asked for attachment and the anchor
                    // exists. Since this happens only on creation, the attached argument of later
                    // calls has no effect.
                    attacher.enabled = attached && anchor != null;
                }
            }

            if (_progressDisplay != null)
            {
                _progressDisplay.SetProgress(progress);
            }
        }

        public void HideProgressDisplay()
        {
            if (_progressDisplay != null)
            {
                _progressDisplay.Hide();
            }
        }

        /// <summary>
        /// Turns the follower back on, then sets the offset position before binding the anchor. It
        /// does nothing when no display or follower exists.
        /// </summary>
        public void PinWorldSpaceProgressBar(Anchor anchor, Vector3 position)
        {
            if (_progressDisplay != null && _progressDisplay.TryGetComponent<AttachToWorldPosition>(out var attacher))
            {
                attacher.enabled = true;
                attacher.SetAnchoredPosition(position);
                attacher.SetAnchor(anchor);
            }
        }

        /// <summary>
        /// Only stops the follower; the bar stays visible where it was last placed.
        /// </summary>
        public void UnPinWorldSpaceProgressBar()
        {
            if (_progressDisplay != null && _progressDisplay.TryGetComponent<AttachToWorldPosition>(out var attacher))
            {
                attacher.enabled = false;
            }
        }

        /// <summary>
        /// Adopts an externally created bar and binds it to this entity's "progressbar" anchor, or
        /// disables its follower when that anchor is absent. Any previous display is replaced
        /// without being hidden.
        /// </summary>
        public void SetWorldSpaceProgressBar(ProgressBarHandler progressBar)
        {
            if (progressBar.TryGetComponent(out AttachToWorldPosition attacher))
            {
                Anchor anchor = GetAnchorByTargetName("progressbar");
                if (anchor != null)
                {
                    attacher.SetAnchor(anchor);
                }
                else
                {
                    attacher.enabled = false;
                }
            }
            _progressDisplay = progressBar;
        }
        /// <summary>
        /// Uses the cached field, not the SpriteAnimPlayer property, so it is null before Awake
        /// resolves the player.
        /// </summary>
        public EntityAnimation CurrentAnim => _spriteAnimPlayer != null ? _spriteAnimPlayer.CurrentAnim : null;
        public string CurrentAnimName => CurrentAnim != null ? CurrentAnim.Name : string.Empty;

        public float CurrentAnimTime => _spriteAnimPlayer != null ? _spriteAnimPlayer.CurrentAnimTime : 0f;

        /// <summary>
        /// Converts seconds since the current animation started into logic ticks. For example, at a
        /// tick rate of 20, an animation started 1.26 s ago gives 25.2, which rounds to 25. It is 0
        /// when nothing is playing.
        /// </summary>
        public int CurrentAnimStartTicks
        {
            get
            {
                if (_spriteAnimPlayer != null && CurrentAnim != null)
                {
                    return Mathf.RoundToInt((Time.time - _spriteAnimPlayer.CurrentAnimStartTime) * LogicController.Instance.LogicTickRate);
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// An undefined direction falls back to Down, and the name comes from row 0 of
        /// MoveAnimNames.Move, indexed by direction. It returns true even when PlayAnimByName could
        /// not play the animation.
        /// </summary>
        public bool PlayStandAnim(MoveDir dir)
        {
            MoveDir animDir = (dir == MoveDir.Undefined) ? MoveDir.Down : dir;
            PlayAnimByName(MoveAnimNames.Move[0, (int)animDir]);

            return true;
        }

        public bool HasAnimName(string animName) => GetAnimByName(animName) != null;

        public bool TryGetAnimByName(string animName, out EntityAnimation anim)
        {
            anim = GetAnimByName(animName);

            if (anim == null) return false;

            return true;
        }

        /// <summary>
        /// Returns null when there is no animation set or it is empty; otherwise the set performs
        /// the name lookup.
        /// </summary>
        public EntityAnimation GetAnimByName(string animName)
        {
            if (_animSet != null && _animSet.Count > 0)
            {
                return _animSet.GetAnimByName(animName);
            }

            return null;
        }

        /// <summary>
        /// Returns false without a player, and logs a warning and returns false when the name is
        /// not in the set. A startFrame of 0 starts from the beginning, while any other value
        /// starts at that frame.
        /// </summary>
        public bool PlayAnimByName(string animName, int startFrame = 0, System.Action OnAnimEndCallback = null)
        {
            if (_spriteAnimPlayer == null) return false;

            EntityAnimation anim = GetAnimByName(animName);
            if (anim == null)
            {
                Debug.LogWarningFormat("PlayAnim: skipped missing anim '{0}' on '{1}'", animName, _worldObjectName);
                return false;
            }

            if (startFrame == 0) return PlayAnim(anim, OnAnimEndCallback);
            return PlayAnimFromFrame(anim, startFrame, OnAnimEndCallback);
        }

        public bool PlayAnim(EntityAnimation anim, System.Action OnAnimEndCallback = null)
        {
            if (_spriteAnimPlayer == null) return false;
            _spriteAnimPlayer.Play(anim, OnAnimEndCallback);
            return true;
        }

        public bool PlayAnimFromFrame(EntityAnimation anim, int startFrame, System.Action OnAnimEndCallback = null)
        {
            if (_spriteAnimPlayer == null) return false;
            // The null argument fills the slot between the start frame and the end callback.
            _spriteAnimPlayer.Play(anim, startFrame, null, OnAnimEndCallback);
            return true;
        }

        public bool PlayAnimFromTime(EntityAnimation anim, float startTime, System.Action OnAnimEndCallback = null)
        {
            if (_spriteAnimPlayer == null) return false;

            _spriteAnimPlayer.Play(anim, startTime, null, OnAnimEndCallback);
            return true;
        }

        /// <summary>
        /// Advances the currently playing anim by a desired amount of frames
        /// </summary>
        /// <param name="frameCount"></param>
        public void AdvanceCurrentAnimFrames(int frameCount)
        {
            if (_spriteAnimPlayer != null)
            {
                _spriteAnimPlayer.AdvanceFrames(frameCount);
            }
        }

        /// <summary>
        /// Restarts the current animation from the beginning, if one is playing.
        /// </summary>
        public void RewindCurrentAnim()
        {
            if (_spriteAnimPlayer != null)
            {
                _spriteAnimPlayer.Rewind();
            }
        }

        /// <summary>
        /// Pauses the anim system, while still showing the current anim frame
        /// </summary>
        public void PauseCurrentAnim()
        {
            if (_spriteAnimPlayer != null)
            {
                _spriteAnimPlayer.Pause();
            }
        }

        /// <summary>
        /// Continues playing the anim system
        /// </summary>
        public void UnpauseCurrentAnim()
        {
            if (_spriteAnimPlayer != null)
            {
                _spriteAnimPlayer.Play();
            }
        }

        /// <summary>
        /// Stops and hides the anim.
        /// Next update will fall back on the default anim or sprite
        /// </summary>
        public void StopAllAnims()
        {
            if (_spriteAnimPlayer != null)
            {
                _spriteAnimPlayer.Stop();
            }
        }

        /// <summary>
        /// Drops the pending end-of-animation callback without stopping playback.
        /// </summary>
        public void ClearOnAnimEndCallback()
        {
            if (_spriteAnimPlayer != null)
            {
                _spriteAnimPlayer.ClearOnEndCallback();
            }
        }

        public string WorldObjectName
        {
            get => _worldObjectName;
            set => _worldObjectName = value;
        }
        /// <summary>
        /// The getter creates an empty list on first use. The setter copies the given items into
        /// this entity's own list instead of keeping the caller's list.
        /// </summary>
        public List<GameEntity> Alternatives { get => _alternatives == null ? _alternatives = new List<GameEntity>() : _alternatives; set
        {
                if (_alternatives == null) _alternatives = new List<GameEntity>(value);
                else { _alternatives.Clear(); _alternatives.AddRange(value); }
            }
        }
        public NamedValuesDictionary NamedValues => _namedValues == null ? _namedValues = new NamedValuesDictionary() : _namedValues;

        /// <summary>
        /// Looks up the InventoryHandler on this object once and caches it. The setter can replace
        /// it directly, and AddInventory creates one when needed.
        /// </summary>
        public InventoryHandler Inventory { get
            {
                if (_inventory == null)
                {
                    TryGetComponent(out _inventory);
                }
                return _inventory;
            } set => _inventory = value; }
        /// <summary>
        /// Recomputed on each read as the nearest LevelRoom among this object and its ancestors.
        /// </summary>
        public LevelRoom CurrentRoom => GetComponentInParent<LevelRoom>();
        public Vector3 Position => transform.position;
        /// <summary>
        /// Only the direct parent is checked; grandparent entities are not found.
        /// </summary>
        public GameEntity ParentEntity => transform.parent == null ? null : transform.parent.GetComponent<GameEntity>();

        public IEnumerable<Anchor> Anchors
        {
            get
            {
                if (_anchors == null)
                {
                    _anchors = CollectChildAnchors().ToList();
                }

                return _anchors;
            }
        }

        public string DefaultActionName { get => _defaultActionName; set => _defaultActionName = value; }
        /// <summary>
        /// Resolves the action handler lazily. A null or empty name, or no handler, gives false.
        /// Names match ignoring case.
        /// </summary>
        public bool HasAction(string actionName)
        {
            if (_actionHandler == null) _actionHandler = GetComponent<EntityActionHandler>();
            if (_actionHandler == null || string.IsNullOrEmpty(actionName)) return false;

            foreach (EntityAction action in _actionHandler.Actions)
            {
                if (action.ActionName.EqualsIgnoreCase(actionName))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Checks if the object has an action that is owned by the specified actor
        /// </summary>
        /// <param name="actorBrain"></param>
        /// <param name="actionName"></param>
        /// <returns>FALSE if no suitable action was found.</returns>
        public bool HasActorAction(ActorBrain actorBrain, string actionName)
        {
            if (_actionHandler == null) _actionHandler = GetComponent<EntityActionHandler>();
            if (_actionHandler == null || string.IsNullOrEmpty(actionName)) return false;
            // Without an actor brain, any action with this name counts, whoever owns it.
            if (actorBrain == null) return HasAction(actionName);

            return _actionHandler.GetActionByNameForActor(actionName, actorBrain) != null;
        }

        public EntityAction GetAction(string actionName)
        {
            // HasAction runs first, so _actionHandler is resolved before it is dereferenced. An
            // unknown name gives null.
            return HasAction(actionName) ? _actionHandler.GetActionByName(actionName) : null;
        }

        public EntityAction GetActionForActor(string actionName, ActorBrain actorBrain)
        {
            // The name must first exist for some actor (via HasAction); only then is the
            // actor-specific match looked up, which can still return null.
            return HasAction(actionName) ? _actionHandler.GetActionByNameForActor(actionName, actorBrain) : null;
        }

        public EntityAction GetActionByObjectAnim(string animName)
        {
            if (_actionHandler == null) _actionHandler = GetComponent<EntityActionHandler>();
            // Returns null when there is no handler or it has no actions, before the handler is
            // asked to match by object animation name.
            if (_actionHandler == null || _actionHandler.Actions.Count == 0) return null;

            return _actionHandler.GetActionByObjectAnimName(animName);
        }

        public int SpriteOrderLayer
        {
            // Reads -1 when there is no sprite player, and writes are ignored in that case.
            get => _spriteAnimPlayer == null ? -1 : _spriteAnimPlayer.SpriteOrderLayer;
            set
            {
                if (_spriteAnimPlayer != null)
                    _spriteAnimPlayer.SpriteOrderLayer = value;
            }
        }

        public EntityAnimation DefaultAnim => (_animSet != null && _animSet.Count > 0) ? _animSet[0] : null;
        public Sprite DefaultSprite => _spriteAnimPlayer == null ? null : _spriteAnimPlayer.DefaultSprite;
        /// <summary>
        /// The audio setup runs only while no AudioSource has been assigned yet; later set swaps
        /// keep the existing source.
        /// </summary>
        public EntityAnimSet AnimSet
        {
            get => _animSet;
            set
            {
                _animSet = value;
                if (_animAudioSource == null)
                    ConfigureAnimAudioSource();
            }
        }

        /// <summary>
        /// Offset is the bounds' minimum corner and Size its extent, both taken from _bounds.
        /// </summary>
        public Vector3 Offset => _bounds.min;
        public Vector3 Size => _bounds.size;

        /// <summary>
        /// Returns the first ClickRegion in hierarchy order. Inactive objects are searched only
        /// when includeInActive is true.
        /// </summary>
        public RegionHandler GetClickRegion(bool includeInActive = false)
        {
            // we iterate inside the stuff manually to get at the FIRST clickregion -- if there are multiple
            foreach (RegionHandler handler in GetComponentsInChildren<RegionHandler>(includeInActive))
            {
                if (handler.RegionType == RegionHandler.RegionTypeTag.ClickRegion)
                {
                    return handler;
                }
            }
            return null;
        }

        /// <summary>
        /// A hot region must not be marked InfoProviderOnly; GetInfoRegion picks the HotRegion
        /// handlers that are marked.
        /// </summary>
        public RegionHandler GetHotRegion(bool includeInActive = false)
        {
            // we iterate inside the stuff manually to get at the FIRST hotregion -- if there are multiple
            foreach (RegionHandler handler in GetComponentsInChildren<RegionHandler>(includeInActive))
            {
                if (!handler.InfoProviderOnly && handler.RegionType == RegionHandler.RegionTypeTag.HotRegion)
                {
                    return handler;
                }
            }
            return null;
        }

        public RegionHandler GetInfoRegion(bool includeInActive = false)
        {
            // we iterate inside the stuff manually to get at the FIRST inforegion -- if there are multiple
            foreach (RegionHandler handler in GetComponentsInChildren<RegionHandler>(includeInActive))
            {
                if (handler.InfoProviderOnly && handler.RegionType == RegionHandler.RegionTypeTag.HotRegion)
                {
                    return handler;
                }
            }
            return null;
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// The order matters: the class is reset and the sprite player resolved before Initialize
        /// runs. The hidden state is set last, without firing an event.
        /// </summary>
        protected virtual void Awake()
        {
            _class = ObjectClass.Unspecified;

            if (_spriteAnimPlayer == null)
            {
                _spriteAnimPlayer = GetComponentInChildren<SpriteAnimPlayer>();
            }

            Initialize();

            _isHidden = false;
        }

        /// <summary>
        /// Runs after every Awake, so the room reflects the hierarchy after setup. The default
        /// animation starts only if the entity is not hidden and nothing else has started an
        /// animation since Awake.
        /// </summary>
        protected virtual void Start()
        {
            _initialRoom = CurrentRoom;

            if (!IsHidden && CurrentAnim == null)
            {
                LoadDefaultAnimation();
            }
        }

        /// <summary>
        /// Resolves the entities at startup.
        /// </summary>
        private void Initialize()
        {
            // Each cached component is looked up only if not already set, so values assigned
            // before Awake are kept.
            if (_animAudioSource == null)
            {
                _animAudioSource = GetComponent<AudioSource>();
            }
            if (_spriteAnimPlayer == null)
            {
                _spriteAnimPlayer = GetComponentInChildren<SpriteAnimPlayer>();
            }
            if (_actionHandler == null)
            {
                _actionHandler = GetComponent<EntityActionHandler>();
            }
            if (_inventory == null)
            {
                _inventory = GetComponent<InventoryHandler>();
            }
            if (_anchors == null)
            {
                CollectChildAnchors();
            }
            if (descriptionHandler == null)
            {
                descriptionHandler = GetComponent<DescriptionHandler>();
            }

            // set a tutorial
            if (GetFlag(EntityFlag.MiniGame))
            {
                // A MiniGame entity with a MiniGameHandler gets its tutorial from the minigame
                // type, replacing any serialized choice, and the method returns. Unknown types
                // give None.
                if (TryGetComponent(out MiniGameHandler handler))
                {
                    switch (handler.GetMiniGameType())
                    {
                        case MiniGameType.TrickMiniGame:
                            _tutorial = TutorialID.MinigameDexterity;
                            break;
                        case MiniGameType.SearchMiniGame:
                            _tutorial = TutorialID.MinigameSearch;
                            break;
                        case MiniGameType.HideMiniGame:
                            _tutorial = TutorialID.MinigameHide;
                            break;
                        default:
                            _tutorial = TutorialID.None;
                            break;
                    }
                    return;
                }
                // A MiniGame entity without a handler keeps a serialized tutorial. Only when it is
                // None does the code fall back to Container, then Hide.
                if (_tutorial == TutorialID.None)
                {
                    if (IsContainer && !GetFlag(EntityFlag.AutoTake))
                    {
                        _tutorial = TutorialID.Container;
                        return;
                    }
                    if (IsHideout)
                    {
                        _tutorial = TutorialID.Hide;
                        return;
                    }
                }
            }
            else
            {
                // Non-minigame entities are always reassigned when they qualify, so a serialized
                // tutorial is replaced. For example, a Container without AutoTake gets the
                // Container tutorial even if another one was set. Containers take priority over
                // hideouts.
                if (IsContainer && !GetFlag(EntityFlag.AutoTake))
                {
                    _tutorial = TutorialID.Container;
                }
                else if (IsHideout)
                {
                    _tutorial = TutorialID.Hide;
                }
            }
        }

        /// <summary>
        /// Adapts and calculates an anchoring point in the world for the entity.
        /// </summary>
        public Anchor GetProgressAnchorByTargetName(string targetName) => GetAnchorByTargetName(Anchor.CreateTargetName(targetName, "progressbar"));
        public Anchor GetInAnchorByTargetName(string targetName) => GetAnchorByTargetName(Anchor.CreateTargetName(targetName, AnchorType.In));
        public Anchor GetOutAnchorByTargetName(string targetName) => GetAnchorByTargetName(Anchor.CreateTargetName(targetName, AnchorType.Out));

        /// <summary>
        /// Returns the first anchor whose target name matches ignoring case, or null for an empty
        /// name or no match.
        /// </summary>
        public Anchor GetAnchorByTargetName(string targetName)
        {
            if (string.IsNullOrEmpty(targetName)) return null;

            foreach (Anchor anchor in Anchors)
            {
                if (anchor.TargetName.EqualsIgnoreCase(targetName))
                {
                    return anchor;
                }
            }

            return null;
        }

        /// <summary>
        /// Falls back to the entity's own transform when no anchor matches; only an empty name
        /// returns null.
        /// </summary>
        public Transform GetAnchorOrEntityTransform(string targetName)
        {
            if (string.IsNullOrEmpty(targetName)) return null;

            foreach (Anchor anchor in Anchors)
            {
                if (anchor.TargetName.EqualsIgnoreCase(targetName))
                {
                    return anchor.transform;
                }
            }

            return this.transform;
        }
        /// <summary>
        /// Falls back to the entity's own position when no anchor matches the name.
        /// </summary>
        public Vector3 GetAnchorOrEntityPositionByTargetName(string targetName)
        {
            var anchor = GetAnchorByTargetName(targetName);
            return anchor != null ? anchor.Position : Position;
        }

        /// <summary>
        /// Prefix match, ignoring case: "door" matches anchors named "Door" and "doorway". The
        /// result is a new list in anchor order.
        /// </summary>
        public List<Anchor> GetAnchorsForTargetName(string targetName)
        {
            List<Anchor> anchors = new List<Anchor>();
            foreach (Anchor anchor in Anchors)
            {
                if(anchor.TargetName.StartsWith(targetName, System.StringComparison.InvariantCultureIgnoreCase))
                {
                    anchors.Add(anchor);
                }
            }
            return anchors;
        }

        /// <summary>
        /// Internal refresh to prevent inconsistencies. Finds all new child anchors if there are any available.
        /// </summary>
        /// <returns></returns>
        private IEnumerable<Anchor> CollectChildAnchors()
        {
            return GetComponentsInChildren<Anchor>(true);
        }

        /// <summary>
        /// Does nothing without an animation set or while it is empty. An AudioSource is prepared
        /// only if at least one animation has sound triggers. It reuses an existing source,
        /// otherwise adds one.
        /// </summary>
        private void ConfigureAnimAudioSource(bool force = false)
        {
            if (_animSet == null || (_animSet.Count <= 0 && !force))
                return;

            bool needsAudio = false;
            for (int i = 0; i < _animSet.Count; i++)
            {
                if (_animSet[i].HasSoundTriggers)
                {
                    needsAudio = true;
                    break;
                }
            }

            if (needsAudio)
            {
                // Set up audio source
                _animAudioSource = GetComponent<AudioSource>();
                if (_animAudioSource == null)
                {
                    _animAudioSource = gameObject.AddComponent<AudioSource>();
                }
                _animAudioSource.playOnAwake = false;
                // Fully 3D with no pitch shift: full volume within 0.9 units, fading to silence at
                // 8 units, routed through the game's SFX mixer.
                _animAudioSource.spatialBlend = 1f;        // Fully spatial 3D
                _animAudioSource.dopplerLevel = 0f;        // No doppler
                _animAudioSource.minDistance = 0.9f;        // Full volume within ~0.9 world units
                _animAudioSource.maxDistance = 8f;           // Silent beyond 8 units
                _animAudioSource.outputAudioMixerGroup = GameAudioPlayer.SfxMixer;

                // Hook up the animation event handler
                if (_spriteAnimPlayer != null)
                {
                    // The AnimEventHandler sits on the sprite player's object and is given this
                    // source. That is how sound triggers in animations reach the speaker.
                    AnimEventHandler sae = _spriteAnimPlayer.GetComponent<AnimEventHandler>();
                    if (sae == null)
                    {
                        sae = _spriteAnimPlayer.gameObject.AddComponent<AnimEventHandler>();
                    }
                    sae.AudioSource = _animAudioSource;
                }
            }
        }

        private void HandleRegionTriggered(RegionHandler handler, Collider2D otherCol)
        {
            // Only writes a debug log line with the entity and region type.
            Debug.LogFormat("Hello Trigger: {0} / {1}", handler.Entity.name, handler.RegionType);
        }

        /// <summary>
        /// Does nothing if the room is unchanged. The position is first taken relative to the old
        /// room, or to the level origin when there is no room. The entity is then reparented to the
        /// new room, or to the level when the target is null.
        /// </summary>
        public void SetCurrentRoom(LevelRoom targetRoom, bool keepRoomRelativePosition = false, bool refreshHotRegions = false)
        {
            if (targetRoom != CurrentRoom)
            {
                var oldPos = transform.position;

                if (CurrentRoom != null)
                    oldPos -= CurrentRoom.Position;
                else
                    oldPos -= LogicController.Instance.CurrentLevel.Origin;

                Transform newParent = targetRoom != null ? targetRoom.transform : LogicController.Instance.CurrentLevel.transform;
                transform.SetParent(newParent);

                // Without this flag, SetParent keeps the world position. With it, the old offset
                // becomes the local position: at (12,3,0) in a room at (10,0,0), the offset
                // (2,3,0) becomes the local position under the new parent.
                if (keepRoomRelativePosition)
                {
                    transform.localPosition = oldPos;
                }

                // Runs only on request and only when moving into a room.
                if (refreshHotRegions && targetRoom != null)
                {
                    targetRoom.RefreshHotRegions();
                }
            }
        }
        public void SetPosition(Vector3 newPosition) => transform.position = newPosition;

        public void SetParentEntity(GameEntity targetEntity, bool allowSameRoomOnly = true)
        {
            // Falls back to the current room's transform, or the level's when there is no room,
            // when there is no target, or when the target sits in another room while
            // allowSameRoomOnly is set.
            if (targetEntity == null || (allowSameRoomOnly && targetEntity.CurrentRoom != CurrentRoom))
            {
                transform.SetParent(CurrentRoom != null ? CurrentRoom.transform : LogicController.Instance.CurrentLevel.transform);
            }
            else
            {
                transform.SetParent(targetEntity.transform);
            }
        }

        /// <summary>
        /// Reuses an existing InventoryHandler or adds one, and caches it either way, so repeated
        /// calls never add a second one.
        /// </summary>
        public InventoryHandler AddInventory()
        {
            InventoryHandler inv = GetComponent<InventoryHandler>();
            if (inv == null)
            {
                inv = gameObject.AddComponent<InventoryHandler>();
            }
            _inventory = inv;

            return inv;
        }

        public void SetFlag(EntityFlag flag, bool value)
        {
            // Sets or clears every bit of the given flag, leaving the others unchanged.
            if (value) _flags |= flag;
            else _flags &= ~flag;
        }

        /// <summary>
        /// True only when all bits of the given flag are set, so a combined mask needs every part.
        /// </summary>
        public bool GetFlag(EntityFlag flag) => (_flags & flag) == flag;

        /// <summary>
        /// True if any argument is fully set, using the same all-bits test as GetFlag; no arguments
        /// gives false.
        /// </summary>
        public bool GetFlagAny(params EntityFlag[] flags)
        {
            foreach (EntityFlag flag in flags)
            {
                if ((_flags & flag) == flag)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Adds a DescriptionHandler when none is found. It then overwrites the record's logic name
        /// with this entity's world object name.
        /// </summary>
        public void SetDescription(DescriptionRecord newDescription)
        {
            if (Description == null)
            {
                descriptionHandler = gameObject.AddComponent<DescriptionHandler>();
            }
            descriptionHandler.SetDescription(newDescription);
            descriptionHandler.Description.SetLogicName(_worldObjectName);
        }

        public void SetDefaultSprite(Sprite newDefaultSprite)
        {
            if (_spriteAnimPlayer != null)
            {
                _spriteAnimPlayer.SetDefaultSprite(newDefaultSprite);
            }
        }
        /// <summary>
        /// Finds the set's animation with the same name, ignoring case, and moves it to index 0.
        /// For example, [idle, walk, open] with "Open" becomes [open, idle, walk]. A name not in
        /// the set leaves the order alone; the player then receives whatever is first.
        /// </summary>
        public void SetDefaultAnimation(EntityAnimation newDefaultAnim)
        {
            if (newDefaultAnim != null && (_animSet != null))
            {
                int defIndex = -1;
                for (int i = 0; i < _animSet.Count; i++)
                {
                    if (_animSet[i].Name.EqualsIgnoreCase(newDefaultAnim.Name))
                    {
                        defIndex = i;
                        break;
                    }
                }
                // An index of 0 is already the default, and -1 means not found; both leave the set
                // untouched.
                if(defIndex > 0)
                {
                    EntityAnimation old = _animSet[defIndex];
                    _animSet.RemoveAt(defIndex);
                    _animSet.Insert(0, old);
                }
            }

            if (_spriteAnimPlayer != null)
            {
                _spriteAnimPlayer.SetDefaultAnim(DefaultAnim);
            }
        }
        /// <summary>
        /// Plays index 0 of the set, optionally paused on its first frame. It needs both a sprite
        /// player and a non-empty set.
        /// </summary>
        public void LoadDefaultAnimation(bool paused = false)
        {
            if (_spriteAnimPlayer != null && DefaultAnim != null)
            {
                _spriteAnimPlayer.Play(DefaultAnim, paused);
            }
        }
        #endregion Methods
        /// <summary>
        /// Keys ignore case under the invariant culture, so "Speed" and "speed" address the same
        /// value.
        /// </summary>
        [System.Serializable]
        public class NamedValuesDictionary : SerializableDictionaryEx<string, float>
        {
            public NamedValuesDictionary() : base(StringComparer.InvariantCultureIgnoreCase)
            {
            }
        }

        /// <summary>
        /// Awake resets the _class field to Unspecified.
        /// </summary>
        public enum ObjectClass
        {
            Unspecified,
            Item,
            Portal,
            Actor,
            Unknown
        }
    }
}
