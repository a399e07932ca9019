/*
 * Groups the tool's main button and mini-game UI manager into one component.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Layouts.Tool.MiniGames {
    public class ToolInGameUISimulation : MonoBehaviour {
        public ToolUiMainButton MainButton;
        public ToolMiniGameUiManager MiniGameUIManager;
    }
}
