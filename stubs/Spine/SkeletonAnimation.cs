// Stand-in for the Spine runtime's SkeletonAnimation component: records the playing animation, no rendering.
using UnityEngine;

namespace Spine
{
    public static class SpineNamespace { }
}

public class SkeletonAnimation : MonoBehaviour
{
    public string AnimationName;
}
