/*
 * Rich-text colouring for TextMesh Pro labels.
 */
namespace SYDATO.Game.UI
{
    public static class UIColors
    {
        /// <summary>
        /// Wraps the text in a colour tag; htmlColor is written as "#RRGGBB".
        /// </summary>
        public static string Colorize(string text, string htmlColor)
        {
            return "<color=" + htmlColor + ">" + text + "</color>";
        }
    }
}
