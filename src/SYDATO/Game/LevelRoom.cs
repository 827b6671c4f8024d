using SYDATO.Game.Logic;
using SmartLocalization;
using System.Collections.Generic;
using UnityEngine;

namespace SYDATO.Game
{
    public class LevelRoom : NonVisualBase, ITriggerSubject, IFocusable, ICombinable, IDescribable
    {
        #region Constants

        public const string RoomBoundsLayerName = "RoomBounds";

        public const string NodeNamePrefix = "room_";

        public static readonly Vector2 DefaultRoomSize = new Vector2(1900, 1424);

        #endregion

        #region Member Props

        public string RoomName { get { return _roomName; } set { _roomName = value; } }

        public DescriptionRecord Description
        {
            get
            {
                if(null == descriptionHandler)
                {
                    descriptionHandler = GetComponent<DescriptionHandler>();
                }

                return null != descriptionHandler ? descriptionHandler.Description : null;
            }
        }

        public Vector3 Size {  get { return _size; } set { _size = value; } }

        public Vector3 Position { get { return transform.position; } }

        public SimplePath RoomPath { get { return _worldRelativePath; } }

        public LevelRoot Level { get { return _level; } }

        /// <summary>
        /// All room regions, including walls.
        /// </summary>
        public List<RoomRegion> RoomRegions { get { return _roomRegions; } }


        public Transform Transform { get { return transform; } }

        #region IFocusable

        public bool IsFocused
        {
            get { return _focusAnchor != null ? _focusAnchor.IsFocused : _isFocusedBacking; }
            set
            {
                if (null != _focusAnchor)
                {
                    _focusAnchor.IsFocused = value;
                }
                else
                {
                    _isFocusedBacking = value;
                }
            }
        }

        public Vector3 FocusCenter
        {
            get
            {
                // if anchor defined, directly use that
                if (null != _focusAnchor)
                {
                    return _focusAnchor.Position;
                }
                else if (UseBottomLeftOrigin)
                {
                    return Position + (Size / 2f); 
                }
                else
                {
                    var p = Size;
                    p.y *= -1;
                    return Position + (p / 2f);
                }
            }
        }

        public Anchor FocusAnchor {  get { return _focusAnchor; } }

        #endregion

        /// <summary>
        /// Gets game state dependent property, true if there are at least one enemy in the room not yet neutralized/defeated
        /// </summary>
        public bool HasSleepingEnemy { get; set; }

        #endregion

        #region ILogicEntity

        public virtual string GetLogicName()
        {
            return _roomName;
        }

        public virtual string GetLevelName()
        {
            return null != _level ? _level.LevelName : string.Empty;
        }
   
        #endregion

        #region public / internal methods

        /// <summary>Returns all known room entities.</summary>
        /// <param name="includeInActive">including inactive ones</param>
        /// <returns>Entity list. List has no value elements.</returns>
        public List<GameEntity> GetEntities(bool includeInActive = true)
        {
            List<GameEntity> rv = new List<GameEntity>();
            GetComponentsInChildren(includeInActive, rv);

            return rv;
        }

        /// <summary>Returns all known room actors. Actors are subset of entities in general.</summary>
        /// <param name="includeInActive">including inactive ones</param>
        /// <returns>Actor list. List has no value elements.</returns>
        public List<Actor> GetActors(bool includeInActive = true)
        {
            List<Actor> rv = new List<Actor>();
            GetComponentsInChildren(includeInActive, rv);

            return rv;
        }

        /// <summary>Returns all known room items. Items are subset of entities in general.</summary>
        /// <param name="includeInActive">including inactive ones</param>
        /// <returns>Item list. List has no value elements.</returns>
        public List<Item> GetItems(bool includeInActive = true)
        {
            List<Item> rv = new List<Item>();
            GetComponentsInChildren(includeInActive, rv);

            return rv;
        }

        /// <summary>Returns all known room portals. Portals are subsets of entities too.</summary>
        /// <param name="includeInActive">including inactive ones</param>
        /// <returns>Portal list. List has no value elements.</returns>
        public List<Portal> GetPortals(bool includeInActive = true)
        {
            List<Portal> rv = new List<Portal>();
            GetComponentsInChildren(includeInActive, rv);

            return rv;
        }

