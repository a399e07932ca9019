using UnityEngine;

namespace BoardKings.Utils.DebugConsole
{
    /// <summary>
    /// Root of the debug console's canvas, shown and hidden by the admin panel.
    /// </summary>
    public class DebugConsoleCanvas : MonoBehaviour
    {
    }
}
