// Stand-in for Spine.TrackEntry (spine-csharp): one animation playing on one track of an AnimationState.
namespace Spine
{
    public class TrackEntry
    {
        internal bool startPending = true;
        internal bool completedOnce;

        internal TrackEntry(Animation animation, bool loop)
        {
            Animation = animation;
            Loop = loop;
        }

        public Animation Animation { get; private set; }
        public bool Loop { get; set; }
        public float TimeScale { get; set; } = 1f;
        public float TrackTime { get; set; }
        /// <summary>True once the track time has reached the animation's end.</summary>
        public bool IsComplete => TrackTime >= Animation.duration;
    }
}
