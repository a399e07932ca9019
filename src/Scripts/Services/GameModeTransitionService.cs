/*
 * Tracks the current game mode and tells listeners when it changes.
 */
using BoardKings.Types;
using strange.extensions.injector.api;
using strange.extensions.signal.impl;

namespace BoardKings.Services
{
    public class GameModeTransitionService : IGameModeTransitionService
    {
        private GameModeType _currentMode;
        private Signal<GameModeType> _onTransitionSignal = new Signal<GameModeType>();

        public GameModeType CurrentGameMode { get { return _currentMode; } private set { _currentMode = value; } }

        public Signal<GameModeType> OnTransitionSignal { get { return _onTransitionSignal; } }

        /// <summary>
        /// Sets the starting mode without dispatching the signal.
        /// </summary>
        public void Initialize(GameModeType gameMode)
        {
            CurrentGameMode = gameMode;
        }

        public void Transition(GameModeType toGameMode)
        {
            // Dispatching before the assignment means listeners still read the old mode from
            // CurrentGameMode and get the new one as the argument.
            _onTransitionSignal.Dispatch(toGameMode);
            
            CurrentGameMode = toGameMode;
        }

        /// <summary>
        /// StrangeIoC's deconstruction step clears every listener so none stay attached after
        /// teardown.
        /// </summary>
        [Deconstruct]
        public void Deconstruct()
        {
            _onTransitionSignal.RemoveAllListeners();
        }
    }
}
