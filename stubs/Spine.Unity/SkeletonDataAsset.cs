// Stand-in for Spine.Unity.SkeletonDataAsset (the imported skeleton art asset); the art is missing, so it holds nothing.
namespace Spine.Unity
{
    public class SkeletonDataAsset : UnityEngine.ScriptableObject
    {
    }
}
