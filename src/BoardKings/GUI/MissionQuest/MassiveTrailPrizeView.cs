/*
 * View for the trail prize panel. It passes reward, sticker style, progress and milestone data to
 * its child controllers, and owns the timer text, the player avatar and the sub-panel animation.
 * Progress always uses the progress bar's instant, non-reverse path. The sub-panel's open state is
 * remembered so that repeated requests for the same state do nothing.
 */
namespace BoardKings.GUI.MissionQuest
{
    using System.Collections.Generic;
    using BoardKings.Utils.Extensions;
    using UnityEngine;
    using UnityEngine.UI;

    public class MassiveTrailPrizeView : MonoBehaviour
    {
        private const string SUB_PANEL_OPEN_ANIMATION_NAME = "MassiveTrailPanelOpen";
        private const string SUB_PANEL_CLOSE_ANIMATION_NAME = "MassiveTrailPanelClose";

        [SerializeField] Color _plusColor = Color.black;
        [SerializeField] MissionQuestRewardPanelController _rewardPanel = null;
        [SerializeField] BasicMissionQuestProgressBarController _progressBar = null;
        [SerializeField] BasicMissionQuestMilestoneController _milestoneController = null;
        [SerializeField] Text _timerLabel = null;
        [SerializeField] Image _playerAvatar = null;
        [SerializeField] Animation _animator = null;

        /// <summary>
        /// The field is nullable so the first ShowHideSubPanel call always runs, whether it opens
        /// or closes, because null equals neither true nor false.
        /// </summary>
        private bool? _panelOpened;


        public void SetReward(RewardPanelVisualData resource)
        {
            _rewardPanel.SetReward(resource, _plusColor);
        }

        public void SetStickerPackStyleSprite(StickerPackBadgeVisualData stickerPackData)
        {
            _rewardPanel.SetStickerPackStyle(stickerPackData);
        }

        public void SetProgress(float percent)
        {
            _progressBar.SetProgress(percent, false, true);
        }

        public List<BasicMissionQuestMilestone> CreateUIMilestones(List<MilestoneVisualData> milestones, int totalTiles)
        {
            return _milestoneController.CreateUIMilestones(milestones, totalTiles);
        }

        public void UpdateTimerLabel(string timerText)
        {
            _timerLabel.text = timerText;
        }

        public void ShowHideSubPanel(bool show, bool immediate = false)
        {
            // When the object is inactive the call returns before the state is recorded, so a
            // later call made while active still plays.
            if (!gameObject.activeInHierarchy || _panelOpened == show)
                return;

            _panelOpened = show;

            var animationName = show ? SUB_PANEL_OPEN_ANIMATION_NAME : SUB_PANEL_CLOSE_ANIMATION_NAME;
            if (immediate)
            {
                _animator.PlayLastFrame(animationName);
            }
            else
            {
                _animator.Play(animationName);
            }
        }

        public void SetPlayerAvatar(Sprite value)
        {
            _playerAvatar.sprite = value;
        }
    }
}
