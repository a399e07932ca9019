/*
 * Decides when the police building's quest view shows its buy-a-cop offer, and forwards the view's
 * buy and close actions to the landing quest manager. Two flags drive it: whether the player's
 * current tile links to this quest's building, and whether the manager has a cop to sell. The
 * offer shows only when both hold. A dice throw clears the first flag and the end of a move
 * recomputes it. A landing quest update recomputes the second, and each change then calls
 * ShowHideCopQuest. Until Start caches the view, ShowHideCopQuest returns early, so Start
 * recomputes both flags to bring the view in line.
 */
using BoardKings.Board;
using BoardKings.Board.Signals;
using BoardKings.Dice.Communication;
using BoardKings.Dice.Signals;
using BoardKings.Player.Signals;
using BoardKings.Police;
using BoardKings.Quests.Signals;
using strange.extensions.mediation.impl;
using System.Collections.Generic;
using UnityEngine;

namespace BoardKings.Quests
{
    public class PoliceQuestMediator : BaseDependencyBuildingQuestMediator
    {
        [Inject]
        public PoliceQuestView PoliceQuestView { get; private set; }

        [Inject]
        public MovePlayerFinishedSignal MovePlayerFinishedSignal { get; set; }

        [Inject]
        public ShowDiceThrowSignal ShowDiceThrowSignal { get; set; }

        [Inject]
        public IBoardModel BoardModel { get; set; }

        [Inject]
        public ILandingQuestManager LandingQuestManager { get; set; }

        [Inject]
        public BoardCreationFinishedSignal BoardCreationFinishedSignal { get; set; }

        [Inject]
        public LandingQuestUpdatedSignal LandingQuestUpdatedSignal { get; set; }

        [Inject]
        public ILocalPlayerPoliceModel LocalPlayerPoliceModel { get; set; }

        protected override BaseBuildingQuestView MediatedBaseBuildingQuestView
        {
            get { return PoliceQuestView; }
        }

        /// <summary>
        /// Null until Start runs, and ShowHideCopQuest uses that to skip updates that arrive before
        /// then.
        /// </summary>
        private PoliceQuestView _policeQuestView;

        private bool _isPlayerOnPolice;

        private bool _hasCopForPurchase;

        /// <summary>
        /// Signals handled before this point only changed the flags and left the view untouched, so
        /// both flags are recomputed once the view is cached.
        /// </summary>
        public void Start()
        {
            _policeQuestView = (PoliceQuestView) MediatedBaseBuildingQuestView;
            SetIsPlayerOnPolice();
            OnLandingQuestUpdated();
        }

        public override void OnRegister()
        {
            base.OnRegister();

            MovePlayerFinishedSignal.AddListener(OnMovePlayerFinished);
            ShowDiceThrowSignal.AddListener(OnMovePlayerStart);
            LandingQuestUpdatedSignal.AddListener(OnLandingQuestUpdated);
            PoliceQuestView.BuyCopClicked.AddListener(OnBuyCopClicked);
            PoliceQuestView.OnCloseBubble.AddListener(OnCloseBubble);
            PoliceQuestView.PoliceBubbleOpeningSignal.AddListener(RefreshViewInfo);
        }

        public override void OnRemove()
        {
            base.OnRemove();

            MovePlayerFinishedSignal.RemoveListener(OnMovePlayerFinished);
            ShowDiceThrowSignal.RemoveListener(OnMovePlayerStart);
            LandingQuestUpdatedSignal.RemoveListener(OnLandingQuestUpdated);
            PoliceQuestView.BuyCopClicked.RemoveListener(OnBuyCopClicked);
            PoliceQuestView.OnCloseBubble.RemoveListener(OnCloseBubble);
            PoliceQuestView.PoliceBubbleOpeningSignal.RemoveListener(RefreshViewInfo);
        }

        /// <summary>
        /// A fake police building has its icons, bubble and progress bar hidden by the view, so the
        /// base affordability update is skipped for it.
        /// </summary>
        protected override void UpdateViewAffordability()
        {
            if (MediatedBaseBuildingQuestView.QuestData.UpgradeData.FakePoliceBuilding)
                return;

            base.UpdateViewAffordability();
        }

        /// <summary>
        /// purchased is the view's record of whether the buy button caused the bubble to close.
        /// </summary>
        private void OnCloseBubble(bool purchased)
        {
            LandingQuestManager.CopBubbleClose(purchased);
        }

        private void OnBuyCopClicked()
        {
            LandingQuestManager.PurchaseCop();
        }

        private void OnLandingQuestUpdated()
        {
            _hasCopForPurchase = LandingQuestManager.HasCopToPurchase();

            ShowHideCopQuest();
        }

        /// <summary>
        /// During the tutorial the flag stays false from the dice throw, so no cop offer appears
        /// after a tutorial move.
        /// </summary>
        private void OnMovePlayerFinished(ServerResponseDiceThrow serverResponseDiceThrow)
        {
            if (PlayerModel.IsOnTutorial)
                return;

            SetIsPlayerOnPolice();
        }

        /// <summary>
        /// Runs when a dice throw is shown: the player is leaving the tile, so the offer stays
        /// hidden for the whole move.
        /// </summary>
        private void OnMovePlayerStart(IList<byte> stuff)
        {
            _isPlayerOnPolice = false;
            ShowHideCopQuest();
        }

        private void SetIsPlayerOnPolice()
        {
            // Example: if the player's tile links to building 7 and this quest upgrades building
            // 7, the flag becomes true, and any other building index makes it false.
            byte index = BoardModel.GetPathTile(PlayerModel.CurrentOnBoardIndex).PathTile.LinkedBuildingIndex;

            byte policeBuildingIndex = MediatedBaseBuildingQuestView.QuestData.UpgradeData.BuildingIndexToUpgrade;

            _isPlayerOnPolice = index == policeBuildingIndex;

            ShowHideCopQuest();
        }

        private void ShowHideCopQuest()
        {
            if (_policeQuestView == null)
                return;

            bool shouldShow = _isPlayerOnPolice && _hasCopForPurchase;

            if (shouldShow)
            {
                _policeQuestView.ShowCopQuest(LandingQuestManager.CopGemPrice(), LocalPlayerPoliceModel.PoliceCount, BoardModel.GetMaxPoliceCarLimit());
            }
            else
            {
                _policeQuestView.HideCopQuest();
            }
        }

        /// <summary>
        /// Runs as the view opens a bubble, so the price and count texts show current values. It
        /// reads the view cached in Start.
        /// </summary>
        private void RefreshViewInfo()
        {
            _policeQuestView.RefreshInfo(LandingQuestManager.CopGemPrice(), LocalPlayerPoliceModel.PoliceCount, BoardModel.GetMaxPoliceCarLimit());
        }
    }
}
