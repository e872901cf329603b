// Stand-in for Spine.Event (spine-csharp animation event); src only aliases the type name.
namespace Spine
{
    public class Event
    {
    }
}
