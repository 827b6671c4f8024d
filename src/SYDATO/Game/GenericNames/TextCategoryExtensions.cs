using SYDATO.Game.Localization;

namespace SYDATO.Game.GenericNames
{
    public static class TextCategoryExtensions
    {
        // The localization key part of the category, as LocalizedKeyProvider builds it.
        public static string ToKey(this TextCategory category)
        {
            return LocalizedKeyProvider.ToKey(category);
        }
    }
}
