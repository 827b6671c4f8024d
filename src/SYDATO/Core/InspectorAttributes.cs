/*
 * Marker attributes that Unity's Inspector reads from serialized fields; the two with constructors
 * store their arguments in public fields.
 */
namespace SYDATO.Core
{
    using UnityEngine;

    // Inspector drawing hints; they carry no behaviour at run time.
    public class ExpandableSOAttribute : PropertyAttribute
    {
    }

    public class ReadOnlyAttribute : PropertyAttribute
    {
    }

    public class ConditionalHideAttribute : PropertyAttribute
    {
        public string conditionalSourceField;
        public bool hideInInspector;

        /// <summary>
        /// When only the field name is given, hideInInspector is false.
        /// </summary>
        public ConditionalHideAttribute(string conditionalSourceField, bool hideInInspector = false)
        {
            this.conditionalSourceField = conditionalSourceField;
            this.hideInInspector = hideInInspector;
        }
    }

    public class EnumMaskAttribute : PropertyAttribute
    {
        public bool showAll;

        public EnumMaskAttribute(bool showAll)
        {
            this.showAll = showAll;
        }
    }
}
