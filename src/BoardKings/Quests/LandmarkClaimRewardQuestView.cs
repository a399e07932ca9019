/*
 * View for the landmark bubble, which has an upgrade quest section and a claim-cop section, each
 * with its own animator. The inherited _questAnimator picks which of the two the base bubble opens
 * and closes. The parameterless CloseBubble only raises a signal so the mediator can decide the
 * claim section's visibility and call the bool overload, which does the real close. UpdateTimer
 * switches between a countdown with fill and text and the collect content, and the deploy button
 * raises a signal for the mediator.
 */
using System;
using BoardKings.Economy;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Quests
{
    public class LandmarkClaimRewardQuestView : CanAlmostAffordBuildingQuestView
    {
        /// <summary>
        /// Hours absorb whole days, so a span of 1 day 2 h 3 min 4 s shows as 26:03:04.
        /// </summary>
        private const string TICKER_TEXT_FORMAT = "{0:00}:{1:00}:{2:00}";

        [SerializeField] private GameObject _upgradeQuestContainer;

        [SerializeField] private GameObject _claimCopQuestContainer;
        [SerializeField] private Animator _copQuestAnimator;
        [SerializeField] private Animator _upgradeQuestAnimator;

        [SerializeField] private GameObject _timerDisaply;
        [SerializeField] private GameObject _copClaimDisplay;

        [SerializeField] private Image _timerFillImg;
        [SerializeField] private Text _timerText;
        [SerializeField] private GameObject _timerContentContainer;
        [SerializeField] private GameObject _collectContentContainer;

        [SerializeField] private Button _deployRewardButton;
        public readonly Signal DeployRewardClickedSignal = new Signal();
        public readonly Signal CloseBubbleRequestedSignal = new Signal();


        public override void OpenBubble()
        {
            // Opening the upgrade section hides the claim section first.
            if (_questAnimator == _upgradeQuestAnimator)
            {
                ShowHideClaimQuest(false);
            }
            
            base.OpenBubble();
        }
        
        public override void CloseBubble()
        {
            // Only raises the request; the mediator answers by calling CloseBubble(bool).
            CloseBubbleRequestedSignal.Dispatch();
        }

        public void CloseBubble(bool shouldHideClaimQuest)
        {
            // No-op when already closed, so repeated close requests do nothing.
            if (!IsOpen)
            {
                return;
            }
            base.CloseBubble();
            
            // Claim section visibility is reset only when the upgrade animator was the one in use;
            // true shows the section.
            if (_questAnimator == _upgradeQuestAnimator)
            {
                ShowHideClaimQuest(shouldHideClaimQuest);
            }
        }

        public override void Setup(BKResource availableFunds, int currentScore, BuildingQuestData questData,
            Vector3 buildingWorldPosition)
        {
            base.Setup(availableFunds, currentScore, questData, buildingWorldPosition);

            // Without upgrade data the upgrade section is hidden.
            if (questData.UpgradeData == null)
            {
                ShowHideUpgradeQuest(false);
            }
        }

        public void ShowHideClaimQuest(bool isVisible)
        {
            _claimCopQuestContainer.SetActive(isVisible);
        }

        public void UpdateTimer(TimeSpan timeSpanToReward, TimeSpan totalTime)
        {
            bool isCopClaimDisplay = timeSpanToReward.TotalSeconds <= 0;
            if (!isCopClaimDisplay)
            {
                // InverseLerp(total, 0, remaining) rises as time runs out. With a total of 3600 s
                // and 900 s left it gives 0.75. The clamp keeps at least 0.05 visible, including
                // when the total is zero and InverseLerp returns 0.
                float position =
                    Mathf.InverseLerp((float) totalTime.TotalSeconds, 0, (float) timeSpanToReward.TotalSeconds);

                _timerFillImg.fillAmount = Mathf.Clamp(position, 0.05f, 1f);
                _timerText.text = string.Format(TICKER_TEXT_FORMAT, timeSpanToReward.Hours + timeSpanToReward.Days * 24,
                    timeSpanToReward.Minutes, timeSpanToReward.Seconds);
            }

            // The countdown pair and the collect pair are always toggled opposite to each other.
            _timerDisaply.SetActive(!isCopClaimDisplay);
            _timerContentContainer.SetActive(!isCopClaimDisplay);
            _copClaimDisplay.SetActive(isCopClaimDisplay);
            _collectContentContainer.SetActive(isCopClaimDisplay);
        }

        public void SetDeployButtonInteractivity(bool isInteractive)
        {
            _deployRewardButton.interactable = isInteractive;
        }

        public void OnDeployButtonClick()
        {
            // The mediator handles this by disabling the button and requesting the reward
            // collection.
            DeployRewardClickedSignal.Dispatch();
        }

        public void OpenClaimCopQuest()
        {
            // Selects the cop animator before opening, so the base bubble animates the claim
            // section.
            _questAnimator = _copQuestAnimator;
            OpenBubble();
        }

        public void OpenUpgradeQuest()
        {
            // If the cop section is already open, the animator stays on it, so OpenBubble acts on
            // the cop section rather than switching.
            bool shouldSkipOpenBubble = _questAnimator == _copQuestAnimator && IsOpen;
            if (!shouldSkipOpenBubble)
            {
                _questAnimator = _upgradeQuestAnimator;
            }

            OpenBubble();
        }

        public void ShowHideUpgradeQuest(bool isVisible)
        {
            _upgradeQuestContainer.SetActive(isVisible);
        }
    }
}
