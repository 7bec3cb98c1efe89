// Stand-in for Unity's animation (UnityEngine is not here): Animator and clips keep what is set; a state plays the clip of its name
// that the game's resources describe (its events sent at their times), any other state is blank (at its end).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityStandIn;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length { get; set; }
        public AnimationEvent[] events { get; set; } = Array.Empty<AnimationEvent>();
        public void AddEvent(AnimationEvent evt) { var l = new List<AnimationEvent>(events) { evt }; events = l.ToArray(); }

        // The placeholder clips of Resources/AnimationClips.json, one a line: the clip that a prefab's clip field of that name
        // holds and the animator state of that name plays, with its length and events; any other clip is blank.
        record Row(string field, string state, float length, AnimationEvent[] events);
        static List<(string field, AnimationClip clip)> shipped;

        static List<(string field, AnimationClip clip)> Shipped() => shipped ??= JsonSerializer.Deserialize<Row[]>(Resources.Load<TextAsset>("AnimationClips")?.text ?? "[]")
            .Select(r => (r.field, new AnimationClip { name = r.state, length = r.length, events = r.events })).ToList();

        internal static AnimationClip Placeholder(string field) => Shipped().FirstOrDefault(s => s.field == field).clip ?? new AnimationClip();
        internal static AnimationClip OfState(string state) => Shipped().FirstOrDefault(s => s.clip.name == state).clip;
    }

    public sealed class AnimationEvent
    {
        public string functionName { get; set; }
        public float time { get; set; }
        public int intParameter { get; set; }
        public float floatParameter { get; set; }
        public string stringParameter { get; set; }
    }

    [Serializable]
    public struct Keyframe
    {
        internal float time, value, inTangent, outTangent;
        public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
    }

    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] Keyframe[] keys;
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? Array.Empty<Keyframe>(); }

        // Cubic Hermite between keys, as Unity evaluates its curves; a curve without keys answers the time itself.
        public float Evaluate(float time)
        {
            if (keys.Length == 0) return time;
            if (time <= keys[0].time) return keys[0].value;
            var last = keys[keys.Length - 1];
            if (time >= last.time) return last.value;
            int i = 0;
            while (time > keys[i + 1].time) i++;
            Keyframe a = keys[i], b = keys[i + 1];
            float dt = b.time - a.time, t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
            return (2 * t3 - 3 * t2 + 1) * a.value + (t3 - 2 * t2 + t) * a.outTangent * dt + (-2 * t3 + 3 * t2) * b.value + (t3 - t2) * b.inTangent * dt;
        }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = Array.Empty<AnimationClip>();
    }

    public struct AnimatorStateInfo
    {
        internal int hash;
        public float normalizedTime => 1f;
        public float length => 0f;
        public int fullPathHash => hash;
    }

    public struct AnimatorClipInfo { }

    public class AnimatorControllerParameter
    {
        public string name { get; internal set; }
    }

    public class Animator : Behaviour
    {
        static readonly List<Animator> playing = new List<Animator>();
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        int state, plays;
        AnimationClip clip;
        float clipTime;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; } = new RuntimeAnimatorController();
        public float speed { get; set; } = 1f;

        public static int StringToHash(string name) => name == null ? 0 : name.GetHashCode();
        public AnimatorControllerParameter[] parameters
        {
            get
            {
                var l = new List<AnimatorControllerParameter>();
                foreach (var k in values.Keys) l.Add(new AnimatorControllerParameter { name = k });
                return l.ToArray();
            }
        }
        public void Play(string stateName) => Enter(stateName.Contains('.') ? stateName : "Base Layer." + stateName);
        // A blank controller: a trigger leads to the state of its name.
        public void SetTrigger(string name) { values[name] = true; Enter("Base Layer." + name); }

        void Enter(string path)
        {
            state = StringToHash(path);
            plays++;
            clip = AnimationClip.OfState(path.Substring(path.LastIndexOf('.') + 1));
            clipTime = 0f;
            if (clip != null && !playing.Contains(this)) playing.Add(this);
        }

        // The frame's animation step, after the coroutines and before LateUpdate.
        internal static void Tick(float deltaTime)
        {
            foreach (var a in playing.ToArray())
                if (a.destroyed || a.clip == null) playing.Remove(a);
                else if (a.isActiveAndEnabled) a.Update(deltaTime);
        }

        public void ResetTrigger(string name) => values[name] = false;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { hash = state };
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo();
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) => Array.Empty<AnimatorClipInfo>();
        // The playing clip moves on: the events it passes go to their functions on this object, until a new state begins.
        public void Update(float deltaTime)
        {
            var c = clip;
            int p = plays;
            if (c == null) return;
            float from = clipTime;
            clipTime += deltaTime * speed;
            foreach (var e in c.events.OrderBy(e => e.time))
                if (e.time >= from && e.time < clipTime && plays == p) Engine.SendEvent(gameObject, e);
            if (plays == p && clipTime >= c.length) clip = null;
        }
        public void StopPlayback() { }
        public void Rebind() { state = 0; clip = null; }
    }
}
