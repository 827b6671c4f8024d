/*
 * Short music cues for game moments; Start is the zero value.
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
        Alarm
    }
}
