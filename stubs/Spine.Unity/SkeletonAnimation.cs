// Stand-in for Spine.Unity.SkeletonAnimation (spine-unity): advances its AnimationState each frame by Time.deltaTime * timeScale.
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonAnimation : SkeletonRenderer
    {
        /// <summary>Length in seconds of every animation (the art is missing).</summary>
        public static float DefaultLength = 1f;

        [System.NonSerialized] public AnimationState state;
        public float timeScale = 1f;
        public bool loop;

        public SkeletonAnimation()
        {
            state = new AnimationState(_ => DefaultLength);
        }

        public AnimationState AnimationState { get { return state; } }

        /// <summary>Name of track 0's current animation (null when none).</summary>
        public string AnimationName
        {
            get
            {
                var tracks = state.Tracks;
                var entry = tracks.Count > 0 ? tracks.Items[0] : null;
                return entry == null ? null : entry.Animation.name;
            }
        }

        public override void Initialize(bool overwrite)
        {
            if (state != null && skeleton != null && !overwrite) return;
            base.Initialize(overwrite);
            state = new AnimationState(_ => DefaultLength);
        }

        void Update()
        {
            if (state == null) return;
            state.Update(Time.deltaTime * timeScale);
            state.Apply(skeleton);
        }
    }
}
