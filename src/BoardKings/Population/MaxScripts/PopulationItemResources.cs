/*
 * Gives a bunny a collectible prize on a timer. Each bunny runs its own countdown; when it ends,
 * the next prize is taken from the shared pool and shown over the bunny, and the appear callback
 * fires. Clicking the prize plays effects, shows a floating +amount counter and hands the prize
 * and its position to the claim callback; the countdown then restarts if the pool allows it. A
 * bunny holds at most one prize.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BoardKings.Population.MaxScripts.Scripts.Classes;

namespace BoardKings.Population.MaxScripts
{
    public class PopulationItemResources : MonoBehaviour
    {
        [SerializeField] private GameObject _holder;
        [SerializeField] private PopulationItemFxs _fxs;
        [SerializeField] private GameObject _coin;
        [SerializeField] private GameObject _gem;
        [SerializeField] private GameObject _roll;
        [SerializeField] private GameObject fabCounter;
        [SerializeField] private Transform _scaler;
        private PopulationManager _manager;

        public PopulationTimerData TimerData;

        public float TimerDataMoodMultiplier = 1;

        /// <summary>
        /// Countdown progress, length and time left are serialized so they can be watched in the
        /// inspector.
        /// </summary>
        [SerializeField] private float _timerCurrentTime, _timerDuration, _debugLeftTime;

        /// <summary>
        /// The prize currently shown; while this is set, or while the pool is empty, no countdown
        /// starts.
        /// </summary>
        private PopulationPrizeItem ItemResources;

        private Coroutine _coroutineTimer;
        private Action<BoardKings.Economy.BKResource, Vector3> _claimCallBack;
        private Action<BoardKings.Economy.BKResource> _appearCallBack;

        public void Init(PopulationManager manager, Action<BoardKings.Economy.BKResource, Vector3> claimCallBack, Action<BoardKings.Economy.BKResource> appearCallBack)
        {
            _manager = manager;

            _holder.SetActive(false);

            _claimCallBack = claimCallBack;
            _appearCallBack = appearCallBack;

            if(_manager.Connections.Pool.CheckForStartTimer() == true)
            {
                StartTimer();
            }
        }

        public void StopTimer()
        {
            // The fields are reset only when a countdown was running.
            if (_coroutineTimer != null)
            {
                StopCoroutine(_coroutineTimer);
                _coroutineTimer = null;
                _timerCurrentTime = 0;
                _timerDuration = 0;
                _debugLeftTime = 0;
            }
        }

        public void SetTimerDataMoodMultyplier(float multyplier)
        {
            TimerDataMoodMultiplier = multyplier;
            // The current countdown is discarded and a fresh random one starts with the new
            // factor.
            StopTimer();
            StartTimer();
        }

        public void StartTimer()
        {
            if (ItemResources != null || _manager.Connections.Pool.PoolPrizes.Items.Count <= 0) return;

            float multyplayer = 1f;

            // If a countdown is still running, its elapsed fraction scales the new length: with 4
            // of 10 seconds gone the fraction is 0.4, so a new roll of 8 seconds becomes 3.2.
            if (_coroutineTimer != null)
            {
                if (_timerDuration > 0)
                {
                    multyplayer = _timerCurrentTime / _timerDuration;
                }

                StopCoroutine(_coroutineTimer);
            }

            float duration = UnityEngine.Random.Range(TimerData.Min, TimerData.Max) * multyplayer;

            //If has Small Portion
            if (_manager.Connections.Pool.PoolPrizes.IsSmallPrizes())
            {
                duration *= TimerData.SmallPortionsTimerMultiplier;
            }

            // The final length is the roll × the elapsed fraction × the small-prize multiplier
            // (when the pool holds small prizes) × the mood multiplier.
            duration *= TimerDataMoodMultiplier;

            // No countdown starts on an inactive bunny, since coroutines cannot run there.
            if (gameObject.activeInHierarchy)
            {
                _coroutineTimer = StartCoroutine(Timer(duration));
            }
        }

        public void SetScale(Vector3 scale)
        {
            _scaler.localScale = scale;
        }

        public void ResetScale()
        {
            _scaler.localScale = Vector3.one;
        }

        public void OnResourceClicked()
        {
            ShowFxOnClick();
            _holder.SetActive(false);

            // The claim callback and the counter in ShowFxOnClick both read the prize, so it must
            // be cleared only after them.
            if (_claimCallBack != null)
            {
                _claimCallBack.Invoke(ItemResources.ToResource(), _holder.transform.position);
            }

            //Start again
            ItemResources = null;
            _coroutineTimer = null;
            if (_manager.Connections.Pool.CheckForStartTimer() == true)
            {
                StartTimer();
            }
        }

        private IEnumerator Timer(float duration)
        {
            _timerDuration = duration;
            _timerCurrentTime = 0;

            while (_timerCurrentTime < _timerDuration)
            {
                _debugLeftTime = _timerDuration - _timerCurrentTime;
                // Unscaled time keeps the countdown running at real speed when Time.timeScale
                // changes or is zero.
                _timerCurrentTime += Time.unscaledDeltaTime;
                yield return null;
            }

            OnTimerComplete();

            yield break;
        }

        private void OnTimerComplete()
        {
            _coroutineTimer = null;
            _timerCurrentTime = 0;
            _timerDuration = 0;
            _debugLeftTime = 0;

            // If the pool returns no prize, nothing is shown and no new countdown starts from
            // here.
            ItemResources = _manager.Connections.Pool.GetNextPrize();

            if (ItemResources != null)
            {
                SetResource();
            }
        }

        private void SetResource()
        {
            _coin.SetActive(false);
            _gem.SetActive(false);
            _roll.SetActive(false);

            // Only the matching icon is shown; a type without a case shows the holder with no
            // icon.
            switch (ItemResources.ResourceType)
            {
                case PopulationResourceType.Coins:
                    _coin.SetActive(true);
                    break;
                case PopulationResourceType.Gems:
                    _gem.SetActive(true);
                    break;
                case PopulationResourceType.Rolls:
                    _roll.SetActive(true);
                    break;
            }

            _holder.SetActive(true);

            if (_appearCallBack != null)
            {
                _appearCallBack.Invoke(ItemResources.ToResource());
            }
        }

        private void ShowFxOnClick()
        {
            _fxs.ActivateFx(PopulationFxType.Stars);
            InitCounter();
        }

        private void InitCounter()
        {
            float seconds = 3f;

            // The counter spawns at the prize's position with +amount text and is destroyed after
            // three seconds.
            GameObject counter = Instantiate(fabCounter, _holder.transform.position, Quaternion.identity);
            counter.GetComponentInChildren<Text>().text = "+" + ItemResources.Amount;

            Destroy(counter, seconds);
        }

        /// <summary>
        /// Drops the prize without calling the claim callback and without restarting the countdown.
        /// </summary>
        public void ClearPrize()
        {
            ItemResources = null;
            _holder.SetActive(false);
        }
    }
}
