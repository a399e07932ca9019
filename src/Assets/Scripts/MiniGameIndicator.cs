/*
 * Contract for a mini-game indicator: Init takes difficulty, indicator data and an input receiver,
 * Activate is a coroutine, and GetResult returns a float.
 */
using System.Collections;

namespace MiniGames
{
    public interface IUIIndicator
    {
        float GetResult();
        IEnumerator Activate();
        void Stop();
        void Show();
        void Hide();
        void Init(MiniGameDificaltiProgression dificaltyProgressionData, MiniGameUiIndicatorData indicatorData, MiniGameInputNew inputReciver);
    }
}
