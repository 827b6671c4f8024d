/*
 * Holds the text, icon and one integer for one named object. It is shared by entity descriptions
 * and level entries. Level code reads the same fields through alias properties: LevelTitle maps to
 * PrettyName, BriefingText to DescriptionText, SubTitleText to WithText, HintText to WrongText and
 * LevelLockedText to HideText. Copying goes through CloneFrom, which deep-copies the icon so that
 * two records never share an IconDefinition instance.
 */
using System;
using SYDATO.Core;
using SYDATO.Game.Localization;
using SmartLocalization;
using UnityEngine;

namespace SYDATO.Game
{
    /// <summary>
    /// A record of an object, its name, its description and icon. Both levels and entities use this record within their library.
    /// </summary>
    [Serializable]
    public class DescriptionRecord : ILocalizable
    {
        [SerializeField]
        [ReadOnly] 
        protected string _logicName;

        [SerializeField]
        private string _prettyName;
        
        [SerializeField]
        [Multiline(3)]
        private string _descriptionText;

        [SerializeField] 
        private string _withText;
        
        [SerializeField] 
        private string _wrongText;
        
        [SerializeField] 
        private string _hideText;
        
        [SerializeField] 
        [IconPreview(hideFoldout:true, height:80)]
        protected IconDefinition _icon;

        [SerializeField]
        [HideInInspector]
        private int _integerData;

        /// <summary>
        /// CloneFrom does not copy this flag, so a copy keeps its default of true.
        /// </summary>
        [SerializeField] 
        [HideInInspector] 
        public bool HasBeenTransferedToHandler = true;

        public DescriptionRecord(string logicName)
        {
            _logicName = logicName;
            // Every constructor chains here or to CloneFrom, so a record built from a name starts
            // with a non-null icon that has an empty name and no sprite.
            _icon = new IconDefinition(string.Empty, null);
        }

        public DescriptionRecord(DescriptionRecord src)
        {
            this.CloneFrom(src);
        }

        public DescriptionRecord(string logicName, string prettyName, string description,
            string withText = null, string wrongText = null, string hideText = null)
                : this(logicName)
        {
            _logicName = logicName;
            _prettyName = prettyName;
            _descriptionText = description;
            _withText = withText;
            _wrongText = wrongText;
            _hideText = hideText;
        }

        public DescriptionRecord(string logicName, string iconName, Sprite iconSprite) : this(logicName)
        {
            // After this(logicName) the icon is already set, so in practice the else branch fills
            // in the fresh empty icon.
            if (_icon == null)
            {
                _icon = new IconDefinition(iconName, iconSprite);
            }
            else
            {
                _icon.Name = iconName;
                _icon.Sprite = iconSprite;
            }
        }
        
        /// <summary>
        /// The icon is named after the logic name, for example "lamp" gives an icon called "lamp".
        /// </summary>
        public DescriptionRecord(string logicName, Sprite normal) : this(logicName, logicName, normal)
        {
                     
        }
        
        #region Properties

        public string LogicName
        {
            get { return _logicName; }
        }

        /// <summary>
        /// For records the localization key is just the logic name; there is no separate key field.
        /// </summary>
        public string LocalizedKey
        {
	        get { return _logicName; }
        }
        
        public string PrettyName
        {
            get { return _prettyName; }
            set { _prettyName = value; }
        }
        
        public string DescriptionText
        {
            get { return _descriptionText; }
            set { _descriptionText = value; }
        }

        public string WithText
        {
            get { return _withText; }
            set { _withText = value; }
        }

        public string WrongText
        {
            get { return _wrongText; }
            set { _wrongText = value; }
        }

        public string HideText
        {
            get { return _hideText; }
            set { _hideText = value; }
        }

        public string LevelTitle
        {
            get { return this.PrettyName; }
            set { this.PrettyName = value; }
        }

        public string BriefingText
        {
            get { return this.DescriptionText; }
            set { this.DescriptionText = value; }
        }

        public string SubTitleText
        {
            get { return this.WithText; }
            set { this.WithText = value; }
        }

        public string HintText
        {
            get { return this.WrongText; }
            set { this.WrongText = value; }
        }

        public string LevelLockedText
        {
            get { return this.HideText; }
            set { this.HideText = value; }
        }

        public IconDefinition Icon
        {
            get { return _icon; }
        }
        
        public string IconName
        {
            get
            {
                if (_icon == null)
                {
                    return string.Empty;
                }
                return _icon.Name;
            }
        }

        public Sprite IconSprite
        {
	        get
	        {
		        if (_icon == null)
		        {
			        return null;
		        }
		        
		        return _icon.Sprite;
	        }

	        // Assigning a sprite when there is no icon creates one named after the sprite.
	        // Assigning null when there is no icon leaves the icon null.
	        set
	        {
		        if (_icon == null && value != null)
		        {
			        _icon = new IconDefinition(value.name, value);
		        }
		        
		        if (_icon != null)
		        {
			        _icon.Sprite = value;
		        }
	        }
        }
        
        /// <summary>
        /// Its meaning depends on the owner; LevelSet stores the achievable coin count for a level
        /// here.
        /// </summary>
        public int IntegerData
        {
            get { return _integerData; }
            set { _integerData = value; }
        }

        /// <summary>
        /// Check whether this record is used at all, or if it was accidentally created.
        /// </summary>
        public virtual bool IsEmpty
        {
            // The logic name and IntegerData are not checked, so a record with only those set
            // still counts as empty.
            get
            {
                if (!string.IsNullOrEmpty(_prettyName))
                {
                    return false;
                }

                if (_icon != null && !_icon.IsEmpty)
                {
                    return false;
                }

                if (!string.IsNullOrEmpty(_withText) || !string.IsNullOrEmpty(_wrongText) ||
                    !string.IsNullOrEmpty(_hideText))
                {
                    return false;
                }
                
                if (!string.IsNullOrEmpty(_descriptionText))
                {
                    return false;
                }
                
                return true;
            }
        }

        #endregion
        
        public void SetLogicName(string newName)
        {
            this._logicName = newName;
        }
        
        public void SetIcon(IconDefinition icon)
        {
            // Stores the given instance without copying, so the caller and this record share it.
            this._icon = icon;
        }


        /// <summary>
        /// A null src throws when its fields are read. Every serialized field except
        /// HasBeenTransferedToHandler is overwritten, including the logic name.
        /// </summary>
        public void CloneFrom(DescriptionRecord src)
        {
            this._logicName = src._logicName;
            this._prettyName = src._prettyName;

            if (src._icon != null)
            {
                this._icon = new IconDefinition(src._icon);
            }
            else
            {
                this._icon = null;
            }
            this._descriptionText = src._descriptionText;
            this._withText = src._withText;
            this._wrongText = src._wrongText;
            this._hideText = src._hideText;
            this._integerData = src._integerData;
        }
    } // class
} // namespace
