/*
 * Turns a police car's movement events into sound. Each turn plays a one-shot turn effect, and a
 * sequence start plays a looping siren whose playback token is kept. The sequence end or this
 * mediator's removal stops the siren. On register it subscribes first and then asks the view to
 * start any queued path, so a path queued earlier still raises the start event and the siren.
 */
using System.Collections.Generic;
using BoardKings.Audio.PlaybackToken;
using BoardKings.Audio.SFX;
using BoardKings.Logs;
using MideRel.Logs;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace BoardKings.Police
{
    public class PoliceMediator : Mediator
    {
        [Inject] public PoliceView MediatedPoliceView { get; set; }
        [Inject] public ISFXManager SFXManager { get; set; }
        
        [Inject] public IBKLoggingService BKLoggingService { get; private set; }

        private IAudioPlaybackToken _policeSirenSound;

        /// <summary>
        /// Only queues the path; the car does not move until the view's CheckAndStartNextTween
        /// runs.
        /// </summary>
        public void DispatchPoliceToWorldPosition(List<Vector3> worldPositions)
        {
            MediatedPoliceView.InitializeTweensSequence(worldPositions);
        }

        public override void OnRegister()
        {
            MediatedPoliceView.OnPoliceTurn += OnPoliceTurn;
            MediatedPoliceView.OnPoliceFinishTweensSequence += OnPoliceFinishTweensSequence;
            MediatedPoliceView.OnPoliceStartTweensSequence += OnPoliceStartTweensSequence;
            
            MediatedPoliceView.CheckAndStartNextTween();
        }

        public override void OnRemove()
        {
            MediatedPoliceView.OnPoliceTurn -= OnPoliceTurn;
            MediatedPoliceView.OnPoliceFinishTweensSequence -= OnPoliceFinishTweensSequence;
            MediatedPoliceView.OnPoliceStartTweensSequence -= OnPoliceStartTweensSequence;

            // The siren may still be playing if the car is removed mid-route.
            if (_policeSirenSound != null)
            {
                _policeSirenSound.Stop();
                _policeSirenSound = null;
            }
        }

        private void OnPoliceTurn()
        {
            SFXManager.Play("PoliceTurn", false);
        }
        
        /// <summary>
        /// A finish without a prior start only logs an error. The token is cleared after stopping,
        /// so a repeated finish also logs.
        /// </summary>
        private void OnPoliceFinishTweensSequence()
        {
            if (_policeSirenSound == null)
            {
                BKLoggingService.Log("Cant stop police siren if it is not started.", LogLevelType.Error);
                return;
            }
            
            _policeSirenSound.Stop();
            _policeSirenSound = null;
        }

        private void OnPoliceStartTweensSequence()
        {
            _policeSirenSound = SFXManager.Play("PoliceSiren", true);
        }
    }
}
