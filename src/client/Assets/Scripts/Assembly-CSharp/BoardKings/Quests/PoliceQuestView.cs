/*
 * Police building's quest bubble, which can carry a cop purchase panel beside the ordinary upgrade
 * quest. PoliceOpenBubble picks the cop or normal animator, then asks listeners through
 * PoliceBubbleOpeningSignal to refresh prices. Closing goes through SetIsOpen, which restores a
 * cop panel hidden by a normal bubble and reports through OnCloseBubble whether the buy button
 * caused the close. ShowCopQuest and HideCopQuest switch the cop panel on and off.
 */
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Quests
{
    public class PoliceQuestView : DependencyBuildingQuestView
    {
        private const string COPS_AMOUNT_FORMAT = "{0}/{1}";

        public override bool IsOpen
        {
            get { return base.IsOpen; }
            set { SetIsOpen(value); }
        }

        [SerializeField]
        protected Animator _copQuestAnimator;

        [SerializeField]
        protected Animator _noramlQuestAnimator;

        [SerializeField]
        private GameObject _copsQuestRoot;

        [SerializeField]
        private Text _copsText;

        [SerializeField]
        private Text _copsGemPriceText;

        public readonly Signal BuyCopClicked = new Signal();

        public readonly Signal<bool> OnCloseBubble = new Signal<bool>();

        /// <summary>
        /// True while a normal bubble has hidden the cop panel, and it tells the close handling to
        /// bring the panel back.
        /// </summary>
        private bool _normalQuestDependencyBubbleOpen;

        private bool _copQuestActivated;

        private bool _purchaseRequested;

        private static int FAST_IDLE_HASH = Animator.StringToHash("fastIdle");

        public readonly Signal PoliceBubbleOpeningSignal = new Signal();

        public override void UpdateAvailableFunds(Economy.BKResource availableFunds, int currentScore)
        {
            base.UpdateAvailableFunds(availableFunds, currentScore);
        }

        /// <summary>
        /// The flag is set before CloseBubble so that the close it triggers reports a purchase
        /// through OnCloseBubble.
        /// </summary>
        public void OnBuyCopButtonClicked()
        {
             _purchaseRequested = true;
             BuyCopClicked.Dispatch();
             CloseBubble();
        }

        protected override void ApplyQuestIcon()
        {
            if (QuestData.UpgradeData.FakePoliceBuilding)
            {
                _lockIcon.gameObject.SetActive(false);
                _upgradeIcon.gameObject.SetActive(false);
                _bubbleRoot.SetActive(false);
                _progressBarRoot.SetActive(false);
            }
            else
            {
                base.ApplyQuestIcon();
            }
        }

        /// <summary>
        /// The animator is swapped only while closed, so reopening an open bubble keeps the current
        /// one. The purchase flag is cleared after the opening signal and before OpenBubble, so a
        /// close reports a purchase only when the buy button was pressed since this open.
        /// </summary>
        public void PoliceOpenBubble(bool buyCupBubble)
        {
            if (!IsOpen)
            {
                if (buyCupBubble)
                {
                    _questAnimator = _copQuestAnimator;
                }
                else
                {
                    _questAnimator = _noramlQuestAnimator;
                    _copsQuestRoot.SetActive(false);
                    _normalQuestDependencyBubbleOpen = true;
                }
            }

            PoliceBubbleOpeningSignal.Dispatch();

            _purchaseRequested = false;
            OpenBubble();
        }

        protected void SetIsOpen(bool value)
        {
            // Each assignment of false dispatches OnCloseBubble, whether or not the bubble was
            // open. The cop panel comes back only if a normal bubble had hidden it and the cop
            // quest is still active.
            if (value == false)
            {
                if (_normalQuestDependencyBubbleOpen)
                {
                    _normalQuestDependencyBubbleOpen = false;

                    if (_copQuestActivated)
                    {
                        _copsQuestRoot.SetActive(true);
                    }
                }
                OnCloseBubble.Dispatch(_purchaseRequested);
            }

            base.IsOpen = value;
        }

        public void ShowCopQuest(int copGemPrice, int policeCount, int maxPoliceCount)
        {
            _copQuestActivated = true;
            RefreshInfo(copGemPrice, policeCount, maxPoliceCount);
            _copQuestAnimator.SetTrigger(FAST_IDLE_HASH);
            _copsQuestRoot.SetActive(true);
        }

        public void RefreshInfo(int copGemPrice, int policeCount, int maxPoliceCount)
        {
            _copsGemPriceText.text = copGemPrice.ToString();
            // Example: a price of 50, 2 cops and a limit of 5 show "50" and "2/5".
            _copsText.text = string.Format(COPS_AMOUNT_FORMAT, policeCount, maxPoliceCount);
        }

        public void HideCopQuest()
        {
            // Clearing both flags keeps a later close from turning the cop panel back on.
            _copQuestActivated = false;
            _normalQuestDependencyBubbleOpen = false;
            _copsQuestRoot.SetActive(false);
        }
    }
}
