// Stands in for Unity's player loop (host API, not Unity's): frame stepping, script messages, coroutines, destroying; plus UnityEngine.Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        public static event Action OnFrame;
        /// <summary>True while a scene set-up runs (Awake/OnEnable are deferred until it ends).</summary>
        public static bool Loading { get; internal set; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Transform> roots = new List<Transform>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<Component> batch;
        static bool s_dirty;

        /// <summary>Runs one frame (see the engine contract for the order).</summary>
        public static void Step(float dt)
        {
            SceneManager.ProcessPending();
            Time.Advance(dt);
            Physics2D.MouseEvents();
            foreach (var mb in behaviours.ToArray())
                if (!mb._destroyed && mb._live && !mb._started)
                {
                    mb._started = true;
                    var m = mb.Info.Start;
                    if (m != null && Invoke(mb, m, null) is IEnumerator e && mb._live) mb.StartCoroutine(e);
                }
            foreach (var mb in behaviours.ToArray())
                if (!mb._destroyed && mb._live && mb._started && mb.Info.Update != null)
                    Call(mb._update ??= Bind(mb, mb.Info.Update));
            RunCoroutines(false);
            Raise(OnFrame);
            Animator.TickAll(Time.deltaTime);
            foreach (var mb in behaviours.ToArray())
                if (!mb._destroyed && mb._live && mb._started && mb.Info.LateUpdate != null)
                    Call(mb._lateUpdate ??= Bind(mb, mb.Info.LateUpdate));
            // Unity steps 2D physics in its fixed-timestep loop, zero or more times per frame
            // before Update; here Simulate runs once per frame after LateUpdate.
            Physics2D.Simulate();
            RunCoroutines(true);
            Input.EndFrame();
            Compact();
        }

        /// <summary>Step(1/60) repeated for the given seconds.</summary>
        public static void Run(float seconds)
        {
            int n = (int)Math.Round(seconds * 60f);
            for (int i = 0; i < n; i++) Step(1f / 60f);
        }

        /// <summary>Every live component of type T (active or not).</summary>
        public static IEnumerable<T> Live<T>()
        {
            var l = new List<T>();
            foreach (var go in objects)
                if (!go._destroyed)
                    foreach (var c in go.components)
                        if (!c._destroyed && c is T t) l.Add(t);
            return l;
        }

        /// <summary>Destroys every object (OnDisable/OnDestroy are sent), drops coroutines, queues and
        /// input, and sets Time back to 0 with timeScale 1. Event subscribers and registered scenes stay.</summary>
        public static void Reset()
        {
            Loading = false; batch = null;
            SceneManager.ClearPending();
            foreach (var r in roots.ToArray()) if (!r._destroyed) DestroyNow(r._gameObject);
            objects.Clear(); roots.Clear(); behaviours.Clear(); coroutines.Clear();
            Time.Reset(); Input.Reset(); Physics2D.Reset();
            Application.QuitRequested = false;
        }

        // ---- calls ----
        static void Raise(Action a)
        {
            if (a == null) return;
            foreach (Action d in a.GetInvocationList()) Call(d);
        }
        internal static void Call(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(e); }
        }
        internal static object Invoke(object target, MethodInfo mi, object[] args)
        {
            try { return mi.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
            return null;
        }
        static Action Bind(MonoBehaviour mb, MethodInfo mi)
        {
            if (mi.ReturnType == typeof(void)) return (Action)Delegate.CreateDelegate(typeof(Action), mb, mi);
            return () => { var r = mi.Invoke(mb, null); };
        }

        // ---- object life ----
        internal static void Created(GameObject go)
        {
            go._registered = true;
            objects.Add(go);
            if (go._transform._parent == null) roots.Add(go._transform);
        }
        internal static void Attach(Component c)
        {
            if (c is MonoBehaviour mb) behaviours.Add(mb);
            if (Loading) batch?.Add(c);
            else Sync(c);
        }

        /// <summary>Brings a component's messages in line with its state: Awake the first time its object
        /// is active, then OnEnable/OnDisable as (active and enabled) changes.</summary>
        internal static void Sync(Component c)
        {
            if (Loading || c._destroyed) return;
            if (c is Animator an) { an.Sync(); return; }
            if (!(c is MonoBehaviour mb)) return;
            var go = c._gameObject;
            if (go == null) return;
            bool active = go.activeInHierarchy && !go._destroying;
            if (active && !mb._awoken)
            {
                mb._awoken = true;
                if (mb.Info.Awake != null) Invoke(mb, mb.Info.Awake, null);
                active = go.activeInHierarchy && !go._destroying && !mb._destroyed;
            }
            bool want = active && mb._awoken && mb._enabled;
            if (want == mb._live) return;
            mb._live = want;
            var m = want ? mb.Info.OnEnable : mb.Info.OnDisable;
            if (m != null) Invoke(mb, m, null);
        }

        internal static void HierarchyChanged(GameObject go)
        {
            if (Loading || !go._registered) return;
            var list = new List<GameObject>();
            Collect(go._transform, list);
            bool anyInactive = false;
            foreach (var g in list)
            {
                if (g._destroyed) continue;
                foreach (var c in g.components.ToArray()) Sync(c);
                if (!g.activeInHierarchy) anyInactive = true;
            }
            if (anyInactive) // Unity stops a script's coroutines when its object is deactivated
                foreach (var co in coroutines)
                    if (!co.done && (co.owner._destroyed || co.owner._gameObject == null || !co.owner._gameObject.activeInHierarchy)) co.done = true;
        }
        static void Collect(Transform t, List<GameObject> list)
        {
            list.Add(t._gameObject);
            foreach (var ch in t._children.ToArray()) Collect(ch, list);
        }

        internal static void DestroyNow(GameObject go)
        {
            if (go._destroyed || go._destroying) return;
            var list = new List<GameObject>();
            Collect(go._transform, list);
            foreach (var g in list) g._destroying = true;
            foreach (var g in list) foreach (var c in g.components.ToArray()) Sync(c);          // OnDisable
            foreach (var g in list)
                foreach (var c in g.components.ToArray())
                    if (c is MonoBehaviour mb && mb._awoken && !mb._destroyed && mb.Info.OnDestroy != null) Invoke(mb, mb.Info.OnDestroy, null);
            var t = go._transform;
            if (t._parent != null) t._parent._children.Remove(t); else roots.Remove(t);
            foreach (var g in list)
            {
                g._destroyed = true;
                foreach (var c in g.components) { c._destroyed = true; StopCoroutinesOf(c); }
            }
            s_dirty = true;
        }
        static void StopCoroutinesOf(Component c)
        {
            if (!(c is MonoBehaviour)) return;
            foreach (var co in coroutines) if (co.owner == c) co.done = true;
        }
        static void Compact()
        {
            if (!s_dirty) return;
            s_dirty = false;
            objects.RemoveAll(o => o._destroyed);
            behaviours.RemoveAll(b => b._destroyed);
            roots.RemoveAll(t => t._destroyed);
        }

        /// <summary>Destroys every root object not marked DontDestroyOnLoad (scene unload).</summary>
        internal static void UnloadScene()
        {
            foreach (var r in roots.ToArray())
                if (!r._destroyed && !r._gameObject._dontDestroy) DestroyNow(r._gameObject);
            Compact();
        }

        /// <summary>Runs a scene set-up: objects made in it get serialized defaults, then Awake/OnEnable.</summary>
        internal static void RunSetup(Action setup)
        {
            Loading = true;
            batch = new List<Component>();
            try { setup?.Invoke(); }
            catch (Exception e) { Debug.LogException(e); }
            for (int i = 0; i < batch.Count; i++) // placeholders made here join the batch
            {
                var c = batch[i];
                if (!c._destroyed && Serialization.IsProjectType(c.GetType()))
                {
                    try { Serialization.FillDefaults(c, true); }
                    catch (Exception e) { Debug.LogException(e); }
                }
            }
            var list = batch;
            batch = null;
            Loading = false;
            foreach (var c in list) Sync(c);
        }

        // ---- coroutines ----
        internal static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                var top = c.stack[c.stack.Count - 1];
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); c.done = true; return; }
                if (c.done) return;
                if (!moved)
                {
                    c.stack.RemoveAt(c.stack.Count - 1);
                    if (c.stack.Count == 0) { c.done = true; return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { c.stack.Add(nested); continue; }
                c.wait = y;
                c.waitFrame = Time.frameCount;
                if (y is WaitForSeconds ws) c.resumeAt = Time.timeD + ws.seconds;
                else if (y is WaitForSecondsRealtime wr) c.resumeAt = Time.unscaledD + wr.waitTime;
                return;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            if (coroutines.Count == 0) return;
            foreach (var c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (c.owner._destroyed) { c.done = true; continue; }
                if (Ready(c, endOfFrame)) Advance(c);
            }
            coroutines.RemoveAll(c => c.done);
        }
        static bool Ready(Coroutine c, bool endOfFrame)
        {
            var w = c.wait;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame || Time.frameCount <= c.waitFrame) return false;
            if (w is WaitForSeconds) return Time.timeD >= c.resumeAt - 1e-6;
            if (w is WaitForSecondsRealtime) return Time.unscaledD >= c.resumeAt - 1e-6;
            if (w is Coroutine other) return other.done;
            return true;
        }
    }

    public static class Time
    {
        internal static double timeD, unscaledD;
        public static float time => (float)timeD;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            // Unity caps deltaTime at Time.maximumDeltaTime; here any dt, however large, passes
            // straight through, scaled only by timeScale.
            deltaTime = dt * timeScale;
            timeD += deltaTime;
            unscaledD += dt;
        }
        internal static void Reset()
        {
            timeD = unscaledD = 0; deltaTime = unscaledDeltaTime = 0; timeScale = 1f; frameCount = 0;
        }
    }
}
