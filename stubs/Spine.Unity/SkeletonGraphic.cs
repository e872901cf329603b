// Stand-in for Spine.Unity.SkeletonGraphic (spine-unity canvas skeleton): a UI Graphic keeping its colour.
namespace Spine.Unity
{
    public class SkeletonGraphic : UnityEngine.UI.Graphic
    {
    }
}
