/*
 * Plays a cutscene, a list of action objects, one step at a time by handing each step to the
 * subsystem registered for its general type. PlayCutscene starts a coroutine on a helper object
 * and returns a promise that resolves after the last step. A second call while that promise is
 * pending is rejected, so only one cutscene runs at a time.
 */
using BoardKings.Cutscenes.Action;
using BoardKings.Cutscenes.Signals;
using BoardKings.Cutscenes.Subsystems;
using BoardKings.Services;
using BoardKings.Types;
using MideRel.Extensions;
using MideRel.Utils;
using RSG;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BoardKings.Cutscenes
{
    public class CutsceneSystem : ICutsceneSystem
    {
        #region Dependencies
        [Inject]
        public CutsceneHasStartPlayingSignal CutsceneHasStartPlayingSignal { get; private set; }

        [Inject]
        public CutsceneHasEndedSignal CutsceneHasEndedSignal { get; private set; }

        [Inject]
        public IBKEventService EventService { get; private set; }
        #endregion

        /// <summary>
        /// This is non-null exactly while a cutscene runs, and it doubles as the guard against
        /// overlapping playback.
        /// </summary>
        private Promise _cutscenePromise;
        private readonly IDictionary<GeneralCutsceneActionType, ICutsceneSubsystem> _subsystemMapping = new Dictionary<GeneralCutsceneActionType, ICutsceneSubsystem>();

        public bool IsCutscenePlaying { get; private set; }

        public void RegisterSubsystem(GeneralCutsceneActionType cutsceneActionType, ICutsceneSubsystem subSystem)
        {
            // Indexer assignment is used, so registering the same type again replaces the earlier
            // subsystem instead of throwing.
            _subsystemMapping[cutsceneActionType] = subSystem;
        }

        public IPromise PlayCutscene(IList<CutsceneActionBase> cutsceneActionSequence)
        {
            if (_cutscenePromise != null)
            {
                return Promise.Rejected(new Exception("Cutscene is already playing"));
            }

            // A null or empty list resolves at once, without starting a coroutine or dispatching
            // any signal.
            if (cutsceneActionSequence.IsNullOrEmpty())
            {
                return Promise.Resolved();
            }

            _cutscenePromise = new Promise();
            JBMonoHelper.HelperGameObject.StartCoroutine(PlayCutsceneCoroutine(cutsceneActionSequence));

            return _cutscenePromise;
        }

        private IEnumerator PlayCutsceneCoroutine(IList<CutsceneActionBase> cutsceneActionSequence)
        {
            IsCutscenePlaying = true;

            CutsceneHasStartPlayingSignal.Dispatch();
            EventService.PublishEvent(BKEventType.CutsceneStarted);

            for (int i = 0; i < cutsceneActionSequence.Count; i++)
            {
                CutsceneActionBase cutsceneAction = cutsceneActionSequence[i];
                if (cutsceneAction == null)
                {
                    // A null entry costs one frame and is otherwise skipped.
                    yield return null;
                    continue;
                }

                // A step whose type has no registered subsystem is skipped without waiting a
                // frame.
                if (_subsystemMapping.TryGetValue(cutsceneAction.CutsceneActionType, out var subsystem))
                {
                    // Yielding the subsystem's enumerator makes Unity run it as a nested
                    // coroutine, so the next step starts only after it finishes.
                    yield return subsystem.HandleCutsceneAction(cutsceneAction);
                }
            }

            IsCutscenePlaying = false;
            CutsceneHasEndedSignal.Dispatch();

            // The field is cleared before Resolve, so a callback on the promise can start a new
            // cutscene without being rejected.
            var cutscenePromise = _cutscenePromise;
            _cutscenePromise = null;
            cutscenePromise.Resolve();
        }
    }
}
