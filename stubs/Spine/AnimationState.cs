// Stand-in for the Spine runtime (namespace Spine): skeleton data holding named animations with a
// duration, and an AnimationState that plays them on tracks and reports start and end. The
// placeholder skeletons carry no bones, attachments or timeline events.
using System;
using System.Collections.Generic;

namespace Spine
{
    [Serializable]
    public class Animation
    {
        public string name;
        public float duration;
    }

    public class SkeletonData
    {
        readonly List<Animation> animations;

        internal SkeletonData(List<Animation> animations)
        {
            this.animations = animations;
        }

        public Animation FindAnimation(string animationName)
        {
            return animations.Find(a => a != null && a.name == animationName);
        }
    }

    public class AnimationStateData
    {
        public SkeletonData skeletonData;

        internal AnimationStateData(SkeletonData skeletonData)
        {
            this.skeletonData = skeletonData;
        }
    }

    public class Skeleton
    {
        // Placeholder art: every skin name is accepted, and there is nothing to dress.
        public void SetSkin(string skinName)
        {
        }
    }

    public class Event { }

    public class TrackEntry
    {
        public float TimeScale = 1f;
        // Would fire for an animation's timeline events; the placeholder animations have none.
        public event AnimationState.EventDelegate Event;

        internal readonly Animation animation;
        internal readonly bool loop;
        internal float time;
        internal bool ended;

        internal TrackEntry(Animation animation, bool loop)
        {
            this.animation = animation;
            this.loop = loop;
        }
    }

    public class AnimationState
    {
        public delegate void StartEndDelegate(AnimationState state, int trackIndex);
        public delegate void EventDelegate(AnimationState state, int trackIndex, Event e);

        public event StartEndDelegate Start;
        public event StartEndDelegate End;

        public AnimationStateData Data { get; private set; }

        readonly List<TrackEntry> tracks = new List<TrackEntry>();

        internal AnimationState(AnimationStateData data)
        {
            Data = data;
        }

        TrackEntry Current(int trackIndex)
        {
            return trackIndex < tracks.Count ? tracks[trackIndex] : null;
        }

        // Fires End for the track's entry while it is still current, once per entry. An End handler
        // may set another entry; that one is replaced (and ended) too.
        void EndCurrent(int trackIndex)
        {
            TrackEntry current = Current(trackIndex);
            while (current != null && !current.ended)
            {
                current.ended = true;
                if (End != null) End(this, trackIndex);
                current = Current(trackIndex);
            }
        }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            Animation animation = Data.skeletonData.FindAnimation(animationName);
            if (animation == null) throw new ArgumentException("Animation not found: " + animationName, "animationName");

            EndCurrent(trackIndex);
            TrackEntry entry = new TrackEntry(animation, loop);
            while (tracks.Count <= trackIndex) tracks.Add(null);
            tracks[trackIndex] = entry;
            if (Start != null) Start(this, trackIndex);
            return entry;
        }

        public void Update(float delta)
        {
            for (int i = 0; i < tracks.Count; i++)
            {
                TrackEntry entry = tracks[i];
                if (entry == null) continue;

                entry.time += delta * entry.TimeScale;
                float duration = entry.animation.duration;
                if (entry.time < duration) continue;

                if (entry.loop)
                {
                    entry.time = duration > 0f ? entry.time % duration : 0f;
                    continue;
                }

                if (!entry.ended)
                {
                    entry.ended = true;
                    if (End != null) End(this, i);
                }
                // The entry leaves the track unless an End handler has set another one.
                if (tracks[i] == entry) tracks[i] = null;
            }
        }

        // The name of the animation on track 0, "" when none plays.
        public override string ToString()
        {
            TrackEntry current = Current(0);
            return current == null ? "" : current.animation.name;
        }
    }
}
