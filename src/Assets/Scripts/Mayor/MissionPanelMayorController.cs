/*
 * Hosts the mayor section of the mission panel. It positions and scales itself for the map or
 * standalone layout, shows the mayor portrait, and shows one of two message views chosen from the
 * mayor data that the panel delegate supplies. Initialize must run first, because without a
 * delegate no data is fetched and no message appears. Refresh re-reads the data and rebuilds the
 * message, and the last fetched data is kept so the upgrade button can pass the mayor mission to
 * the delegate.
 */
using BoardKings.Building;
using BoardKings.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.MissionPanel.Mayor
{
    public class MissionPanelMayorController : MonoBehaviour
    {
        [SerializeField]
        // This is to be scaled in case of progression map being open and we have visual wise different sizing
        private RectTransform _scaler;

        /// <summary>
        /// These are two layout templates whose scale and anchored position are copied onto this
        /// panel.
        /// </summary>
        [SerializeField]
        private RectTransform _mapPivot;
        [SerializeField]
        private RectTransform _standAlonePivot;

        [SerializeField]
        private Image _mayorImage;
        [SerializeField]
        private Sprite _defaultMayorSprite;
        
        [SerializeField] 
        private BaseMayorMessage _standardMissionMessage;
        [SerializeField]
        private BaseMayorMessage _collectBricksMessage;

        private IMissionPanelDelegate _missionPanelDelegate;
        private MayorData _mayorData;

        public void Initialize(IMissionPanelDelegate missionPanelDelegate)
        {
            _missionPanelDelegate = missionPanelDelegate;
            SetUpMayorMessage();
        }

        public void SetProgressionMapState(bool state)
        {
            RectTransform newPivot = state ? _mapPivot : _standAlonePivot;
            // Scale goes to the inner scaler, while position goes to this object's own
            // RectTransform.
            _scaler.localScale = newPivot.localScale;
            (transform as RectTransform).anchoredPosition = newPivot.anchoredPosition;
        }

        public void SetMayorSprite(Sprite mayorSprite)
        {
            // A null sprite falls back to the default portrait.
            _mayorImage.sprite = mayorSprite != null ? mayorSprite : _defaultMayorSprite;
        }
        
        public void Refresh()
        {
            SetUpMayorMessage();
        }

        public void OnUpgradeButtonClicked()
        {
            // Clicks before any data exists, or after a refresh that found none, are ignored.
            if (_mayorData == null)
            {
                return;
            }
            _missionPanelDelegate.OnUpgradeBuyClick(_mayorData.MayorMission);
        }
        
        private void SetUpMayorMessage()
        {
            _mayorData = GetMayorData();
            // Both messages are hidden before one is chosen, so none stays visible when no data is
            // found.
            HideAllMessages();
            if (_mayorData == null)
            {
                return;
            }
            
            BaseMayorMessage mayorMessage = GetMessageController();
            mayorMessage.gameObject.SafeSetActive(true);
            mayorMessage.Initialize(_mayorData);
        }

        private void HideAllMessages()
        {
            _standardMissionMessage.gameObject.SafeSetActive(false);
            _collectBricksMessage.gameObject.SafeSetActive(false);
        }

        private MayorData GetMayorData()
        {
            if (_missionPanelDelegate == null)
            {
                return null;
            }
            return _missionPanelDelegate.GetMayorData();
        }
        
        private BaseMayorMessage GetMessageController()
        {
            var upgradeData = _mayorData.MayorMission.UpgradeData;
            // The brick-collecting message is picked only for an enabled NewLayout quest that is
            // still short of items, e.g. 3 of 5 collected; at 5 of 5 the standard message takes
            // over.
            if (upgradeData.QuestType == QuestType.NewLayout && upgradeData.Enabled && upgradeData.QuestItemsBalance < upgradeData.QuestItemsRequired)
            {
                return _collectBricksMessage;
            }
            else
            {
                return _standardMissionMessage;
            }
        }
    }
}
