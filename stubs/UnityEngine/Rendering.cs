// Stands in for UnityEngine's Camera, renderers, Material/Sprite/Texture2D/AudioClip assets, AudioSource, ParticleSystem, Animation and Animator: state only, plus Camera.main/ScreenToWorldPoint, canvases that keep their size on screen, and animation events.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>Host (not Unity): transforms standing for this camera's screen-space canvases, kept at the 1920x1080 px
        /// reference over its view (1 px = 2 * orthographicSize / 1080 units) whatever the size.</summary>
        public readonly List<Transform> canvases = new List<Transform>();
        float _size = 5f;
        public float orthographicSize
        {
            get => _size;
            set { _size = value; foreach (var t in canvases) t.localScale = new Vector3(value / 540f, value / 540f, 1f); }
        }
        public bool orthographic { get; set; } = true;
        public Color backgroundColor { get; set; } = Color.black;
        public float depth { get; set; }

        /// <summary>The first live camera tagged (or named) MainCamera, else the first live camera.</summary>
        public static Camera main
        {
            get
            {
                Camera first = null, any = null;
                foreach (var go in EngineHost.objects)
                {
                    if (go._destroyed) continue;
                    foreach (var c in go.components)
                        if (c is Camera cam && !cam._destroyed)
                        {
                            if (!go._placeholder && cam._enabled && go.activeInHierarchy)
                            {
                                if (go.tag == "MainCamera" || go.name == "MainCamera" || go.name == "Main Camera") return cam;
                                first ??= cam;
                            }
                            any ??= cam;
                        }
                }
                return first ?? any;
            }
        }

        // Orthographic: world = camera position + (screen - screen centre) * (2 * orthographicSize / Screen.height).
        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            float k = 2f * orthographicSize / Screen.height;
            var p = transform.position;
            return new Vector3(p.x + (screen.x - Screen.width / 2f) * k, p.y + (screen.y - Screen.height / 2f) * k, p.z + screen.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            float k = 2f * orthographicSize / Screen.height;
            var p = transform.position;
            return new Vector3((world.x - p.x) / k + Screen.width / 2f, (world.y - p.y) / k + Screen.height / 2f, world.z - p.z);
        }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        Material _material;
        // a renderer has the default material until one is set (Unity never gives null here)
        public Material material { get => _material ??= new Material { name = "Default" }; set => _material = value; }
        public Material sharedMaterial { get => material; set => material = value; }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public bool isVisible => enabled && gameObject != null && gameObject.activeInHierarchy;
    }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
    }
    public class MeshRenderer : Renderer { }
    public class ParticleSystemRenderer : Renderer { }

    public class Material : Object
    {
        readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();
        readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        public Material() { }
        public Material(Material source)
        {
            name = source.name;
            foreach (var kv in source._colors) _colors[kv.Key] = kv.Value;
            foreach (var kv in source._floats) _floats[kv.Key] = kv.Value;
        }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public void SetColor(string name, Color value) => _colors[name] = value;
        public Color GetColor(string name) => _colors.TryGetValue(name, out var c) ? c : Color.white;
        public void SetFloat(string name, float value) => _floats[name] = value;
        public float GetFloat(string name) => _floats.TryGetValue(name, out var f) ? f : 0f;
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }
    public class Texture2D : Texture
    {
        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }
    public class Sprite : Object
    {
        public Texture2D texture { get; set; }
    }
    public class AudioClip : Object
    {
        /// <summary>Seconds; art is missing, so 0 unless a set-up gives one.</summary>
        public float length { get; set; }
    }

    public class AudioSource : Behaviour
    {
        bool _playing;
        double _startedAt, _pausedAt = -1;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        /// <summary>Playing from Play() until Stop()/Pause(), or until the clip's length has passed when not looping.</summary>
        public bool isPlaying => _playing && (loop || (clip != null && Time.unscaledD - _startedAt < clip.length));
        public void Play() { _playing = true; _startedAt = Time.unscaledD; _pausedAt = -1; }
        public void Stop() { _playing = false; _pausedAt = -1; }
        public void Pause() { if (_playing) _pausedAt = Time.unscaledD; _playing = false; }
        /// <summary>Continues from where Pause() stopped the clip.</summary>
        public void UnPause() { if (_pausedAt < 0) return; _startedAt += Time.unscaledD - _pausedAt; _pausedAt = -1; _playing = true; }
    }

    public class ParticleSystem : Component
    {
        bool _playing;
        internal float _duration = 5f;
        internal bool _loop = true;
        public Color startColor { get; set; } = Color.white;
        public float startSize { get; set; } = 1f;
        public MainModule main => new MainModule(this);
        public bool isPlaying => _playing;
        public void Play() { _playing = true; }
        public void Play(bool withChildren) => Play();
        public void Stop() { _playing = false; }
        public void Stop(bool withChildren) => Stop();
        public void Pause() { _playing = false; }
        public void Clear() { }

        public struct MainModule
        {
            readonly ParticleSystem _ps;
            internal MainModule(ParticleSystem ps) { _ps = ps; }
            public float duration { get => _ps._duration; set => _ps._duration = value; }
            public bool loop { get => _ps._loop; set => _ps._loop = value; }
        }
    }

    /// <summary>Shared clock for Animation/Animator: the playing state's time and the events set up for it.</summary>
    internal sealed class StateClock
    {
        readonly Dictionary<string, List<(float time, string method)>> _events = new Dictionary<string, List<(float, string)>>();
        public string state;
        public float t;
        int _next;
        public bool playing;
        public void AddEvent(string st, float time, string method)
        {
            if (!_events.TryGetValue(st, out var l)) _events[st] = l = new List<(float, string)>();
            l.Add((time, method));
            l.Sort((a, b) => a.time.CompareTo(b.time));
        }
        public bool HasEvents => _events.Count > 0;
        // a copy of the object (Instantiate) keeps the clips, and so their events
        public void CopyEvents(StateClock from) { foreach (var kv in from._events) _events[kv.Key] = new List<(float, string)>(kv.Value); }
        public void Play(string st) { state = st; t = 0; _next = 0; playing = true; }
        public void Tick(float dt, GameObject go)
        {
            if (!playing || state == null) return;
            t += dt;
            if (!_events.TryGetValue(state, out var l)) return;
            string st = state;
            while (_next < l.Count && l[_next].time <= t + 1e-6f && state == st && playing)
                go.SendMessage(l[_next++].method);
        }
    }

    public class Animation : Behaviour
    {
        internal readonly StateClock _clock = new StateClock();
        public bool isPlaying => _clock.playing;
        public bool Play() => _clock.state != null && Play(_clock.state);
        public bool Play(string animation) { _clock.Play(animation); Animator.Track(this); return true; }
        public void Stop() { _clock.playing = false; }
        /// <summary>Set-up side (a clip's event): sends method at time seconds into state.</summary>
        public void AddEvent(string state, float time, string method) => _clock.AddEvent(state, time, method);
    }

    public class Animator : Behaviour
    {
        internal readonly StateClock _clock = new StateClock();
        static readonly List<Behaviour> s_playing = new List<Behaviour>();
        public float speed { get; set; } = 1f;
        /// <summary>Set-up side (the controller's default state): played each time the Animator becomes active and enabled.</summary>
        public string defaultState;
        /// <summary>Restarts the state's clock; events added for it fire as its time passes.</summary>
        public void Play(string stateName) { _clock.Play(stateName); Track(this); }
        internal void Sync()
        {
            bool want = isActiveAndEnabled && !_gameObject._destroying;
            if (want == _live) return;
            _live = want;
            if (want && defaultState != null) Play(defaultState);
        }
        public void Play(string stateName, int layer) => Play(stateName);
        public void Play(string stateName, int layer, float normalizedTime) => Play(stateName);
        /// <summary>Set-up side (the clip's animation event): sends method via SendMessage at time seconds into state.</summary>
        public void AddEvent(string state, float time, string method) => _clock.AddEvent(state, time, method);

        internal static void Track(Behaviour b)
        {
            var clock = b is Animator a ? a._clock : ((Animation)b)._clock;
            if (clock.HasEvents && !s_playing.Contains(b)) s_playing.Add(b);
        }
        // Runs after Update each frame (Unity evaluates animators between Update and LateUpdate).
        internal static void TickAll(float dt)
        {
            if (s_playing.Count == 0) return;
            foreach (var b in s_playing.ToArray())
            {
                if (b._destroyed) { s_playing.Remove(b); continue; }
                if (!b.isActiveAndEnabled) continue;
                if (b is Animator a) a._clock.Tick(dt * a.speed, a._gameObject);
                else ((Animation)b)._clock.Tick(dt, b._gameObject);
            }
        }
    }
}
