/*
 * Plays a list of animation packs in order each time the component is enabled, then raises
 * SequenceFinished. For each pack, every record is tweened to its anchor's local position at once,
 * and the next pack starts after the pack's delay. Tweens carry this component as their id, so
 * OnDisable can kill them without completing them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BoardKings.Stickerbook.UI;
using DG.Tweening;
using MideRel.Extensions;
using UnityEngine;

namespace BoardKings.Utils.Animation
{
    public class AnimationsSequence : MonoBehaviour
    {
        public event Action SequenceFinished;

        [Serializable]
        private struct Sequence_Record
        {
            public Transform gameObject;
            public Transform anchor;
            public AnimationCurve curve;
            public Ease ease;
            public float animationTime;
        }

        [Serializable]
        private struct Sequence_RecordPack
        {
            public Sequence_Record[] animations;
            public float delay;
        }

        /// <summary>
        /// Must hold at least one pack; an empty list makes the modulo in ProcessNextAnimation
        /// divide by zero.
        /// </summary>
        [SerializeField] List<Sequence_RecordPack> animations = new List<Sequence_RecordPack>();
        private int currentAnimation = 0;

        private void OnEnable()
        {
            // Resetting here makes each enable replay the sequence from its first pack.
            currentAnimation = 0;

            StartCoroutine(ProcessNextAnimation());
        }

        private void OnDisable()
        {
            // Killed tweens are not completed, so their OnComplete does not run and the spring's
            // EndAnimation is not called for them.
            DOTween.Kill(this, complete: false);
        }

        IEnumerator ProcessNextAnimation()
        {
            while (true)
            {
                // currentAnimation runs from 0 up to Count, so the modulo here never wraps within
                // one run.
                var record = animations[currentAnimation % animations.Count];
                currentAnimation++;
                AnimateRecords(record);

                // The delay is counted from the pack's start, not from its tweens ending: a pack
                // with 0.3s tweens and a 0.1s delay lets the next pack begin while they still run.
                yield return new WaitForSeconds(record.delay);

                // animation finished
                if (currentAnimation >= animations.Count)
                {
                    SequenceFinished.SafeInvoke();
                    yield break;
                }
            }
        }

        void AnimateRecords(Sequence_RecordPack recordPack)
        {
            for (int i = 0; i < recordPack.animations.Length; i++)
                Animate(recordPack.animations[i]);
        }

        void Animate(Sequence_Record record)
        {
            AnimationSpring animationSpring = record.gameObject.GetComponent<AnimationSpring>();

            // A zero animation time snaps the object to the anchor and resets its spring instead
            // of tweening.
            if (Mathf.Approximately(record.animationTime, 0))
            {
                record.gameObject.localPosition = record.anchor.localPosition;
                if (animationSpring != null)
                    animationSpring.ResetSize();
            }
            else
            {
                if (animationSpring != null)
                    animationSpring.StartAnimation(this);

                // Ease.Unset selects the record's custom curve; any other value uses that built-in
                // ease.
                if (record.ease == Ease.Unset)
                    record.gameObject.DOLocalMove(record.anchor.localPosition, record.animationTime)
                        .SetId(this)
                        .SetEase(record.curve)
                        .OnComplete(() => OnEndAnimationCallback(animationSpring));
                else
                    record.gameObject.DOLocalMove(record.anchor.localPosition, record.animationTime)
                        .SetId(this)
                        .SetEase(record.ease)
                        .OnComplete(() => OnEndAnimationCallback(animationSpring));
            }
        }

        void OnEndAnimationCallback(AnimationSpring animationSpring)
        {
            if (animationSpring != null)
                animationSpring.EndAnimation(this);
        }
    }
}
