// Stand-in for Spine's Unity runtime (Spine, Spine.Unity): SkeletonGraphic keeps its skin and the
// animations set on it; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class TrackEntry
    {
        public string Animation;
        public bool Loop;
    }
    public class AnimationState
    {
        internal Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop) =>
            tracks[trackIndex] = new TrackEntry { Animation = animationName, Loop = loop };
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
