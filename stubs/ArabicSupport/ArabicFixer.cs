// Stand-in for the Arabic text fixer (ArabicSupport asset, not available outside Unity).
namespace ArabicSupport
{
    public static class ArabicFixer
    {
        // Shaping is the renderer's work and nothing is drawn here, so the text is returned unchanged.
        public static string Fix(string str, bool showTashkeel, bool useHinduNumbers)
        {
            return str;
        }
    }
}
