// Stand-in for Spine.AnimationState (spine-csharp): per-track current entries, Start and Complete events by track time.
using System;

namespace Spine
{
    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        public event TrackEntryDelegate Start;
        public event TrackEntryDelegate Complete;

        readonly ExposedList<TrackEntry> tracks = new ExposedList<TrackEntry>();
        readonly Func<string, float> lengthOf;

        /// <param name="lengthOf">Gives an animation's duration by name (the art is missing here).</param>
        public AnimationState(Func<string, float> lengthOf) { this.lengthOf = lengthOf; }

        /// <summary>Current entry of track i is Items[i] (null when the track is empty).</summary>
        public ExposedList<TrackEntry> Tracks { get { return tracks; } }

        /// <summary>Replaces the track's entry; Start is raised when the state next updates or applies.</summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            if (animationName == null) throw new ArgumentNullException(nameof(animationName));
            if (trackIndex < 0) throw new ArgumentOutOfRangeException(nameof(trackIndex));
            if (trackIndex >= tracks.Count) tracks.Resize(trackIndex + 1);
            var entry = new TrackEntry(new Animation(animationName, lengthOf(animationName)), loop);
            tracks.Items[trackIndex] = entry;
            return entry;
        }

        public void ClearTracks()
        {
            tracks.Clear();
        }

        /// <summary>Advances every track by delta seconds: raises pending Starts, then Complete at each loop end.</summary>
        public void Update(float delta)
        {
            for (int i = 0; i < tracks.Count; i++)
            {
                RaisePendingStarts(i);
                var entry = tracks.Items[i];
                if (entry == null) continue;
                float d = delta * entry.TimeScale;
                if (d <= 0f) continue;
                float before = entry.TrackTime;
                entry.TrackTime = before + d;
                float len = entry.Animation.duration;
                int ends;
                if (entry.Loop)
                    ends = len > 0f ? (int)Math.Floor(entry.TrackTime / len) - (int)Math.Floor(before / len) : 1;
                else
                    ends = (!entry.completedOnce && entry.TrackTime >= len) ? 1 : 0;
                for (int n = 0; n < ends; n++)
                {
                    if (tracks.Count <= i || tracks.Items[i] != entry) break; // replaced by a handler
                    entry.completedOnce = true;
                    Complete?.Invoke(entry);
                }
                RaisePendingStarts(i);
            }
        }

        /// <summary>Poses the skeleton; here it raises the Start of entries set since the last update.</summary>
        public bool Apply(Skeleton skeleton)
        {
            bool applied = false;
            for (int i = 0; i < tracks.Count; i++)
            {
                RaisePendingStarts(i);
                if (tracks.Items[i] != null) applied = true;
            }
            return applied;
        }

        void RaisePendingStarts(int track)
        {
            for (int guard = 0; guard < 100; guard++)
            {
                if (track >= tracks.Count) return;
                var entry = tracks.Items[track];
                if (entry == null || !entry.startPending) return;
                entry.startPending = false;
                Start?.Invoke(entry);
            }
        }
    }
}
