/*
 * Common contract for layout mini-game indicators. Init takes the difficulty progression, the
 * indicator data and an input receiver, plus a communicator that defaults to null when omitted.
 * Activate returns an IEnumerator and Stop halts the indicator, while the remaining members set
 * colours, UI data and visibility.
 */
using MiniGames;

using System.Collections;
using UnityEngine;
namespace BoardKings.LayoutGame
{
    public interface IUIIndicator
    {
        IndicatorType IndicatorType { get; }
        IEnumerator Activate();
        void Stop();
        void Show();
        void Hide();
        void SetColors(Color backgroundColor, Color targetIconColor);
        void SetUIData(MiniGameUiData data);
        void Init(MiniGameDificaltiProgression dificaltyProgressionData, MiniGameUiIndicatorData indicatorData,
            MiniGameInputNew inputReciver, ILayoutGameCommunicator communicator = null);
    }
}
