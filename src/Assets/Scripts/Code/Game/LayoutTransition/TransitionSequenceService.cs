/*
 * Forwards each transition call to at most one registered ITransitionManager and implements that
 * interface itself, so callers never need to know whether a manager exists. A manager is attached
 * with RegisterManager and removed with UnregisterManager. With none registered, queries answer
 * false or null and the promise-returning calls come back already rejected. Queries therefore fail
 * softly, while sequence steps surface as errors in the caller's promise chain.
 */
using System.Collections.Generic;
using BoardKings.Economy;
using BoardKings.Themes.Data;
using BoardKings.Board.Data;
using RSG;
using strange.extensions.signal.impl;
using BoardKings.Game.FeatureFlags;

namespace BoardKings.LayoutTransition
{
    public class TransitionSequenceService : ITransitionSequenceService, ITransitionManager
    {
        private Signal _openBoxFlowStartedSignal = new Signal();
        public Signal OpenBoxFlowStartedSignal { get { return _openBoxFlowStartedSignal; } }
        private Signal _openBoxFlowEndedSignal = new Signal();
        public Signal OpenBoxFlowEndedSignal { get { return _openBoxFlowEndedSignal; } }

        [Inject]
        public IFeatureFlagsModel FeatureFlagsModel { get; private set; }

		public TransitionSequenceService()
		{
		}

        /// <summary>
        /// Only one manager is held; a second RegisterManager call replaces the first.
        /// </summary>
        private ITransitionManager _transitionManager;

        public void RegisterManager(ITransitionManager manager)
        {
			_transitionManager = manager;
        }

        public void UnregisterManager()
        {
			// Clears whatever manager is held, without checking which one asked.
			_transitionManager = null;
        }

        public bool DoesPlayerHaveOngoingTransition(string playerId)
        {
			if(_transitionManager == null) 
			{
				return false;
			}

			return _transitionManager.DoesPlayerHaveOngoingTransition(playerId);
        }

        public TransitionPersistentData GetTransitionData()
		{
			if(_transitionManager == null) 
			{
				return null;
			}

			return _transitionManager.GetTransitionData();
		}

        public IPromise PrepareTransition(BoardData nextBoardData, List<BKResource> tileResources, List<byte> diceThrows, int? newPlayerTilePosition = null)
        {
			if(_transitionManager == null) 
			{
				// Returns a rejected promise instead of throwing, so the failure reaches the
				// caller's Catch handler like any other async error.
				return Promise.Rejected(new System.NullReferenceException("No transition manager found"));
			}

			return _transitionManager.PrepareTransition(nextBoardData, tileResources, diceThrows, newPlayerTilePosition);
        }

        public IPromise PrepareOngoingTransition(BoardData nextBoardData, int? playerPosition = null)
        {
			if(_transitionManager == null) 
			{
				return Promise.Rejected(new System.NullReferenceException("No transition manager found"));
			}

			return _transitionManager.PrepareOngoingTransition(nextBoardData, playerPosition);
        }

        public IPromise PlaySequence()
        {
			if(_transitionManager == null) 
			{
				return Promise.Rejected(new System.NullReferenceException("No transition manager found"));
			}

			return _transitionManager.PlaySequence();
        }

        public bool RequestDiceThrow()
        {
			if(_transitionManager == null) 
			{
				// False here reads the same as a manager that refused the throw.
				return false;
			}

			return _transitionManager.RequestDiceThrow();
        }
	}
}
