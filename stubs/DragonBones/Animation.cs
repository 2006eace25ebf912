// Stand-in for DragonBones' Animation and AnimationState (no bones move): each state's length and frame events come from
// Resources/DragonBones/AnimTimings.json; a state fires START, FRAME_EVENT at each event's time, SOUND_EVENT at each sound's time,
// LOOP_COMPLETE at each loop's end and COMPLETE after its last loop (playTimes 0, or -1 for the data's default, loop forever). Fading-out states stand still.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace DragonBones
{
    public enum AnimationFadeOutMode { SameLayerAndGroup = 3, All = 4 }

    class AnimTiming
    {
        public float length = 1;
        public Dictionary<string, float> events = new Dictionary<string, float>();
        public Dictionary<string, float> sounds = new Dictionary<string, float>();

        static Dictionary<string, Dictionary<string, AnimTiming>> table;

        // Lookup order: the armature, then "*"; an animation listed nowhere lasts 1 second and has no events.
        internal static AnimTiming Get(string armature, string anim)
        {
            if (table == null)
                table = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, AnimTiming>>>(Resources.Load<TextAsset>("DragonBones/AnimTimings").text);
            if (table.TryGetValue(armature, out var a) && a.TryGetValue(anim, out var t)) return t;
            if (table.TryGetValue("*", out a) && a.TryGetValue(anim, out t)) return t;
            return new AnimTiming();
        }
    }

    public class Animation
    {
        readonly Armature armature;
        readonly List<AnimationState> states = new List<AnimationState>();
        readonly List<EventObject> pending = new List<EventObject>();

        internal Animation(Armature armature) { this.armature = armature; }

        public List<AnimationState> GetStates() => states;

        public AnimationState Play(string animationName, int playTimes)
            => FadeIn(animationName, 0, playTimes, 0, null, AnimationFadeOutMode.All);

        public AnimationState FadeIn(string animationName, float fadeInTime, int playTimes, int layer, string group, AnimationFadeOutMode fadeOutMode)
        {
            foreach (var s in states)
                if (fadeOutMode == AnimationFadeOutMode.All || (s.layer == layer && s.group == group)) s.FadeOut(fadeInTime, true);
            var state = new AnimationState(this, animationName, playTimes, layer, group, fadeInTime, AnimTiming.Get(armature.name, animationName));
            states.Add(state);
            return state;
        }

        internal void Queue(string type, AnimationState state, string name = null)
            => pending.Add(new EventObject { type = type, animationState = state, name = name });

        internal void Remove(AnimationState state) => states.Remove(state);

        internal void Advance(float dt)
        {
            foreach (var s in states.ToArray()) s.Advance(dt);
            var events = pending.ToArray();
            pending.Clear();
            foreach (var e in events) armature.Dispatch(e);
        }
    }

    public class AnimationState
    {
        public readonly string name;
        public int layer;
        internal readonly string group;
        public float timeScale = 1;
        readonly Animation animation;
        readonly int playTimes;
        readonly AnimTiming timing;
        float time, fadeInTime, fadeOutTime, fadeTime;
        bool started, completed, fadingOut;

        internal AnimationState(Animation animation, string name, int playTimes, int layer, string group, float fadeInTime, AnimTiming timing)
        {
            this.animation = animation;
            this.name = name;
            this.playTimes = Math.Max(0, playTimes);
            this.layer = layer;
            this.group = group;
            this.fadeInTime = fadeInTime;
            this.timing = timing;
        }

        // Time within the current loop; setting it moves the playhead there and lets a completed state play on.
        public float currentTime
        {
            get => completed ? timing.length : time % timing.length;
            set { time = value; completed = false; }
        }

        /// <summary>
        /// pausePlayhead is ignored here: a fading-out state always stops where it is, because
        /// Advance returns before moving time. In DragonBones, passing false lets the playhead run
        /// on during the fade.
        /// </summary>
        public void FadeOut(float fadeOutTime, bool pausePlayhead)
        {
            if (fadingOut) return;
            fadingOut = true;
            this.fadeOutTime = fadeOutTime;
            fadeTime = 0;
            animation.Queue(EventObject.FADE_OUT, this);
        }

        // Bone masks limit which bones a state moves; no bones are drawn here.
        public void AddBoneMask(string boneName, bool recursive) { }

        internal void Advance(float dt)
        {
            if (fadingOut)
            {
                fadeTime += dt;
                if (fadeTime < fadeOutTime) return;
                animation.Remove(this);
                animation.Queue(EventObject.FADE_OUT_COMPLETE, this);
                return;
            }
            if (!started)
            {
                started = true;
                if (fadeInTime > 0) animation.Queue(EventObject.FADE_IN, this);
                animation.Queue(EventObject.START, this);
            }
            if (fadeInTime > 0 && (fadeTime += dt) >= fadeInTime)
            {
                fadeInTime = 0;
                animation.Queue(EventObject.FADE_IN_COMPLETE, this);
            }
            if (completed) return;
            float len = timing.length, prev = time, total = playTimes > 0 ? playTimes * len : float.MaxValue;
            time = Math.Min(prev + dt * timeScale, total);
            for (int k = (int)(prev / len); k * len <= time && k * len < total; k++)
            {
                foreach (var e in timing.events)
                {
                    float at = k * len + e.Value;
                    if (at >= prev && at < time) animation.Queue(EventObject.FRAME_EVENT, this, e.Key);
                }
                foreach (var e in timing.sounds)
                {
                    float at = k * len + e.Value;
                    if (at >= prev && at < time) animation.Queue(EventObject.SOUND_EVENT, this, e.Key);
                }
                float end = (k + 1) * len;
                if (end <= prev || end > time) continue;
                completed = end >= total;
                animation.Queue(completed ? EventObject.COMPLETE : EventObject.LOOP_COMPLETE, this);
            }
        }
    }
}
