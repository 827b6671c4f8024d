/*
 * Background music moods: silence, normal, slow, fast, caught and title.
 */
namespace SYDATO.Game
{
    public enum MusicType
    {
        Silence,
        Normal,
        Slow,
        Fast,
        Caught,
        Title
    }
}
