// Stand-in for Spine.Unity.SkeletonAnimation (spine-unity): advances its AnimationState each frame by Time.deltaTime * timeScale.
using System.Collections.Generic;
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonAnimation : SkeletonRenderer
    {
        /// <summary>Length in seconds of every animation not given one by SetLength (the art is missing).</summary>
        public static float DefaultLength = 1f;

        [System.NonSerialized] public AnimationState state;
        public float timeScale = 1f;
        public bool loop;

        // Lengths given by SetLength, kept as serialized lists so copies made by Instantiate keep them.
        [SerializeField] List<string> lengthNames = new List<string>();
        [SerializeField] List<float> lengthSeconds = new List<float>();

        public SkeletonAnimation()
        {
            state = new AnimationState(LengthOf);
        }

        public AnimationState AnimationState { get { return state; } }

        /// <summary>Host set-up: the length of one animation of this skeleton, as its art would give.</summary>
        public void SetLength(string animation, float seconds)
        {
            int i = lengthNames.IndexOf(animation);
            if (i < 0) { lengthNames.Add(animation); lengthSeconds.Add(seconds); }
            else lengthSeconds[i] = seconds;
        }

        float LengthOf(string animation)
        {
            int i = lengthNames.IndexOf(animation);
            return i < 0 ? DefaultLength : lengthSeconds[i];
        }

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
            state = new AnimationState(LengthOf);
        }

        void Update()
        {
            if (state == null) return;
            state.Update(Time.deltaTime * timeScale);
            state.Apply(skeleton);
        }
    }
}
