// Stand-in for Spine's Unity runtime (Spine, Spine.Unity): SkeletonGraphic keeps its skin; the
// animations set on it are taken and not played; nothing is drawn.
using UnityEngine;

namespace Spine
{
    public class TrackEntry { }
    public class AnimationState
    {
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop) => new TrackEntry();
    }
}

namespace Spine.Unity
{
    public class SkeletonGraphic : Behaviour
    {
        public string initialSkinName;
        public string Skin { get; private set; }
        public Spine.AnimationState AnimationState { get; private set; } = new Spine.AnimationState();
        public virtual void Initialize(bool overwrite)
        {
            Skin = initialSkinName;
            if (overwrite) AnimationState = new Spine.AnimationState();
        }
    }
}
