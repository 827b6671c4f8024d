/*
 * Asset holding a list of MaskedPhotoStyle entries, looked up by Style value.
 */
using UnityEngine;

namespace SYDATO.Game.UI
{
    public class PhotoStyleSet : ScriptableObject
    {
        public enum Style
        {
            Type01,
            Type02,
            Type03,
            Type04,
            Type05,
            Type06
        }

        [SerializeField]
        private MaskedPhotoStyle[] availableStyles;

        /// <summary>
        /// Out-of-range values fall back to the first entry and an empty array gives null; for
        /// example, Type05 (index 4) with three styles returns availableStyles[0].
        /// </summary>
        public MaskedPhotoStyle GetStyle(Style style)
        {
            int index = (int)style;

            return (availableStyles.Length != 0) ? 
                ((index < availableStyles.Length) ? availableStyles[index] : availableStyles[0]) : 
                null;
        }
    }
}
