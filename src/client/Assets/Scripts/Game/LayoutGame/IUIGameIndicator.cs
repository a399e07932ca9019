/*
 * Indicator variant that takes a float target position and reports whether its result was high.
 */
using MiniGames;
using UnityEngine;
namespace BoardKings.LayoutGame
{
    public interface IUIGameIndicator : IUIIndicator
    {
        void SetTargetPosition(float position);
        bool IsResultHigh();
    }
}
