// Stand-in for Unity's engine (UnityEngine): legacy Animation keeps its clips and what plays; a state's time runs with Time.time, clips are 0 s long.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

    public class AnimationClip : Object
    {
        public float length { get; internal set; }
        public bool legacy { get; set; }
        /// <summary>
        /// Poses nothing here, unlike Unity, which applies the clip's values at the given time to
        /// the object.
        /// </summary>
        public void SampleAnimation(GameObject go, float time) { }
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
        public float length { get { return clip != null ? clip.length : 0f; } }
        public float speed { get { return m_Speed; } set { m_PausedTime = time; m_StartTime = Time.time; m_Speed = value; } }
        public float time
        {
            get { return m_Playing ? m_PausedTime + (Time.time - m_StartTime) * m_Speed : m_PausedTime; }
            set { m_PausedTime = value; m_StartTime = Time.time; }
        }
        internal bool Running { get { return m_Playing && (m_Speed >= 0f ? time < length : time > 0f); } }
    }

    public class Animation : Behaviour, IEnumerable
    {
        readonly List<AnimationState> m_States = new List<AnimationState>();
        readonly Queue<AnimationState> m_Queue = new Queue<AnimationState>();
        [SerializeField] AnimationClip m_Clip; // the default clip, serialized as the component's (a blank clip where no scene data gives one)

        public AnimationClip clip { get { return m_Clip; } set { m_Clip = value; if (value != null && State(value.name) == null) AddClip(value, value.name); } }

        // the default clip is one of its clips, by its name
        AnimationState State(string name)
        {
            if (m_Clip != null && m_Clip.name == name && !m_States.Any(s => s.name == name)) AddClip(m_Clip, name);
            return m_States.FirstOrDefault(s => s.name == name);
        }

        public AnimationState this[string name]
        {
            get
            {
                // An unknown name gets a state holding a new blank clip here, whereas Unity's
                // indexer returns null.
                if (State(name) == null) AddClip(new AnimationClip { name = name }, name);
                return State(name);
            }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            m_States.RemoveAll(s => s.name == newName);
            m_States.Add(new AnimationState(clip, newName));
        }

        public AnimationClip GetClip(string name) { var state = State(name); return state != null ? state.clip : null; }

        public bool isPlaying { get { Advance(); return m_States.Any(s => s.Running); } }

        void Advance()
        {
            while (m_Queue.Count > 0 && !m_States.Any(s => s.Running)) Start(m_Queue.Dequeue());
        }

        void Start(AnimationState state)
        {
            foreach (var s in m_States)
                if (s != state && s.layer == state.layer) s.m_Playing = false;
            state.m_Playing = true;
            state.time = 0f;
        }

        public bool Play() { return m_Clip != null && Play(m_Clip.name); }
        public bool Play(string animation)
        {
            var state = State(animation);
            if (state == null) return false;
            m_Queue.Clear();
            Start(state);
            return true;
        }

        /// <summary>
        /// Both overloads start the state at once and ignore the fade length, whereas Unity blends
        /// it in over that time.
        /// </summary>
        public void CrossFade(string animation) { Play(animation); }
        public void CrossFade(string animation, float fadeLength) { Play(animation); }

        public AnimationState PlayQueued(string animation, QueueMode queue = QueueMode.CompleteOthers)
        {
            var state = State(animation);
            if (state == null) return null;
            if (queue == QueueMode.PlayNow || !isPlaying) Start(state);
            else m_Queue.Enqueue(state);
            return state;
        }

        public void Stop() { m_Queue.Clear(); foreach (var s in m_States) { s.m_Playing = false; s.time = 0f; } }
        public void Stop(string name) { var state = State(name); if (state != null) { state.m_Playing = false; state.time = 0f; } }
        /// <summary>
        /// Empty here; Unity applies the current states to the object.
        /// </summary>
        public void Sample() { }
        public IEnumerator GetEnumerator() { return m_States.ToList().GetEnumerator(); }
    }
}
