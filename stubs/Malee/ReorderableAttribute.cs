// Stand-in for Malee's [Reorderable] inspector attribute (the Reorderable List asset is not available outside Unity).
using UnityEngine;

namespace Malee
{
    public class ReorderableAttribute : PropertyAttribute
    {
        public ReorderableAttribute()
        {
        }

        public ReorderableAttribute(string elementNameProperty)
        {
        }
    }
}
