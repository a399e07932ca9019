/*
 * Bubble offering the jail fine. Setup shows the amount, pins the bubble to a world point and
 * enables it closed; Hide resets and disables it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Quests
{
    public class JailFineQuestView : BaseQuestView
    {
        [SerializeField]
        private Image _jailPayoutIcon;
        [SerializeField]
        private Text _jailPayoutLabel;

        public void Setup(int amount, Vector3 markerWorldPosition)
        {
            // The "0" format writes the integer as plain digits with no group separators.
            _jailPayoutLabel.text = amount.ToString("0");
            ApplyAttachmentPosition(markerWorldPosition);
            SyncQuestCanvasPosition();
            // Closed before enabling so the bubble appears in its resting state.
            FastCloseBubble();
            EnableQuestView();
        }

        public void Hide()
        {
            Reset();
            DisableQuestView();
        }
    }
}
