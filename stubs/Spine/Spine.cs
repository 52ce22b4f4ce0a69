// Stand-in for the Spine skeletal animation runtime (Spine, Spine.Unity), a renderer that is not
// rebuilt: the skeleton components keep the data asset, skin, animation and colour they are given.
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class Skeleton
    {
        public Unity.SkeletonDataAsset data { get; }
        public string skinName { get; private set; }
        public Color color { get; private set; } = Color.white;

        public Skeleton(Unity.SkeletonDataAsset data, string skinName)
        {
            this.data = data;
            this.skinName = skinName;
        }

        public void SetSkin(string skinName) => this.skinName = skinName;
        public void SetColor(Color color) => this.color = color;
    }

    public class AnimationState
    {
        readonly Dictionary<int, (string name, bool loop)> tracks = new Dictionary<int, (string, bool)>();

        public void SetAnimation(int trackIndex, string animationName, bool loop) => tracks[trackIndex] = (animationName, loop);

        public string Current(int trackIndex) => tracks.TryGetValue(trackIndex, out var track) ? track.name : null;
    }
}

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject { }

    public class SkeletonRenderer : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        public string initialSkinName = "default";

        Skeleton current;

        public Skeleton skeleton => current ?? (current = new Skeleton(skeletonDataAsset, initialSkinName));
    }

    public class SkeletonAnimator : SkeletonRenderer { }

    /// <summary>The UI skeleton: Clear drops it, Initialize builds it from the data asset with the
    /// initial skin.</summary>
    public class SkeletonGraphic : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        public string initialSkinName = "default";

        public Skeleton Skeleton { get; private set; }
        public AnimationState AnimationState { get; } = new AnimationState();

        public void Clear() => Skeleton = null;

        public void Initialize(bool overwrite)
        {
            if (Skeleton == null || overwrite) Skeleton = new Skeleton(skeletonDataAsset, initialSkinName);
        }

        /// <summary>Animations are recorded, not run: there is nothing to advance.</summary>
        public void Update() { }
    }
}
