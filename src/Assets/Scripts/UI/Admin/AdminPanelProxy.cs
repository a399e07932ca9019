/*
 * Switches the crash panel object between active and inactive, based on its current active flag,
 * each time ToggleCrashPanel is called.
 */
using UnityEngine;

namespace BoardKings.GUI.AdminPanel
{
    public class AdminPanelProxy : MonoBehaviour
    {
        public GameObject _crashPanel;

        public void ToggleCrashPanel()
        {
            _crashPanel.SetActive(!_crashPanel.activeSelf);
        }
    }
}
