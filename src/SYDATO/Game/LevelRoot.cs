/*
 * Root component of a level: it holds the background sprite, description, audio and inventory
 * data, and finds the rooms among its children. Awake records whether the object was active and
 * then deactivates it, so OnEnable and Start run only once other code reactivates it. OnEnable
 * relocalizes and subscribes to language changes. Start caches the LevelBrain and sprite renderer,
 * assigns the background sprite and makes sure LevelData exists and is validated. On each language
 * change the level description, each child description and each inventory item are localized under
 * the upper-cased level name.
 */
using SYDATO.Core;
using SYDATO.Game.Localization;
using SYDATO.Game.Logic;
using SmartLocalization;
using System.Collections.Generic;
using UnityEngine;

namespace SYDATO.Game
{
    public sealed class LevelRoot : MonoBehaviour, IDescribable, ILocalizable
    {
        #region Additional Legacy Assets

        public const float LegacyPixel2WorldFactor = 0.02f;

        #endregion

        #region Member Props

        // specified in editor attribuets after setup

        public Sprite BackgroundSprite {
            get { return _backgroundSprite; }
            set
            {
                if(null == spriteRenderer)
                {           
                    spriteRenderer = GetSpriteRenderer(); 
                }

                // Assigns to both the cache and the renderer, so UseBottomLeftOrigin sees the new
                // sprite either way.
                _backgroundSprite = spriteRenderer.sprite = value;
            }
        }

        public Material BackgroundMaterial
        {
            // Returns null until the renderer has been cached by Start or by one of the setters.
            get { return null != spriteRenderer ? spriteRenderer.material : null; }
            set
            {
                if (null == spriteRenderer)
                {
                    spriteRenderer = GetSpriteRenderer();
                }

                spriteRenderer.material = value;
            }
        }


        public Vector3 Size { get; set; }

        public Vector3 Origin
        {
            get
            {
                return transform.position;
            }
        }

        public Bounds Bounds
        {
            get
            {
                // Fetched fresh on each call, which adds a SpriteRenderer if none exists yet.
                SpriteRenderer radiusRenderer = GetSpriteRenderer();
                return radiusRenderer.bounds;
            }
        }


        public string LevelName { get { return _levelName; } set { _levelName = value; } }

        /// <summary>
        /// Removes every occurrence, e.g. "level_attic" gives "attic".
        /// </summary>
        public string LevelNameShort { get { return _levelName.Replace("level_", string.Empty); } }

        public DescriptionRecord Description
        {
            get
            {
                if (null == descriptionHandler)
                {
                    descriptionHandler = GetComponent<DescriptionHandler>();
                }

                return null != descriptionHandler ? descriptionHandler.Description : null;
            }
        }

        public LevelAudioSet AudioSet { get { return _audioSet; } set { _audioSet = value; } }

        public DescriptionSet DescriptionSet { get { return _descriptionSet; } set { _descriptionSet = value; } }

        public LevelData LevelData { get { return _levelData; } }


        public List<LevelRoom> Rooms
        {
            get
            {
                // Collected once, inactive rooms included; rooms added to the hierarchy later are
                // not picked up.
                if (null == _rooms)
                {
                    _rooms = new List<LevelRoom>();
                    GetComponentsInChildren<LevelRoom>(includeInactive: true, _rooms);
                }

                return _rooms;
            }
        }


        // see Floor -> GetOriginInLevelUnits
        public bool UseBottomLeftOrigin
        {
            get
            {
                // A pivot of (0,0) is the sprite's bottom-left corner. The renderer's current
                // sprite wins, the serialized sprite is the fallback, and with neither the result
                // is false.
                return null != spriteRenderer && null != spriteRenderer.sprite ?
                    spriteRenderer.sprite.pivot == Vector2.zero
                    :
                    _backgroundSprite != null ? (_backgroundSprite.pivot == Vector2.zero) : false;
            }
        }

        /// <summary>
        /// Returns true if this level is detected as the one of the main house (i.e. for the current episode, this is ANC ownership)
        /// </summary>
        public bool IsHouseLevel
        {
            get
            {
                // Scans Rooms on every access for a room named "anc".
                foreach( LevelRoom r in Rooms)
                {
                    if (r.RoomName.EqualsIgnoreCase("anc"))
                        return true;
                }

                return false;
            }
        }

        #endregion

        #region Impl. IDataRecord

        public string GetLogicName()
        {
            return LevelName;
        }

        public string GetLevelName()
        {
            return LevelName;
        }

        #endregion

        #region Impl. ILocalizable

        /// <summary>
        /// Key for every localization lookup of this level, e.g. "level_attic" becomes
        /// "LEVEL_ATTIC".
        /// </summary>
        public string LocalizedKey { get { return LevelName.ToUpperInvariant(); } }

        #endregion

        #region Public Methods

        public void SetSortingLayer(int sortingLayerID, int sortingOrder)
        {
            // Does nothing while no renderer is cached, i.e. before Start or a background setter.
            if(null != spriteRenderer)
            {
                spriteRenderer.sortingLayerID = sortingLayerID;
                spriteRenderer.sortingOrder = sortingOrder;
            }
        }

        public LevelRoom GetRoomByName(string roomName)
        {
            // Null or empty names return null without a scan; otherwise the first matching room
            // wins.
            if (string.IsNullOrEmpty(roomName))
                return null;

            foreach(var room in Rooms)
            {
                if (room.RoomName.EqualsIgnoreCase(roomName))
                    return room;
            }

            return null;
        }

