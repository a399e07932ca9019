/*
 * Keeps the instantiated mini game and its not-available object under this transform and hands
 * play control to the serialized MiniGameManager. Initialize disposes any previous instance,
 * creates a new one and wires the flow manager, which then plays its creation sequence.
 * StartGameOperation lets the flow manager run a play and report completion through the callback.
 */
using UnityEngine;
using BoardKings.GameCamera;
using System;
using MiniGames;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;

namespace BoardKings.LayoutGame
{
    public class LayoutGameView : View
    {
        /// <summary>
        /// The animator trigger hash is computed once and shared by all views.
        /// </summary>
        private static readonly int NOT_AVAILABLE_STATE_SHOW = Animator.StringToHash("Show");

        [SerializeField]
        private MiniGameManager _flowManager;

        private MiniGameExportData _layoutInstance;
        private GameObject _notAvailableInstance;

        public Signal<Transform> OnPrepareForReward => _flowManager.OnPrepareForReward;
        public Signal<Transform> OnGameFinishedReward => _flowManager.OnGameFinishedReward;

        /// <summary>
        /// Destroys each instance that exists and nulls its reference, so a second call does
        /// nothing. The flow manager is disposed only when a game instance was present.
        /// </summary>
        public void Dispose()
        {
            if(_layoutInstance != null)
            {
                UnityEngine.Object.Destroy(_layoutInstance.gameObject);
                _layoutInstance = null;
                _flowManager.Dispose();
            }
            
            if (_notAvailableInstance != null)
            {
                UnityEngine.Object.Destroy(_notAvailableInstance);
                _notAvailableInstance = null;
            }
        }

        public void SetUpNotAvailableState(GameObject notAvailalbeObject)
        {
            // Passing true keeps the prefab's world placement while parenting it to this view. The
            // Show trigger fires only if the object has an Animator.
            _notAvailableInstance = Instantiate(notAvailalbeObject, transform, true);

            var animator = _notAvailableInstance.GetComponent<Animator>();
            if (animator != null)
            {
                animator.SetTrigger(NOT_AVAILABLE_STATE_SHOW);
            }
        }

        public MiniGameDataValues Initialize(LayoutGameData data, MiniGameExportData layoutGameAsset, IRootCameraController rootCameraController, ILayoutGameUIDispalyer ui, bool ownBoard)
        {
            Dispose();

            // The returned Values belong to this new instance, and the service keeps writing
            // operation data into them.
            _layoutInstance = Instantiate(layoutGameAsset, transform, true);

            _flowManager.Init(_layoutInstance, ui, rootCameraController, null, ownBoard);
            _flowManager.PlayCreationSequence();

            return _layoutInstance.Values;
        }

        public void StartGameOperation(Action onComplete)
        {
            _flowManager.StartMiniGame(onComplete);
        }

    }
}
