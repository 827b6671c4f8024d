// Stand-in for the Hindi text fixer (HindiSupport asset, not available outside Unity).
namespace HindiSupport
{
    public static class HindiFixer
    {
        // Shaping is the renderer's work and nothing is drawn here, so the text is returned unchanged.
        public static string Fix(string text)
        {
            return text;
        }
    }
}
