/*
 * Tool-style indicator that returns its outcome as a float through GetResult.
 */
using MiniGames;

using UnityEngine;

namespace BoardKings.LayoutGame
{
    public interface IUIToolIndicator : IUIIndicator
    {
        float GetResult();
    }
}