        /// <summary>
        /// Searches for a level root in the loaded scene and returns first found one, or null.
        /// </summary>
        public static LevelRoot FindFirst()
        {
            LevelRoot first = null;
            // FindObjectsOfTypeAll also returns inactive objects, so the first item is kept as the
            // fallback when none is active and enabled.
            var levelrootItems = Resources.FindObjectsOfTypeAll<LevelRoot>();

            foreach(var item in levelrootItems)
            {
                if (null == first)
                {
                    first = item;
                }

                // prefer active ones...
                if (null != item && item.isActiveAndEnabled)
                {
                    return item;
                }
            }

            return first;
        }

        #endregion


        /// <summary>
        /// Whether to activate when level load finished.
        /// </summary>
        public bool ShouldActivate { get { return shouldActivate; } }

        /// <summary>
        /// Original path where the level root was defined. Used for editor tasks.
        /// </summary>
        public string SourceScenePath { get { return _sourceScenePath; } }

        public LevelBrain LevelBrain { get { return _levelBrain; } }

        #region Private Data

        [SerializeField] string _levelName = "<Unamed Level>";

        // required
        [SerializeField] Sprite _backgroundSprite;
        [SerializeField] DescriptionSet _descriptionSet;
        [SerializeField] LevelAudioSet _audioSet;

        // optional
        [SerializeField] LevelData _levelData;

        LevelBrain _levelBrain;
        SpriteRenderer spriteRenderer;
        DescriptionHandler descriptionHandler;
        List<LevelRoom> _rooms;
        bool shouldActivate;

        string _sourceScenePath;
        #endregion

        #region MonoBehaviour overrides

        void Awake()
        {
            // Hiding before also initializes is important,
            // so we can completely build the set up within
            // IDGame adn already apply before the level is
            // Activated.
            shouldActivate = gameObject.activeSelf;
            gameObject.SetActive(false);
            // Captured once, from the scene that holds the object at Awake.
            _sourceScenePath = gameObject.scene.path;

            descriptionHandler = GetComponent<DescriptionHandler>();
        }


        void OnEnable()
        {
            if (SmartLocalization.LanguageManager.HasInstance)
            {
                // Localizes at once so texts match the current language; removing the handler
                // before adding it keeps a single subscription across repeated enables.
                HandleLanguageChanged(SmartLocalization.LanguageManager.Instance);
                SmartLocalization.LanguageManager.Instance.OnChangeLanguage -= HandleLanguageChanged;
                SmartLocalization.LanguageManager.Instance.OnChangeLanguage += HandleLanguageChanged;
            }
        }

        void Start()
        {
            _levelBrain = GetComponent<LevelBrain>();
            // Creates a SpriteRenderer if the object has none, then overwrites its sprite with the
            // serialized background.
            spriteRenderer = GetSpriteRenderer();

            spriteRenderer.sprite = _backgroundSprite;

            // populate optional data
            if (null == _levelData)
            {
                // LevelData is optional in the inspector, so a default instance is created before
                // Validate.
                _levelData = new LevelData();
            }

            // force update level data
            _levelData.Validate();
            
            // warnings...
            if(null == _descriptionSet)
            {
                Debug.LogErrorFormat("LevelRoot '{0}': no DescriptionSet assigned...", _levelName);
            }

            // Checked after Validate; a missing description set or inventory logs an error, while
            // a missing audio set only logs a message.
            if(0 == _levelData.InventoryItems.Count)
            {
                Debug.LogErrorFormat("LevelRoot '{0}': no InventoryItems  assigned...", _levelName);
            }

            if(null == _audioSet)
            {
                Debug.LogFormat("LevelRoot '{0}': no LevelAudioSet assigned...", _levelName);
            }
        }

        void OnDisable()
        {
            if (SmartLocalization.LanguageManager.HasInstance)
            {
                // Pairs with OnEnable so a disabled level ignores language changes.
                SmartLocalization.LanguageManager.Instance.OnChangeLanguage -= HandleLanguageChanged;
            }
        }

        #endregion

        #region Privates


        void HandleLanguageChanged(LanguageManager lmgr)
        {
            // Level
            if (null != Description)
            {
                LanguageResolverBase.LocalizeLevelDescription(Description, LocalizedKey);
            }

            // Relocalize child descriptions
            foreach (var desc in GetComponentsInChildren<DescriptionHandler>(includeInactive: true))
            {
                // GetComponentsInChildren includes this object's own handler, so the level
                // description is skipped here after its level-specific localization above.
                if (desc.Description != Description)
                {
                    LanguageResolverBase.LocalizeDescription(desc.Description, LocalizedKey);
                }
            }

            // level data strings
            foreach (var item in _levelData.InventoryItems)
            {
                // Inventory items localize with the same level key as the descriptions.
                item.Localize(lmgr, LocalizedKey);
            }
        }


        SpriteRenderer GetSpriteRenderer()
        {
            SpriteRenderer rv = GetComponent<SpriteRenderer>();
            // Adds a renderer on demand, so callers get one even on a bare object.
            if (null == rv)
            {
                rv = gameObject.AddComponent<SpriteRenderer>();
            }

            return rv;
        }


        #endregion
    }
}
