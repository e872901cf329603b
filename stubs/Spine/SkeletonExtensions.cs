// Stand-in for spine-unity's global-namespace SkeletonExtensions (SetColor on a Skeleton).
using Spine;
using UnityEngine;

public static class SkeletonExtensions
{
    public static void SetColor(this Skeleton skeleton, Color color)
    {
        skeleton.r = color.r;
        skeleton.g = color.g;
        skeleton.b = color.b;
        skeleton.a = color.a;
    }
}
