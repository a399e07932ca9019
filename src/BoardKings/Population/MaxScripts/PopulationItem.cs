/*
 * Drives one bunny. Init swaps in a body model, wires its animation, effect and resource parts,
 * and starts an endless loop: wait one to three seconds, ask the manager for a scenario matching
 * the body type, run its tasks one after another as coroutines, return to idle, and wait again.
 * Scenarios pushed in through ExecuteScenario can replace the running one by priority and lock
 * rules. _scenario holds the running scenario and is null while idle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BoardKings.Population.MaxScripts
{
    public class PopulationItem : MonoBehaviour
    {
        public PopulationItemAnimations ItemAnimations;
        public PopulationItemResources ItemResources;
        public PopulationItemTolkBuble ItemTolkBuble;
        public PopulationItemFxs ItemFxs;
        public PopulationItemEmotions ItemEmotions;
        public float MotionVariationsOffset;

        [SerializeField] private Transform _bodyHolder;

        private Coroutine _coroutineExecuteTask;

        private PopulationBodyType _bodyType;
        private PopulationManager _manager;

        public Scenario _scenario = null;

        public void Init(
            PopulationItemBody body,
            PopulationManager manager,
            Action<BoardKings.Economy.BKResource, Vector3> clameCallBack,
            Action<BoardKings.Economy.BKResource> appearCallBack,
            bool ignorBorn
            )
        {
            _manager = manager;

            //Save body type
            _bodyType = body.BodyType;            

            //Attach body
            if (_bodyHolder.GetChild(0) != null)
            {
                // Destroy is deferred to the end of the frame, so the old body still exists while
                // the new one is attached below.
                Destroy(_bodyHolder.GetChild(0).gameObject);
            }

            var bodyObject = Instantiate(body.gameObject);
            bodyObject.transform.parent = _bodyHolder;
            bodyObject.transform.localPosition = Vector3.zero;
            bodyObject.transform.localRotation = Quaternion.identity;

            //Init animations
            ItemAnimations.Init(bodyObject.GetComponent<PopulationItemBody>().BodyAnimator, ignorBorn);

            if (!ignorBorn)
            {
                ItemFxs.ActivateFx(PopulationFxType.Stars);
            }

            //Init resorces items
            ItemResources.Init(_manager, clameCallBack, appearCallBack);

            //Start Bevior
            _scenario = null;
            // _scenario is cleared first so that the first scenario picked by the wait loop is
            // accepted.
            StartWaitToNextScenario();

            //Set motion variations
            SetMotionVariationOffset();
        }

        /// <summary>
        /// Applying a mood also restarts the resource countdown with the new multiplier, which
        /// discards the time already counted.
        /// </summary>
        public void SetMood(PopulationMotionParameters motionParams, int AnimatorIntValue, bool refrashAnimator, float moodTimerMultyplier)
        {
            ItemAnimations.MotionParameters = motionParams;
            ItemAnimations.SetAnimatorMoodState(AnimatorIntValue, refrashAnimator);
            ItemResources.SetTimerDataMoodMultyplier(moodTimerMultyplier);
        }

        /// <summary>
        /// With nothing running, the new scenario starts; at equal priority it replaces the current
        /// one only if that one is unlocked; at higher priority it always replaces it; at lower
        /// priority it is ignored. For example, if the current scenario has priority 2 and is
        /// locked, a new priority 2 is dropped but priority 3 starts.
        /// </summary>
        public void ExecuteScenario(Scenario scenario)
        {
            //Cached start state
            if (_scenario == null)
            {
                StartExecution(scenario);
                return;
            }

            if (_scenario != null)
            {
                if (_scenario.Priority == scenario.Priority && _scenario.IsLocked == false)
                {
                    StartExecution(scenario);
                    return;
                }

                if (_scenario.Priority < scenario.Priority)
                {
                    StartExecution(scenario);
                    return;
                }
            }
        }

        private void StartExecution(Scenario scenario)
        {
            // Coroutines cannot start on an inactive object, so the request is dropped when the
            // bunny or any of its parents is disabled.
            if ((this.gameObject == null) || (this.gameObject.Equals(null)) || (!(gameObject.activeSelf && gameObject.activeInHierarchy)))
            {
                return;
            }

            _scenario = scenario;
            // Stopping all coroutines here also cancels a pending wait for the next scenario and
            // the previous scenario's tasks.
            StopExecution();
            StartCoroutine(Execution());
        }
        public string debugTaskName;

        private IEnumerator Execution()
        {
            foreach (var task in _scenario.Tasks)
            {
                debugTaskName = task.ToString();

                if (task.GetType() == typeof(RunToPoint))
                {
                    // A run-to-point task first waits for a path computed from the bunny's
                    // position at that moment, and only then executes.
                    yield return StartCoroutine(((RunToPoint)task).Params.RunToPoint.GetPathPoints(transform.position));
                }

                // Each task is awaited before the next one begins, so tasks run strictly in list
                // order.
                _coroutineExecuteTask = StartCoroutine(task.Execute(this));
                yield return _coroutineExecuteTask;
            }

            debugTaskName = string.Empty;
            OnExecutionComplete();
        }

        public string debug_angle;

        private void OnExecutionComplete()
        {
            SetDefaultState();
        }

        public void StopExecution()
        {
            StopAllCoroutines();
            ItemAnimations.StopAnimations();
        }

        private void SetMotionVariationOffset()
        {
            float mm = 0.5f;
            // Yields a factor from 1 up to 1 + 0.5 × Randomness; with Randomness 0.4 and a roll of
            // 0.25, the factor is 1.1.
            MotionVariationsOffset = 1 + (UnityEngine.Random.Range(0, mm) * _manager.Connections.Moods.MoodsData.Randomness);
        }

        private void SetDefaultState()
        {
            _scenario = null;
            ItemAnimations.PlayIdle();
            StartWaitToNextScenario();
        }

        private void StartWaitToNextScenario()
        {
            StartCoroutine(WaitToNextScenario());
        }

        private IEnumerator WaitToNextScenario()
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(1f, 3f));
            // After the delay, the manager's pick for this body type goes through the same
            // priority check as requests from outside.
            ExecuteScenario(_manager.GetScenarioOfType(_bodyType));
        }

        public void ClearCoroutinesBeforDestroy()
        {
            // Stops coroutines on this item and on its resource, effect and emotion parts, so no
            // timer or task touches the bunny while it is being destroyed.
            StopAllCoroutines();
            ItemResources.StopAllCoroutines();
            ItemFxs.StopAllCoroutines();
            ItemEmotions.StopAllCoroutines();
        }

        public void RemoveBunny()
        {
            ClearCoroutinesBeforDestroy();

            var clipTime = ItemAnimations.PlayRemove();
            // Destruction waits for the removal clip's length, which PlayRemove pads by 0.1
            // seconds.
            Destroy(this.gameObject, clipTime);
        }
    }
}
