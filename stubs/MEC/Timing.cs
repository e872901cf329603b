// Stand-in for MEC.Timing (More Effective Coroutines): runs IEnumerator<float> coroutines once per frame on EngineHost.OnFrame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MEC
{
    public static class Timing
    {
        /// <summary>Yield this to wait one frame.</summary>
        public const float WaitForOneFrame = float.NegativeInfinity;

        sealed class Routine
        {
            public int Id;
            public IEnumerator<float> Body;
            public float WaitUntil = float.NegativeInfinity;
            public bool Paused;
            public bool Done;
            public int LastStepFrame;
            public string Tag;
        }

        static readonly List<Routine> s_Routines = new List<Routine>();
        static readonly Dictionary<int, Routine> s_ById = new Dictionary<int, Routine>();
        static int s_NextId;

        /// <summary>
        /// Every coroutine is stepped only from this one per-frame hook, so this stub has none of
        /// MEC's separate Update, FixedUpdate or LateUpdate segments.
        /// </summary>
        static Timing()
        {
            EngineHost.OnFrame += Tick;
        }

        public static float LocalTime { get { return Time.time; } }
        public static float DeltaTime { get { return Time.deltaTime; } }

        /// <summary>MEC style: returns the absolute time (LocalTime + waitTime) the coroutine waits until.</summary>
        public static float WaitForSeconds(float waitTime)
        {
            if (float.IsNaN(waitTime)) waitTime = 0f;
            return LocalTime + waitTime;
        }

        /// <summary>Starts the coroutine; its first step runs at once.</summary>
        public static CoroutineHandle RunCoroutine(IEnumerator<float> coroutine)
        {
            if (coroutine == null) return new CoroutineHandle();
            var r = new Routine { Id = ++s_NextId, Body = coroutine, LastStepFrame = Time.frameCount };
            s_Routines.Add(r);
            s_ById.Add(r.Id, r);
            Step(r);
            return new CoroutineHandle(r.Id);
        }

        /// <summary>Starts the coroutine under a tag that KillCoroutines(tag) can end.</summary>
        public static CoroutineHandle RunCoroutine(IEnumerator<float> coroutine, string tag)
        {
            var handle = RunCoroutine(coroutine);
            if (s_ById.TryGetValue(handle.Id, out var r)) r.Tag = tag;
            return handle;
        }

        static void Tick()
        {
            if (s_Routines.Count == 0) return;
            var now = LocalTime;
            foreach (var r in s_Routines.ToArray())
            {
                if (r.Done || r.Paused || r.LastStepFrame == Time.frameCount) continue;
                if (now < r.WaitUntil) continue;
                r.LastStepFrame = Time.frameCount;
                Step(r);
            }
            s_Routines.RemoveAll(r => r.Done);
        }

        static void Step(Routine r)
        {
            bool more;
            try
            {
                more = r.Body.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (r.Done) return; // killed from inside its own step
            if (!more) { Finish(r); return; }
            float v = r.Body.Current;
            r.WaitUntil = float.IsNaN(v) ? float.PositiveInfinity : v;
        }

        static void Finish(Routine r)
        {
            r.Done = true;
            s_ById.Remove(r.Id);
        }

        public static bool IsRunning(CoroutineHandle handle)
        {
            return handle.IsValid && s_ById.ContainsKey(handle.Id);
        }

        public static int KillCoroutines(CoroutineHandle handle)
        {
            if (!handle.IsValid || !s_ById.TryGetValue(handle.Id, out var r)) return 0;
            Finish(r);
            return 1;
        }

        /// <summary>Kills every coroutine that runs under the tag.</summary>
        public static int KillCoroutines(string tag)
        {
            int n = 0;
            foreach (var r in s_Routines.ToArray())
                if (!r.Done && r.Tag == tag) { Finish(r); n++; }
            return n;
        }

        /// <summary>Kills every coroutine.</summary>
        public static int KillCoroutines()
        {
            int n = s_ById.Count;
            foreach (var r in s_Routines) r.Done = true;
            s_Routines.Clear();
            s_ById.Clear();
            return n;
        }

        public static int PauseCoroutines(CoroutineHandle handle)
        {
            if (!handle.IsValid || !s_ById.TryGetValue(handle.Id, out var r) || r.Paused) return 0;
            r.Paused = true;
            return 1;
        }

        public static int ResumeCoroutines(CoroutineHandle handle)
        {
            if (!handle.IsValid || !s_ById.TryGetValue(handle.Id, out var r) || !r.Paused) return 0;
            r.Paused = false;
            return 1;
        }
    }
}
