// Stand-in for UnityEngine's Animator: plays the host's clips by name in game time, sending their AnimationEvents;
// a clip that ends goes back to the default state (no clip), as the controller's exit transitions do.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationEvent
    {
        public float time;
        public string functionName;
    }

    public class AnimationClip : Object
    {
        List<AnimationEvent> list = new List<AnimationEvent>();
        public float length { get; set; }
        public AnimationEvent[] events
        {
            get => list.ToArray();
            set => list = new List<AnimationEvent>(value ?? new AnimationEvent[0]);
        }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        /// <summary>
        /// Only the bare state name matches here, while Unity's IsName also accepts the name
        /// qualified by its layer.
        /// </summary>
        public bool IsName(string name) => state != null && state == name;
    }

    public class Animator : Behaviour
    {
        string state;
        AnimationClip clip;
        float time;
        bool playing;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public void Play(string stateName)
        {
            state = stateName;
            clip = runtimeAnimatorController == null ? null : Array.Find(runtimeAnimatorController.animationClips, c => c != null && c.name == stateName);
            time = 0;
            playing = true;
        }

        public void Stop() => playing = false;

        /// <summary>
        /// layerIndex is ignored here because this stub plays one state only, while Unity reports
        /// the state of the given layer.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { state = state };

        internal override void EngineTick()
        {
            if (!playing || clip == null)
                return;
            AnimationClip c = clip;
            float from = time, to = time + Time.deltaTime;
            time = to;
            foreach (AnimationEvent e in c.events)
            {
                if (e.time > to || e.time < from || e.time == from && from > 0)
                    continue;
                SendMessage(e.functionName);
                if (clip != c || time != to || !playing)
                    return;
            }
            if (time >= c.length)
            {
                state = null;
                playing = false;
            }
        }
    }
}
