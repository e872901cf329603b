// Stand-in for Spine.Skeleton (spine-csharp): keeps skin, colour and flip.
namespace Spine
{
    public class Skeleton
    {
        public float r = 1f, g = 1f, b = 1f, a = 1f;
        public bool flipX; // internal in spine-csharp, used directly by src

        public bool FlipX { get { return flipX; } set { flipX = value; } }
        public string Skin { get; private set; }

        public void SetSkin(string skinName)
        {
            if (skinName == null) throw new System.ArgumentNullException(nameof(skinName));
            Skin = skinName;
        }

        public void SetSlotsToSetupPose() { }
    }
}
