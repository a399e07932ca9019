/*
 * Tracks the current game mode: Initialize sets the starting mode, Transition moves to another,
 * and OnTransitionSignal carries a mode.
 */
using BoardKings.Types;
using strange.extensions.signal.impl;

namespace BoardKings.Services
{
    public interface IGameModeTransitionService
    {
        GameModeType CurrentGameMode { get; }
        void Initialize(GameModeType gameMode);
        void Transition(GameModeType toGameMode);
        Signal<GameModeType> OnTransitionSignal { get; }
    }
}
