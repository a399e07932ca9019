/*
 * Fills the mayor's collect-bricks message from the mayor mission's upgrade data. It shows the
 * brick count as balance/required, sets the progress slider to that fraction and hides the slider
 * fill when the fraction is zero. The button is disabled with a "complete all quests" label while
 * progress is below its target; otherwise it offers buying bricks with gems.
 */
using BoardKings.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.MissionPanel.Mayor
{
    public class CollectBricksMayorMessage : BaseMayorMessage
    {
        private const string ITEMS_COUNTER_FORMAT = "{0}/{1}";
        private const string BUY_BRICKS_TEXT = "BUY BRICKS";
        private const string DISABLED_BUTTON_TEXT = "COMPLETE ALL QUESTS";
        
        [SerializeField]
        private Text _itemsCounter = null;

        [SerializeField]
        private Slider _bricksCollectedSlider = null;
        
        [SerializeField]
        private MayorButtonController _buttonController = null;
        
        [SerializeField]
        private GameObject _sliderFill;

        public override void Initialize(MayorData mayorData)
        {
            // With null data, the view keeps whatever it showed before.
            if (mayorData == null)
            {
                return;
            }

            BasicMissionData mayorMission = mayorData.MayorMission;
            SetUpProgressBar(mayorMission);
            SetUpButton(mayorMission);
        }

        private void SetUpProgressBar(BasicMissionData mayorMission)
        {
            var upgradeData = mayorMission.UpgradeData;
            _itemsCounter.text = string.Format(ITEMS_COUNTER_FORMAT,
                upgradeData.QuestItemsBalance,
                upgradeData.QuestItemsRequired);
            // Cast to float before dividing so the fraction is not truncated; 30 of 120 bricks
            // gives 0.25.
            _bricksCollectedSlider.value = (float)upgradeData.QuestItemsBalance / upgradeData.QuestItemsRequired;
            // The fill is shown only when the slider value is not zero within float.Epsilon.
            if (MathUtils.ApproximatelyEquals(_bricksCollectedSlider.value, 0, float.Epsilon))
            {
                GameObjectUtils.SafeSetActive(_sliderFill, false);
            }
            else
            {
                GameObjectUtils.SafeSetActive(_sliderFill, true);
            }
        }

        private void SetUpButton(BasicMissionData mayorMission)
        {
            var upgradeData = mayorMission.UpgradeData;
            // For example, 3 of 5 quests done keeps the button disabled; at 5 of 5 it switches to
            // buying bricks with gems.
            if (upgradeData.CurrentProgress < upgradeData.TargetProgress)
            {
                _buttonController.SetUp(mayorMission, MayorMissionState.Disabled, DISABLED_BUTTON_TEXT);
            }
            else
            {
                _buttonController.SetUp(mayorMission, MayorMissionState.BuyWithGems, BUY_BRICKS_TEXT);
            }
        }
    }
}
