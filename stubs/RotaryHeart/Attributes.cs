// Stand-in for RotaryHeart's Serializable Dictionary inspector attributes [ID] and [DrawKeyAsProperty] (asset not available outside Unity).
using System;

namespace RotaryHeart.Lib.SerializableDictionary
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class IDAttribute : Attribute
    {
        public IDAttribute(string id)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class DrawKeyAsPropertyAttribute : Attribute
    {
    }
}
