/*
 * Drives the engage button through states, either by replacing one state with another or by
 * pushing and popping states.
 */
using strange.extensions.signal.impl;
using UnityEngine;

namespace BoardKings.EngageButton
{
    public interface IEngageButton
    {
        void ChangeState(IEngageButtonState current, IEngageButtonState newState);
        void PushState(IEngageButtonState newState);
        /// <summary>
        /// The caller passes in the state it believes is current.
        /// </summary>
        void PopState(IEngageButtonState currentState);
        IEngageButtonState CurrentState { get; }
    }
}
