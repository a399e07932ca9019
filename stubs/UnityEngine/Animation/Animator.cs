// Stand-in for Unity's engine (UnityEngine): Animator keeps its parameters and current state and tells its state machine behaviours; nothing is animated.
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
        public void SetTrigger(int id) { m_Parameters[id] = true; }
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

        public void Rebind() { m_Parameters.Clear(); m_State = default(AnimatorStateInfo); }
        public void StopPlayback() { }
        public void Stop() { }

        public void Update(float deltaTime)
        {
            m_State.normalizedTime += deltaTime * speed;
            foreach (var b in m_Behaviours.ToArray()) b.OnStateUpdate(this, m_State, 0);
        }

        public T GetBehaviour<T>() where T : StateMachineBehaviour
        {
            var found = m_Behaviours.OfType<T>().FirstOrDefault();
            if (found == null && !typeof(T).IsAbstract) { found = ScriptableObject.CreateInstance<T>(); m_Behaviours.Add(found); }
            return found;
        }
        public T[] GetBehaviours<T>() where T : StateMachineBehaviour
        {
            GetBehaviour<T>();
            return m_Behaviours.OfType<T>().ToArray();
        }
    }
}
