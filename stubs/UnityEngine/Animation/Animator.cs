// Stand-in for Unity's engine (UnityEngine): Animator keeps its parameters and current state and tells its state machine behaviours; nothing is animated.
// A controller given as an AnimatorStateMachine (the stand-in's own form of a controller asset's states, which scene and prefab data
// give) runs as Unity runs one: the animator enters its default state, each frame after the Update messages a set trigger takes its
// transition and a state whose time is up leaves for its next state, and only the behaviours on a state (or on the whole machine) hear of
// its entry and exit; a clip's event calls its function on the animator's object when the state's time passes it, and a clip's curve on
// an object's active flag sets it as its state is entered.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal int m_Hash;
        public int shortNameHash { get { return m_Hash; } }
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
        public float speed { get; internal set; }
        public bool IsName(string name) { return Animator.StringToHash(name) == m_Hash; }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; } = new AnimationClip[0];
    }

    // The states of a controller asset, as its data holds them: each state's length in seconds, the state it leaves for when its time
    // is up (none: it stays) and the behaviours on it; the transitions that a trigger takes from a state (or from any state).
    // The first state is the default state.
    public class AnimatorStateMachine : RuntimeAnimatorController
    {
        internal class StateData { internal int hash; internal float length; internal int? next; internal Type[] behaviours; }
        internal readonly List<StateData> m_States = new List<StateData>();
        internal readonly List<(int? from, int trigger, int to)> m_Transitions = new List<(int? from, int trigger, int to)>();
        internal readonly List<Type> m_Behaviours = new List<Type>();
        internal readonly List<(int state, float time, string function, string argument)> m_Events = new List<(int state, float time, string function, string argument)>();
        internal readonly List<(int state, string path, bool active)> m_Actives = new List<(int state, string path, bool active)>();

        public AnimatorStateMachine State(string name, float length = 1f, string next = null, params Type[] behaviours)
        {
            m_States.Add(new StateData { hash = Animator.StringToHash(name), length = length, next = next == null ? (int?)null : Animator.StringToHash(next), behaviours = behaviours });
            return this;
        }

        public AnimatorStateMachine Transition(string from, string trigger, string to)
        {
            m_Transitions.Add((from == null ? (int?)null : Animator.StringToHash(from), Animator.StringToHash(trigger), Animator.StringToHash(to)));
            return this;
        }

        // a behaviour on the machine itself hears of every state's entry and exit
        public AnimatorStateMachine Behaviour(Type behaviour)
        {
            m_Behaviours.Add(behaviour);
            return this;
        }

        // an event of a state's clip at a normalized time: its function called with its argument
        public AnimatorStateMachine Event(string state, float time, string function, string argument)
        {
            m_Events.Add((Animator.StringToHash(state), time, function, argument));
            return this;
        }

        // a curve of a state's clip on the active flag of an object below the animator (its path; "": the animator's own)
        public AnimatorStateMachine Active(string state, string path, bool active)
        {
            m_Actives.Add((Animator.StringToHash(state), path, active));
            return this;
        }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<int, object> m_Parameters = new Dictionary<int, object>();
        readonly List<StateMachineBehaviour> m_Behaviours = new List<StateMachineBehaviour>();
        AnimatorStateInfo m_State;
        // a state machine controller's run: the behaviours of each state (this animator's own, not a clone's)
        class MachineRun { internal Animator owner; internal Dictionary<int, StateMachineBehaviour[]> behaviours; }
        MachineRun m_Run;
        internal static readonly List<Animator> s_Machines = new List<Animator>();

        public RuntimeAnimatorController runtimeAnimatorController { get; set; } = new RuntimeAnimatorController();
        public float speed { get; set; } = 1f;

        public static int StringToHash(string name)
        {
            unchecked
            {
                int hash = (int)2166136261;
                foreach (char c in name ?? "") hash = (hash ^ c) * 16777619;
                return hash;
            }
        }

        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
        public void SetTrigger(int id) { m_Parameters[id] = true; Run(); }
        public void ResetTrigger(string name) { ResetTrigger(StringToHash(name)); }
        public void ResetTrigger(int id) { m_Parameters[id] = false; }
        public void SetBool(string name, bool value) { m_Parameters[StringToHash(name)] = value; }
        public void SetBool(int id, bool value) { m_Parameters[id] = value; }
        public void SetInteger(string name, int value) { m_Parameters[StringToHash(name)] = value; }
        public void SetInteger(int id, int value) { m_Parameters[id] = value; }
        public void SetFloat(string name, float value) { m_Parameters[StringToHash(name)] = value; }
        public void SetFloat(int id, float value) { m_Parameters[id] = value; }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { Play(StringToHash(stateName), layer, normalizedTime); }
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            if (Run() != null) { if (m_State.m_Hash != stateNameHash || !float.IsNegativeInfinity(normalizedTime)) Enter(stateNameHash); return; }
            bool same = m_State.m_Hash == stateNameHash;
            if (!same)
                foreach (var b in m_Behaviours.ToArray()) b.OnStateExit(this, m_State, 0);
            // there are no clips here: a state lasts as Unity's empty state does, one second (its normalized time counts seconds)
            m_State = new AnimatorStateInfo { m_Hash = stateNameHash, speed = 1f, length = 1f, normalizedTime = float.IsNegativeInfinity(normalizedTime) ? (same ? m_State.normalizedTime : 0f) : normalizedTime };
            if (!same)
                foreach (var b in m_Behaviours.ToArray()) b.OnStateEnter(this, m_State, 0);
        }
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity) { Play(stateName, layer, normalizedTimeOffset); }
        public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity) { Play(stateHashName, layer, normalizedTimeOffset); }
        public bool HasState(int layerIndex, int stateID) { return false; }
        public bool IsInTransition(int layerIndex) { return false; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return m_State; }

        // back to the default state (a state machine's first)
        public void Rebind()
        {
            m_Parameters.Clear();
            var machine = Run() != null ? (AnimatorStateMachine)runtimeAnimatorController : null;
            m_State = machine == null ? default(AnimatorStateInfo) : new AnimatorStateInfo { m_Hash = machine.m_States[0].hash, speed = 1f, length = machine.m_States[0].length };
        }
        public void StopPlayback() { }
        public void Stop() { }

        public void Update(float deltaTime)
        {
            var machine = Run() != null ? (AnimatorStateMachine)runtimeAnimatorController : null;
            if (machine != null)
            {
                var state = machine.m_States.First(x => x.hash == m_State.m_Hash);
                float before = m_State.normalizedTime;
                m_State.normalizedTime += deltaTime * speed / state.length;
                foreach (var e in machine.m_Events.Where(x => x.state == m_State.m_Hash && before < x.time && m_State.normalizedTime >= x.time).ToArray())
                    gameObject.SendMessage(e.function, e.argument);
                foreach (var b in m_Run.behaviours[m_State.m_Hash]) b.OnStateUpdate(this, m_State, 0);
                var taken = machine.m_Transitions.FirstOrDefault(x => (x.from == null || x.from == m_State.m_Hash) && m_Parameters.TryGetValue(x.trigger, out var set) && Equals(set, true));
                if (taken.to != 0) { m_Parameters[taken.trigger] = false; Enter(taken.to); }
                else if (state.next.HasValue && m_State.normalizedTime >= 1f) Enter(state.next.Value);
                return;
            }
            m_State.normalizedTime += deltaTime * speed;
            foreach (var b in m_Behaviours.ToArray()) b.OnStateUpdate(this, m_State, 0);
        }

        // the controller's state machine, its behaviours made and its default state entered on first use
        MachineRun Run()
        {
            var machine = runtimeAnimatorController as AnimatorStateMachine;
            if (machine == null || machine.m_States.Count == 0) return null;
            if (m_Run != null && ReferenceEquals(m_Run.owner, this)) return m_Run;
            var shared = machine.m_Behaviours.Select(t => (StateMachineBehaviour)ScriptableObject.CreateInstance(t)).ToArray();
            m_Run = new MachineRun
            {
                owner = this,
                behaviours = machine.m_States.ToDictionary(x => x.hash, x => x.behaviours.Select(t => (StateMachineBehaviour)ScriptableObject.CreateInstance(t)).Concat(shared).ToArray())
            };
            s_Machines.Add(this);
            m_State = new AnimatorStateInfo { m_Hash = machine.m_States[0].hash, speed = 1f, length = machine.m_States[0].length };
            foreach (var b in m_Run.behaviours[m_State.m_Hash]) b.OnStateEnter(this, m_State, 0);
            return m_Run;
        }

        void Enter(int stateHash)
        {
            var machine = (AnimatorStateMachine)runtimeAnimatorController;
            var state = machine.m_States.FirstOrDefault(x => x.hash == stateHash);
            if (state == null) return;
            // as in Unity, the state left hears of its exit once the animator is in the next state (whose entry it may change again)
            var left = m_State;
            var entered = m_State = new AnimatorStateInfo { m_Hash = stateHash, speed = 1f, length = state.length };
            int entries = ++m_Entries;
            foreach (var b in m_Run.behaviours[left.m_Hash]) b.OnStateExit(this, left, 0);
            if (entries != m_Entries) return;
            foreach (var curve in machine.m_Actives.Where(x => x.state == stateHash).ToArray())
                transform.Find(curve.path).gameObject.SetActive(curve.active);
            foreach (var b in m_Run.behaviours[stateHash]) b.OnStateEnter(this, entered, 0);
        }
        int m_Entries;

        // the frame loop: animators with a state machine, after the Update messages
        internal static void StepMachines(float deltaTime)
        {
            s_Machines.RemoveAll(a => a.m_destroyed);
            foreach (var a in s_Machines.ToArray())
                if (a.m_enabled && a.m_go != null && a.m_go.IsLive) a.Update(deltaTime);
        }

        public T GetBehaviour<T>() where T : StateMachineBehaviour
        {
            if (Run() != null) return m_Run.behaviours.Values.SelectMany(x => x).OfType<T>().FirstOrDefault();
            var found = m_Behaviours.OfType<T>().FirstOrDefault();
            if (found == null && !typeof(T).IsAbstract) { found = ScriptableObject.CreateInstance<T>(); m_Behaviours.Add(found); }
            return found;
        }
        public T[] GetBehaviours<T>() where T : StateMachineBehaviour
        {
            if (Run() != null) return m_Run.behaviours.Values.SelectMany(x => x).OfType<T>().Distinct().ToArray();
            GetBehaviour<T>();
            return m_Behaviours.OfType<T>().ToArray();
        }
    }
}
