// Stand-in for UnityEngine.Video's VideoClip (engine not available outside Unity): holds no frames, only its length.
namespace UnityEngine.Video
{
    public sealed class VideoClip : Object
    {
        // Stand-in only: settable, as no movie file gives the length.
        public double length { get; set; }
    }
}