        public Portal GetFirstDirectPortalToRoom(LevelRoom targetRoom)
        {

            var portals = GetPortals(includeInActive: false);
            foreach (var p in portals)
            {
                if (p.TargetRoom == targetRoom)
                    return p;
            }

            return null;           
        }


        /// <summary>
        /// Simply checks if the position is inside one of the room regions
        /// </summary>
        public bool IsInsideRoomBounds(Vector3 position, bool ignoreWalls = true)
        {
            if (null == _roomRegions || _roomRegions.Count == 0)
            {
                return false;
            }

            Vector2 roomPos2d = Position;

            if (null != _level)
            {
                roomPos2d += (Vector2)_level.Origin;
            }

            bool hasWalkableRegion = false;
            foreach (var roomRegion in _roomRegions)
            {
                if (ignoreWalls && roomRegion.IsWall)
                    continue;

                if(!roomRegion.IsWall)
                {
                    hasWalkableRegion = true;
                }

                var rect = roomRegion.RegionRect;
                rect.position += roomPos2d;

                if (rect.Contains(position))
                    return true;
            }

            // without any walkable region the position counts as inside
            return !hasWalkableRegion;
        }

        /// <summary>
        /// Simply checks if the position is inside a floor region
        /// </summary>
        /// <param name="position">Position in world space coordinates</param>
        public bool IsInsideFloorRegion(Vector3 position, GameEntity ignoredEntity)
        {
            if (_ignoreRoomRegions || null == _roomRegions || _roomRegions.Count == 0)
            {
                return true;
            }

            Vector2 roomPos2d = Position;

            if (null != _level)
            {
                roomPos2d += (Vector2)_level.Origin;
            }

            foreach (var roomRegion in _roomRegions)
            {
                var rect = roomRegion.RegionRect;

                // GetRoomRegionCenter compat
                rect.position += roomPos2d;

                if (rect.Contains(position))
                {
                    if (null == ignoredEntity
                        || (null != roomRegion.AllowedEntities && roomRegion.AllowedEntities.Contains(ignoredEntity)))
                    { 
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Get the center of a specific room region
        /// </summary>
        /// <param name="region">Region, can be null to get room center.</param>
        public Vector3 GetRoomRegionCenter(RoomRegion region)
        {
            if (null != region)
            {
                Rect rect = region.RegionRect;
                var y = UseBottomLeftOrigin ? rect.size.y / 2 : -rect.size.y / 2;

                // compute absolute world position
                var rv = Position + new Vector3(rect.size.x / 2, y) + (Vector3)rect.position;

                return rv;
            }

            return Position + (UseBottomLeftOrigin ? Size / 2 : new Vector3(Size.x, -Size.y) / 2);
        }

        /// <summary>
        /// Returns the region for the specific position. Returned region can be null, if position is not inside any specific region.
        /// </summary>
        /// <param name="position">Position must be in world coordinates.</param>
        public RoomRegion GetRoomRegionFromPosition(Vector3 position, bool ignoreWalls = true)
        {
            RoomRegion rv = null;

            if (null == _roomRegions && _roomRegions.Count == 0)
                return null;

            Vector2 roomPos2d = Position;

            if (null != _level)
            {
                roomPos2d += (Vector2)_level.Origin;
            }

            foreach (var roomRegion in _roomRegions)
            {
                if (ignoreWalls && roomRegion.IsWall)
                    continue;

                var rect = roomRegion.RegionRect;
                rect.position += roomPos2d;

                if (rect.Contains(position))
                {
                    rv = roomRegion;
                    break;
                }
            }

            return rv;
        }


        /// <summary>
        /// Updates the internal hot region list. Useful if regions are created on-demand only.
        /// </summary>
        /// <returns>true if list of hot regions were modified</returns>
        public bool RefreshHotRegions()
        {
            if (null == hotRegions)
            {
                hotRegions = new List<RegionHandler>();
            }

            var itemCount = hotRegions.Count;
            GetComponentsInChildren(true, hotRegions);

            // remove non-hotregions...
            for (int i = hotRegions.Count - 1; i >= 0; i--)
            {
                if (hotRegions[i].RegionType != RegionHandler.RegionTypeTag.HotRegion)
                {
                    hotRegions.RemoveAt(i);
                }
            }

            return itemCount != hotRegions.Count;
        }

        /// <summary>
        /// Returns hot region / entity for the target position. There could be more than one RegionHandler entities,
        /// even a region and a region are overlapping (e.g. parts of region and an item on a table).
        /// </summary>
        public GameEntity GetRegionEntityFromPosition(Vector3 position, RegionHandler.RegionTypeTag regionType)
        {
            if (regionType == RegionHandler.RegionTypeTag.HotRegion)
            {
                if (null != hotRegions)
                {
                    foreach (var hotRegion in hotRegions)
                    {
                        if (hotRegion.IsInsideRegion(position))
                        {
                            return hotRegion.Entity;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the first actor overlapping the target data, which gets checked by an offsetted position (world position).
        /// </summary>
        /// <param name="worldPos">Position in world space, not entity or room relative position.</param>
        /// <param name="tolerance">Tolerance in world space, default value is a value slightly larger than a reasonable actor bounds need to be (implicit)</param>
        /// <param name="ignoredActor">Actor in this parameter won't get tested and considered for collsion at all</param>
        public Actor GetBlockingActor(Vector3 worldPos, Vector3 tolerance, GameEntity ignoredActor = null)
        {
            var actors = GetActors(false);

            // return first collided actor
            foreach (var actor in actors)
            {
                if (actor == ignoredActor)
                    continue;

                // ignore actors whom are not root - e.g. won't check collision against dickman head
                if (null != actor.ParentEntity)
                    continue;

                Vector3 actorPos = actor.Position;

                if (worldPos.x + tolerance.x > actorPos.x && worldPos.x - tolerance.x < actorPos.x &&
                    worldPos.y + tolerance.y > actorPos.y && worldPos.y - tolerance.y < actorPos.y)
                {
                    return actor;
                }
            }
    
            return null;
        }

        /// <summary>
        /// Returns true if target position is outside the floor regions or blocked by an actor
        /// </summary>
        /// <param name="roomPos">Room position, do not provide world position!</param>
        /// <param name="tolerance">Actor tolerance, actor bounds check</param>
        /// <param name="ignoredActor">Actor which should be ignore in all hittests</param>
        public bool IsPositionOccupied(Vector3 roomPos, Vector3 tolerance, GameEntity ignoredActor = null)
        {
            if (false == IsInsideFloorRegion(roomPos, ignoredActor))
                return true;

            return GetBlockingActor(roomPos, tolerance, ignoredActor) != null;
        }


        /// <summary>
        /// Overrides current anchor (if new anchor is assigned), or
        /// destroys existing focus anchor
        /// </summary>
        public void SetFocusAnchor(Anchor newAnchor, bool updateExisting = true)
        {
            // destroy existing anchor
            if (null != _focusAnchor)
            {
                if(updateExisting && null != newAnchor)
                {
                    _focusAnchor.Position = newAnchor.Position;
                    _focusAnchor.TargetName = newAnchor.TargetName;
                    _focusAnchor.IsFocused = newAnchor.IsFocused;
                    return;
                }
                else
                {
                    Destroy(_focusAnchor);
                }
            }

            _focusAnchor = newAnchor;
        }

        /// <summary>
        /// Creates a focus anchor if not already existing...
        /// </summary>
        public Anchor CreateFocusAnchor(bool useRoomRegionCenters = true)
        {
            if (null == _focusAnchor)
            {
                // fallback in case we don't have a padding/anchor
                Vector3 focusCenter = FocusCenter;

                // use center of region center bounds if we're using a smaller sub region
                if (useRoomRegionCenters && null != _roomRegions && _roomRegions.Count > 0)
                {
                    Vector2 roomPos2d = new Vector2(Position.x, Position.y);
                    Bounds bounds = new Bounds(roomPos2d + _roomRegions[0].RegionRect.center, _roomRegions[0].RegionRect.size);

                    foreach (var roomRegion in _roomRegions)
                    {
                        var rect = roomRegion.RegionRect;
                        bounds.Encapsulate(new Bounds(roomPos2d + (Vector2)rect.center, rect.size));
                    }

                    focusCenter = bounds.center;
                }

                _focusAnchor = Anchor.Create(Anchor.CreateTargetName(_roomName, "focus"), transform);
                _focusAnchor.transform.SetAsFirstSibling();
                _focusAnchor.Position = focusCenter;
            }

            return _focusAnchor;
        }

        #endregion

        #region Inspector fields


        [SYDATO.Core.ReadOnly] [SerializeField] string _roomName = "<Unnamed Room>";
        [SYDATO.Core.ReadOnly] [SerializeField] protected bool _ignoreRoomRegions = true;


        /// can be defined optionally 
        [SerializeField] protected SimplePath _roomRelativePath;

        /// can be defined optionally, instead of room size (for more complex cover setup)
        [SerializeField] protected List<RoomRegion> _roomRegions;

        [Header("TrickCam Related")]
        /// each room can have an anchor instead of center of the room
        [SerializeField] private Anchor _focusAnchor;

        [HideInInspector] [SerializeField] Vector3 _size = DefaultRoomSize;

        // derived from parent
        [HideInInspector]
        public bool UseBottomLeftOrigin = false;

        #endregion


        #region MonoBehaviour Methods

        protected virtual void Awake()
        {
            if (null == _roomRegions)
            {
                _roomRegions = new List<RoomRegion>();
            }

            _level = GetComponentInParent<LevelRoot>();

            if (null != _roomRelativePath)
            {
                _worldRelativePath = new SimplePath(Position + _roomRelativePath.Begin, Position + _roomRelativePath.End);
            }
            else
            {
                _worldRelativePath = null;
            }

            RefreshHotRegions();

            foreach (var p in GetComponentsInChildren<Portal>(includeInactive: true))
            {
                if (!p.GetFlagAny(EntityFlag.ToBack, EntityFlag.ToFront, EntityFlag.ToLeft, EntityFlag.ToRight))
                {
                    Debug.LogErrorFormat("Portal '{0}' ( LevelRoom '{1}' ): missing direction flag assignment...", p.name, _roomName);
                }
            }

            descriptionHandler = GetComponent<DescriptionHandler>();
        }

        protected void OnEnable()
        {
            if (SmartLocalization.LanguageManager.HasInstance)
            {
                if(null != _level && _level.IsHouseLevel)
                {
                    SmartLocalization.LanguageManager.Instance.OnChangeLanguage -= HandleLanguageChanged;
                    SmartLocalization.LanguageManager.Instance.OnChangeLanguage += HandleLanguageChanged;
                }
            }
        }

        protected void OnDisable()
        {
            if (SmartLocalization.LanguageManager.HasInstance)
            {
                SmartLocalization.LanguageManager.Instance.OnChangeLanguage -= HandleLanguageChanged;
            }
        }

        void Start()
        {
            if (LogicController.Instance.IsMouseControlled)
            {
                RoomClickRegion.Create(this);
            }

            HandleLanguageChanged(LanguageManager.Instance);
        }

        #endregion

        #region Mouse Control Driven

        public bool AllowFloorCombine { get { return null != _floorEntity && _floorEntity.IsActiveInWorld; } }

        // lazy load
        public Floor FloorEntity
        {
            get
            {
                if(null == _floorEntity && null != _level && _level.IsHouseLevel)
                {
                    _floorEntity = GetComponentInChildren<Floor>(true);
                }

                return _floorEntity;
            }
        }

        public string FloorPrettyName { get { return _floorPrettyName; } }

        #endregion

        #region Privates / Encapsulation

        protected DescriptionHandler descriptionHandler;

        LevelRoot _level;
        SimplePath _worldRelativePath;
        List<RegionHandler> hotRegions;

        bool _isFocusedBacking;

        Floor _floorEntity;
        string _floorPrettyName;

        static Color gizmoColor = Color.blue;

        #endregion


        void HandleLanguageChanged(LanguageManager lMgr)
        {
            // lookup floor name
            if( null != FloorEntity)
            {
                _floorPrettyName = _floorEntity.Description.PrettyName;
                if(string.IsNullOrEmpty(_floorPrettyName))
                {
                    string logicKey = Localization.LocalizedKeyProvider.ToLevelKey(_level.LevelName, "NAME", "floor");
                    if(lMgr.HasKey(logicKey))
                    {
                        _floorPrettyName = lMgr.GetTextValue(logicKey);
                    }
                    else
                    {
                        _floorPrettyName = string.Empty;
                    }
                }
            }
        }
    }
}
