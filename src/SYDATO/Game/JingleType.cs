/*
 * Short music cues for game moments; Start is the zero value. The Level* names are the end-of-level
 * cues under the names the level end uses.
 */
namespace SYDATO.Game
{
    public enum JingleType
    {
        Start, // Music Intro
        Caught, // Caught
        Failed, // Gameover BAAD
        GameWon, // game won
        GameWonPerfect, // Perfect! ending
        Joke, 
        ActionInterrupt,
        Alarm,

        LevelLost = Failed,
        LevelWon = GameWon,
        LevelWonBonus = GameWonPerfect
    }
}
