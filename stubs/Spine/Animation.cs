// Stand-in for Spine.Animation (spine-csharp): a named animation with a duration.
namespace Spine
{
    public class Animation
    {
        public string name; // internal in spine-csharp, read directly by src
        public float duration;

        public Animation(string name, float duration) { this.name = name; this.duration = duration; }
    }
}
