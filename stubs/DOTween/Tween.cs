// Stand-in for DOTween (DG.Tweening): tweens and sequences that play over the Unity stand-in's frame time.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public enum LoopType { Restart, Yoyo, Incremental }
    /// <summary>
    /// DOTween's RotateMode also has WorldAxisAdd, which this stub lacks.
    /// </summary>
    public enum RotateMode { Fast, FastBeyond360, LocalAxisAdd }

    public abstract class Tween
    {
        public TweenCallback onComplete;
        internal object id, target;
        internal float delay, duration, overshoot = 1.70158f;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease;
        internal AnimationCurve curve;
        internal bool autoKill = true, relative, active = true, playing = true, started, completed;
        internal Sequence parent;
        float delayDone, position;
        int loop;

        static readonly List<Tween> running = new List<Tween>();
        static Runner runner;

        internal Tween(Ease defaultEase)
        {
            ease = defaultEase;
            running.Add(this);
            if (runner == null)
            {
                var go = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<Runner>();
            }
        }

        sealed class Runner : MonoBehaviour
        {
            void Update()
            {
                foreach (var t in running.ToArray())
                    if (t.active && t.parent == null) t.Step(Time.deltaTime);
            }
        }

        internal static List<Tween> Find(object targetOrId)
        {
            return running.FindAll(t => t.active && t.parent == null && (Equals(t.id, targetOrId) || Equals(t.target, targetOrId)));
        }

        internal static void Call(TweenCallback callback)
        {
            if (callback == null) return;
            try { callback(); }
            catch (Exception ex) { Debug.LogException(ex); }
        }

        // Time of one pass with its delay, as a part of a sequence (an endless tween counts one loop there).
        internal float Full => delay + duration * Math.Max(loops, 1);

        internal void Nest(Sequence sequence)
        {
            parent = sequence;
            running.Remove(this);
        }

        void Step(float dt)
        {
            if (!playing) return;
            if (target is Object o && o == null) { Kill(); return; }
            if (delayDone < delay)
            {
                delayDone += dt;
                if (delayDone < delay) return;
                dt = delayDone - delay;
                delayDone = delay;
            }
            Goto(position + dt);
        }

        // Moves to time p of the played part (delay excluded), rendering the target and calling what is passed.
        internal void Goto(float p)
        {
            if (!started) { started = true; Startup(); }
            bool end = duration <= 0 || loops > 0 && p >= duration * loops;
            int newLoop = end ? Math.Max(loops, 1) - 1 : (int)(p / duration);
            float t = end ? 1f : (p - newLoop * duration) / duration;
            if (newLoop < loop) loop = newLoop;
            while (loop < newLoop)
            {
                Render(loop, loopType == LoopType.Yoyo && loop % 2 == 1 ? 0f : 1f);
                loop++;
                NewLoop();
            }
            Render(loop, loopType == LoopType.Yoyo && loop % 2 == 1 ? 1f - t : t);
            position = p;
            if (!end) { completed = false; return; }
            if (completed) return;
            completed = true;
            if (parent == null) playing = false;
            Call(onComplete);
            if (autoKill && parent == null && completed) Kill(); // not when onComplete restarted it
        }

        // Time p of the target's own line inside a sequence (its delay included).
        internal void SequenceGoto(float p)
        {
            p -= delay;
            if (p < 0)
            {
                if (!started) return;
                p = 0;
            }
            Goto(p);
        }

        internal float Eval(float t)
        {
            var keys = curve?.keys;
            if (keys != null && keys.Length > 0) return curve.Evaluate(t * keys[keys.Length - 1].time);
            return Easing.Evaluate(ease, t, overshoot);
        }

        internal virtual void Startup() { }
        internal abstract void Render(int loopIndex, float t);
        internal virtual void NewLoop() { }
        internal virtual void ToStart()
        {
            if (started) Render(0, 0f);
            ResetPosition();
        }

        internal void ResetPosition()
        {
            position = 0;
            loop = 0;
            completed = false;
        }

        internal void Complete()
        {
            if (!active || loops < 0 && duration > 0) return;
            delayDone = delay;
            Goto(duration * Math.Max(loops, 1));
        }

        public void Kill(bool complete = false)
        {
            if (!active) return;
            if (complete) Complete();
            if (!active) return;
            active = playing = false;
            running.Remove(this);
            Killed();
        }

        internal virtual void Killed() { }

        public void Restart(bool includeDelay = true, float changeDelayTo = -1)
        {
            if (!active) return;
            if (changeDelayTo >= 0) delay = changeDelayTo;
            ToStart();
            delayDone = includeDelay ? 0 : delay;
            playing = true;
        }

        public void Rewind(bool includeDelay = true)
        {
            if (!active) return;
            ToStart();
            delayDone = includeDelay ? 0 : delay;
            playing = false;
        }

        public bool IsPlaying() { return active && playing; }

        public bool IsInitialized() { return active && started; }
    }

    public abstract class Tweener : Tween
    {
        internal Tweener() : base(Ease.OutQuad) { }
        internal abstract void MakeFrom();
    }

    // A tweener of one value of type T, read and written through the target's property.
    sealed class ValueTweener<T> : Tweener
    {
        readonly Func<T> get;
        readonly Action<T> set;
        readonly Func<T, T, float, T> lerp;
        readonly Func<T, T, T> add, fix;
        T start, end;
        bool fromSet;

        internal ValueTweener(object target, Func<T> get, Action<T> set, T end, float duration, Func<T, T, float, T> lerp, Func<T, T, T> add, Func<T, T, T> fix = null)
        {
            this.target = target;
            this.get = get;
            this.set = set;
            this.end = end;
            this.duration = duration;
            this.lerp = lerp;
            this.add = add;
            this.fix = fix;
        }

        internal override void Startup()
        {
            if (fromSet) return;
            start = get();
            if (relative) end = add(start, end);
            if (fix != null) end = fix(start, end);
        }

        internal override void MakeFrom()
        {
            Startup();
            var from = start;
            start = end;
            end = from;
            fromSet = true;
            set(start);
        }

        internal override void Render(int loopIndex, float t)
        {
            if (target is Object o && o == null) return;
            float e = Eval(t);
            if (loopType == LoopType.Incremental) e += loopIndex;
            set(lerp(start, end, e));
        }
    }

    public sealed class Sequence : Tween
    {
        sealed class Item
        {
            public float at;
            public Tween tween;
            public TweenCallback callback;
            public bool fired;
        }

        readonly List<Item> items = new List<Item>();

        internal Sequence() : base(Ease.Linear) { }

        Sequence Add(float at, Tween tween, TweenCallback callback)
        {
            items.Add(new Item { at = at, tween = tween, callback = callback });
            if (tween != null)
            {
                tween.Nest(this);
                duration = Math.Max(duration, at + tween.Full);
            }
            return this;
        }

        /// <summary>
        /// Only Append, Insert, AppendInterval and AppendCallback exist here; DOTween's Sequence
        /// also has Join, Prepend, PrependInterval, PrependCallback and InsertCallback.
        /// </summary>
        public Sequence Append(Tween t) { return Add(duration, t, null); }
        public Sequence Insert(float atPosition, Tween t) { return Add(atPosition, t, null); }
        public Sequence AppendInterval(float interval) { duration += interval; return this; }
        public Sequence AppendCallback(TweenCallback callback) { return Add(duration, null, callback); }

        internal override void Render(int loopIndex, float t)
        {
            float time = Eval(t) * duration;
            bool back = loopType == LoopType.Yoyo && loopIndex % 2 == 1;
            foreach (var item in items.ToArray())
            {
                if (!active) return;
                if (item.tween != null) { if (item.tween.active) item.tween.SequenceGoto(time - item.at); }
                else if (!item.fired && (back ? time <= item.at : time >= item.at))
                {
                    item.fired = true;
                    Call(item.callback);
                }
            }
        }

        internal override void NewLoop()
        {
            foreach (var item in items) item.fired = false;
            if (loopType != LoopType.Yoyo)
                for (int i = items.Count - 1; i >= 0; i--) items[i].tween?.ToStart();
        }

        internal override void ToStart()
        {
            for (int i = items.Count - 1; i >= 0; i--) items[i].tween?.ToStart();
            foreach (var item in items) item.fired = false;
            ResetPosition();
        }

        internal override void Killed()
        {
            foreach (var item in items) if (item.tween != null) item.tween.Kill();
        }
    }
}
