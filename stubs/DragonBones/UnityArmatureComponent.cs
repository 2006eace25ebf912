// Stand-in for DragonBones' UnityArmatureComponent and EventObject (no rendering): the armature's animation runs on EngineLoop.OnTick and its events reach the listeners.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DragonBones
{
    public delegate void ListenerDelegate<T>(string type, T eventObject);

    public class EventObject
    {
        public const string START = "start", LOOP_COMPLETE = "loopComplete", COMPLETE = "complete",
            FADE_IN = "fadeIn", FADE_IN_COMPLETE = "fadeInComplete", FADE_OUT = "fadeOut", FADE_OUT_COMPLETE = "fadeOutComplete",
            FRAME_EVENT = "frameEvent", SOUND_EVENT = "soundEvent";
        public string type;
        public string name;
        public AnimationState animationState;
    }

    public class UnityArmatureComponent : MonoBehaviour
    {
        // The armature's (art) name: its key in Resources/DragonBones/AnimTimings.json and its slots' display names; the GameObject's name when empty.
        public string armatureName;
        // Played on Awake with _playTimes, as set in the Inspector.
        public string animationName;
        public int _playTimes;

        static readonly List<UnityArmatureComponent> live = new List<UnityArmatureComponent>();
        static UnityArmatureComponent()
        {
            EngineLoop.OnTick += Tick;
            EngineLoop.OnReset += live.Clear;
        }

        [NonSerialized] Armature _armature;
        [NonSerialized] Dictionary<string, ListenerDelegate<EventObject>> listeners = new Dictionary<string, ListenerDelegate<EventObject>>();

        /// <summary>
        /// The getter builds the armature on first use, so it is never null here. The component
        /// joins the ticking list only once this property is read, which Awake does when
        /// animationName is set. DragonBones' component returns null until an armature has been
        /// built for it.
        /// </summary>
        public Armature armature
        {
            get
            {
                if (_armature == null)
                {
                    _armature = new Armature(this);
                    live.Add(this);
                }
                return _armature;
            }
        }

        public Animation animation => armature.animation;

        void Awake()
        {
            if (!string.IsNullOrEmpty(animationName)) animation.Play(animationName, _playTimes);
        }

        public void AddDBEventListener(string type, ListenerDelegate<EventObject> listener)
        {
            listeners.TryGetValue(type, out var l);
            listeners[type] = l + listener;
        }

        public void RemoveDBEventListener(string type, ListenerDelegate<EventObject> listener)
        {
            if (listeners.TryGetValue(type, out var l)) listeners[type] = l - listener;
        }

        internal void Dispatch(EventObject e)
        {
            if (listeners.TryGetValue(e.type, out var l)) l?.Invoke(e.type, e);
        }

        static void Tick()
        {
            foreach (var c in live.ToArray())
            {
                if (c == null) live.Remove(c);
                else if (c.enabled && c.gameObject.activeInHierarchy) c._armature.animation.Advance(Time.deltaTime);
            }
        }
    }
}
