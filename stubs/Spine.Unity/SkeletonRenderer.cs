// Stand-in for Spine.Unity.SkeletonRenderer (spine-unity): owns the Skeleton built from its data asset.
using UnityEngine;

namespace Spine.Unity
{
    [RequireComponent(typeof(MeshRenderer))]
    public class SkeletonRenderer : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        [System.NonSerialized] public Skeleton skeleton = new Skeleton();

        /// <summary>Rebuilds the skeleton (and, in SkeletonAnimation, the state) when overwrite is true.</summary>
        public virtual void Initialize(bool overwrite)
        {
            if (skeleton != null && !overwrite) return;
            skeleton = new Skeleton();
        }
    }
}
