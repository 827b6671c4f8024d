/*
 * Animation event kinds: begin, complete or an audio trigger, with Undefined as the zero value.
 */
namespace SYDATO.Game
{
    public enum AnimEventType
    {
        Undefined,
        Begin,
        Complete,
        AudioTrigger
    }
}
