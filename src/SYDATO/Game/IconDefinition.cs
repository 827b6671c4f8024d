/*
 * Pairs an icon name with a sprite, both serialized, and falls back to the sprite's own name when
 * no name is set. The Name getter applies this fallback without storing it, while the Sprite
 * setter writes it into the field.
 */
namespace SYDATO.Game
{
    using UnityEngine;

    [System.Serializable]
    public class IconDefinition
    {
        private const string UnnamedName = "<UnnamedIcon>";

        [SerializeField]
        protected string _name;

        [SerializeField]
        protected Sprite _sprite;

        public IconDefinition(string iconName)
        {
            this._name = iconName;
        }

        public IconDefinition(IconDefinition src)
        {
            // Copies the raw fields, so an empty name stays empty in the copy.
            this._name = src._name;
            this._sprite = src._sprite;
        }

        public IconDefinition(string iconName, Sprite iconSprite)
        {
            this._name = iconName;
            this._sprite = iconSprite;
        }

        public string Name
        {
            get
            {
                if (string.IsNullOrEmpty(this._name) && this._sprite != null)
                {
                    return _sprite.name;
                }

                return this._name;
            }

            set
            {
                this._name = value;
            }
        }

        public Sprite Sprite
        {
            get
            {
                return this._sprite;
            }

            set
            {
                this._sprite = value;
                // Only an empty name is filled, so an existing name survives a sprite change.
                if (string.IsNullOrEmpty(this._name) && this._sprite != null)
                {
                    this._name = this._sprite.name;
                }
            }
        }

        /// <summary>
        /// Depends only on the sprite, so a named icon without one still counts as empty.
        /// </summary>
        public virtual bool IsEmpty => this._sprite == null;
    }
}
