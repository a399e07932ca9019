/*
 * Instantiates a set of animation act prefabs under a parent transform and plays them one after
 * another as one tutorial. Initialize must run first to fill the act array. StartTutorialSequence
 * then wires the end signal of each of the first N acts to PlayNextAct and shows the first act.
 * Each act's end moves a shared index forward, queues the finished act to be hidden through a
 * delayed dispatcher, and shows the next act. After the last act the sequence either restarts or
 * raises TutorialEndedSignal.
 */
using System.Linq;
using strange.extensions.signal.impl;
using UnityEngine;
using BoardKings.GUI.MissionQuest.Tutorial;
using BoardKings.Utils;
using BoardKings.Utils.DelayDispatch;
using MideRel.Extensions;

namespace BoardKings.GUI.Tutorials.Common
{
    /// <summary>
    /// Base class of a Tutorial.<br/>
    /// Its main responsibility is to sync and manage partial tutorial Acts (<see cref="IAnimationAct"/>) Into a Tutorial.<br/>
    /// i.e: [Hello, Congratulations, Lets start]
    /// </summary>
    public abstract class BaseTutorialController<TAnimationAct> : MonoBehaviour
        where TAnimationAct : MonoBehaviour, IAnimationAct
    {
        [SerializeField] protected Transform ActsParent;

        /// <summary>
        /// Instantiated acts in prefab order; stays null until Initialize receives a non-empty
        /// array.
        /// </summary>
        protected TAnimationAct[] _acts;
        /// <summary>
        /// Index into _acts of the playing act; during a sequence it stays below
        /// _totalActsToBePlayed.
        /// </summary>
        protected int _currentAct;
        protected int _totalActsToBePlayed;
        protected bool _loopActs;

        public Signal TutorialEndedSignal = new Signal();
        protected IDelayedDispatcher _delayedDispatcher = new DelayedDispatcher();

        #region Properties

        public TAnimationAct CurrentAct
        {
            get
            {
                // Before any acts exist, this yields the default (null) component.
                if (_acts.IsNullOrEmpty())
                {
                    return default(TAnimationAct);
                }

                return _acts[_currentAct];
            }
        }

        #endregion

        #region Public methods

        public void Initialize(GameObject[] animationActs)
        {
            if (animationActs.IsNullOrEmpty())
            {
                return;
            }

            _acts = animationActs.Select(animationAct =>
            {
                var instantiated = Instantiate(animationAct, ActsParent);
                return instantiated.GetComponent<TAnimationAct>();
            })
                .ToArray();
        }

        public virtual void StartTutorialSequence(int numberOfActsToPlay, bool loopActs, int startPageIndex = 0)
        {
            // Ignores requests when there are no acts, zero acts are asked for, or more acts are
            // asked for than exist; with 3 acts, 1 to 3 are accepted.
            if (_acts.IsNullOrEmpty() || numberOfActsToPlay > _acts.Length || numberOfActsToPlay == 0)
            {
                return;
            }

            _currentAct = 0;
            _totalActsToBePlayed = numberOfActsToPlay;
            _loopActs = loopActs;

            for (int i = 0; i < _totalActsToBePlayed; i++)
            {
                _acts[i].ActEndedSignal.AddListener(PlayNextAct);
                // The flag tells each act whether it is the only act in the sequence.
                _acts[i].Inizialize(_totalActsToBePlayed == 1);
            }

            // startPageIndex applies only to the first act; later acts start at page 0.
            PlayCurrentAct(startPageIndex);
        }

        public void StopCurrentAct()
        {
            if (_acts.IsNullOrEmpty())
            {
                return;
            }

            _acts[_currentAct].CancelAct();
        }

        #endregion

        #region ProtectedMethods

        protected virtual void PlayNextAct()
        {
            //hide current act
            int delayedHideIndex = _currentAct++;
            if (_currentAct == _totalActsToBePlayed)
            {
                if (_loopActs)
                {
                    // Looping restarts at act 0 with the same count.
                    StartTutorialSequence(_totalActsToBePlayed, true);
                }
                else
                {
                    TutorialEndedSignal.Dispatch();
                }
            }
            else
            {
                // Hiding goes through the dispatcher so the next act can be shown first.
                _delayedDispatcher.Dispatch(() => { _acts[delayedHideIndex].gameObject.SafeSetActive(false); });
                PlayCurrentAct();
            }
        }

        protected virtual void PlayCurrentAct(int pageIndex = 0)
        {
            _acts[_currentAct].gameObject.SafeSetActive(true);
            _acts[_currentAct].StartAct(pageIndex);
        }

        #endregion
    }
}
