// Stand-in for UnityEngine.Video's VideoPlayer (engine not available outside Unity): decodes nothing; a played clip
// runs for its length in the host loop while its object is active, then the player stops and raises loopPointReached.
namespace UnityEngine.Video
{
    public sealed class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        private double time;

        public event EventHandler loopPointReached;

        public VideoClip clip { get; set; }

        public bool isPlaying { get; private set; }

        public bool isPaused { get; private set; }

        // Starts the clip, or goes on from where Pause left it.
        public void Play()
        {
            if (clip == null)
                return;
            isPlaying = true;
            isPaused = false;
            Host.FrameUpdate -= Advance;
            Host.FrameUpdate += Advance;
        }

        public void Pause()
        {
            if (isPlaying)
            {
                isPlaying = false;
                isPaused = true;
            }
        }

        public void Stop()
        {
            isPlaying = false;
            isPaused = false;
            time = 0;
            Host.FrameUpdate -= Advance;
        }

        private void Advance()
        {
            if (m_Destroyed || clip == null)
            {
                Stop();
                return;
            }
            if (!isPlaying || !isActiveAndEnabled)
                return;
            time += Time.deltaTime;
            if (time >= clip.length)
            {
                Stop();
                loopPointReached?.Invoke(this);
            }
        }
    }
}
