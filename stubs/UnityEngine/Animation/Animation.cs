// Stand-in for Unity's engine (UnityEngine): legacy Animation keeps its clips and what plays; a state's time runs with Time.time, clips are 0 s long unless set.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

    public class AnimationClip : Object
    {
        public float length { get; internal set; }
        public WrapMode wrapMode { get; set; }
        public bool legacy { get; set; }
    }

    public class AnimationState
    {
        internal float m_StartTime, m_PausedTime;
        internal bool m_Playing;
        float m_Speed = 1f;
        internal AnimationState(AnimationClip clip, string name) { this.clip = clip; this.name = name; }
        public AnimationClip clip { get; }
        public string name { get; set; }
        public int layer { get; set; }
        public bool enabled { get { return m_Playing; } set { m_Playing = value; } }
        public float length { get { return clip != null ? clip.length : 0f; } }
        public WrapMode wrapMode { get; set; }
        public float speed { get { return m_Speed; } set { m_PausedTime = time; m_StartTime = Time.time; m_Speed = value; } }
        public float time
        {
            get { return m_Playing ? m_PausedTime + (Time.time - m_StartTime) * m_Speed : m_PausedTime; }
            set { m_PausedTime = value; m_StartTime = Time.time; }
        }
        public float normalizedTime { get { return length > 0f ? time / length : 1f; } set { time = value * length; } }
        internal bool Running
        {
            get
            {
                if (!m_Playing) return false;
                var mode = wrapMode != WrapMode.Default ? wrapMode : clip != null ? clip.wrapMode : WrapMode.Default;
                if (mode == WrapMode.Loop || mode == WrapMode.PingPong || mode == WrapMode.ClampForever) return true;
                float t = time;
                return m_Speed >= 0f ? t < length : t > 0f;
            }
        }
    }

    public class Animation : Behaviour, IEnumerable
    {
        readonly List<AnimationState> m_States = new List<AnimationState>();
        readonly Queue<AnimationState> m_Queue = new Queue<AnimationState>();
        AnimationClip m_Clip;

        public AnimationClip clip { get { return m_Clip; } set { m_Clip = value; if (value != null && State(value.name) == null) AddClip(value, value.name); } }
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }

        AnimationState State(string name) { return m_States.FirstOrDefault(s => s.name == name); }

        public AnimationState this[string name]
        {
            get
            {
                var state = State(name);
                if (state == null) { AddClip(new AnimationClip { name = name }, name); state = State(name); }
                return state;
            }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            var old = State(newName);
            if (old != null) m_States.Remove(old);
            m_States.Add(new AnimationState(clip, newName) { wrapMode = wrapMode });
        }

        public AnimationClip GetClip(string name) { var state = State(name); return state != null ? state.clip : null; }
        public int GetClipCount() { return m_States.Count; }

        public bool isPlaying { get { Advance(); return m_States.Any(s => s.Running); } }
        public bool IsPlaying(string name) { Advance(); var state = State(name); return state != null && state.Running; }

        void Advance()
        {
            while (m_Queue.Count > 0 && !m_States.Any(s => s.Running)) Start(m_Queue.Dequeue(), PlayMode.StopAll);
        }

        void Start(AnimationState state, PlayMode mode)
        {
            foreach (var s in m_States)
                if (s != state && (mode == PlayMode.StopAll || s.layer == state.layer)) s.m_Playing = false;
            state.m_Playing = true;
            state.time = 0f;
        }

        public bool Play() { return m_Clip != null && Play(m_Clip.name); }
        public bool Play(PlayMode mode) { return m_Clip != null && Play(m_Clip.name, mode); }
        public bool Play(string animation, PlayMode mode = PlayMode.StopSameLayer)
        {
            var state = State(animation);
            if (state == null) return false;
            m_Queue.Clear();
            Start(state, mode);
            return true;
        }

        public void CrossFade(string animation, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer) { Play(animation, mode); }

        public AnimationState PlayQueued(string animation, QueueMode queue = QueueMode.CompleteOthers, PlayMode mode = PlayMode.StopSameLayer)
        {
            var state = State(animation);
            if (state == null) return null;
            if (queue == QueueMode.PlayNow || !isPlaying) Start(state, mode);
            else m_Queue.Enqueue(state);
            return state;
        }

        public void Stop() { m_Queue.Clear(); foreach (var s in m_States) { s.m_Playing = false; s.time = 0f; } }
        public void Stop(string name) { var state = State(name); if (state != null) { state.m_Playing = false; state.time = 0f; } }
        public void Sample() { }
        public IEnumerator GetEnumerator() { return m_States.ToList().GetEnumerator(); }
    }
}
