// Stand-in for the Spine Unity runtime (Spine.Unity.SkeletonAnimation): a skeleton whose
// AnimationState is built from the animations the prefab lists and advanced every frame.
using System.Collections.Generic;
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        public List<Spine.Animation> animations = new List<Spine.Animation>();

        public Skeleton Skeleton { get; private set; }
        public Spine.AnimationState state;

        void Awake()
        {
            Skeleton = new Skeleton();
            state = new Spine.AnimationState(new AnimationStateData(new SkeletonData(animations ?? new List<Spine.Animation>())));
        }

        void Update()
        {
            state.Update(Time.deltaTime);
        }
    }
}
