/*
 * Empty virtual hooks for quest menu buttons. Subclasses override either Initialize overload to
 * fill their labels, and override PressAccepted to react once an action is accepted.
 */
using BoardKings.Building;
using BoardKings.LoginSettings;
using BoardKings.MissionPanel;
using BoardKings.Player.Profile;
using BoardKings.Quests;
using BoardKings.Timing.Timer;
using RSG;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.QuestMenuPanel
{
    public class BaseQuestMenuButton : MonoBehaviour
    {
        public virtual void Initialize(BaseQuestMenuItem.QuestItemPayload payload)
        {
        }

        public virtual void Initialize(MissionData payload)
        {
        }
        
        public virtual void PressAccepted()
        {
        }
    }
}
