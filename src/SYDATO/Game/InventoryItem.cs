using System;
using UnityEngine;
using SYDATO.Game.Localization;

namespace SYDATO.Game
{
    ///
    /// InventoryItem - A Combinable Item that can be displayed, moved, dropped, returned, used, and/or combined with other items
    ///
    /// 
    /// Created via ScriptableObject, inherits from ScriptableObject implicitly
    /// 
    public class InventoryItem : ScriptableObject, ICombinable, IDescribable, ILocalizable
    {
        ///
        /// Private Data for inventory items
        /// 
        /// [SerializeField] allows it handle to be stored, once created, when level is saved
        /// 
        [SerializeField]
        private string _itemName;
        [SerializeField]
        [DescriptionPreviewAttribute(null, 60, true, false, false)]
        private DescriptionRecord _description;
        [SerializeField]
        [SpaceAttribute][HideInInspector]
        private Sprite _pressedSprite;
        [SerializeField]
        [HideInInspector]
        private Sprite _hoveredSprite;

        [NonSerialized]
        private DescriptionRecord runtimeDescription;

        /// 
        /// Sprite to use when the player is NOT interacting with the object
        ///
        public Sprite NormalSprite
        {
            get
            {
                var sprite = Icon;
                if (sprite == null)
                {
                    return null;
                }

                return sprite.Sprite;
            }
        }

        public IconDefinition Icon
        {
            get
            {
                if (_description == null)
                {
                    return null;
                }

                return _description.Icon;
            }
        }

        ///
        /// Sprite to use when the player highlighted the object
        ///
        public Sprite HoveredSprite
        {
            get
            {
                return _hoveredSprite;
            }
        }

        /// 
        /// Sprite to use when the player is drag-dropping (or picking) the object
        ///
        public Sprite PressedSprite
        {
            get
            {
                return _pressedSprite;
            }
        }

        /// 
        /// Logical name of the item, used for lookups
        ///
        public string ItemName
        {
            get
            {
                if (!string.IsNullOrEmpty(_itemName))
                {
                    return _itemName;
                }

                return "<UnnamedInventoryItem>";
            }
        }

        /// 
        /// Rich text description for the InventoryItem, I.E. "Whistle: blows into it"
        ///
        public DescriptionRecord Description
        {
            get { return runtimeDescription == null ? _description : runtimeDescription; }
        }

        public string PrettyName
        {
            get
            {
                if (Description != null && !string.IsNullOrEmpty(Description.PrettyName))
                {
                    return Description.PrettyName;
                }

                return _itemName;
            }
        }

        public string DescriptionText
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

        /// 
        /// Initialize - Function to make it easier to initialize an InventoryItem when created programmatically instead of serialized
        ///
        /// Initializes a new instance of the  InventoryItem with the given parameters
        /// 
        /// Usage of the C# example code: var invItem = ScriptableObject.CreateInstance<InventoryItem>().Initialize(...);
        /// 
        /// InventoryItem
        public InventoryItem Initialize(string name, string prettyName, string description, Sprite defaultSprite, Sprite hoveredSprite, Sprite pressedSprite)
        {
            _itemName = name;
            _description = new DescriptionRecord(_itemName, prettyName, description, null, null, null);
            _description.IconSprite = defaultSprite;
            _hoveredSprite = hoveredSprite;
            _pressedSprite = pressedSprite;

            return this;
        }

        public string LocalizedKey
        {
            get
            {
                return GetLogicName();
            }
        }

        public string GetLogicName()
        {
            return _itemName;
        }

        public string GetLevelName()
        {
            return string.Empty;
        }

        public void Localize(SmartLocalization.LanguageManager mgr, string baseKey = null)
        {
            if (runtimeDescription == null)
            {
                runtimeDescription = new DescriptionRecord(this._description);
            }
            LanguageResolverBase.LocalizeDescription(runtimeDescription, baseKey, false);
        }
    }
}
