/*
 * Connects the card deck view to game services: it hands itself to the deck service as the
 * IBKCardDeck that the service drives, forwarding each draw, reveal, float, hide and reset call to
 * the view. It also pushes two flags to the view: whether reward videos are offered from the deck,
 * recomputed when video availability changes or a board finishes building, and whether the player
 * is low on rolls, polled through Update. A click on the deck starts the reward-video sequence
 * unless the player is engaged. Subscriptions made in OnRegister are undone in OnRemove.
 */
using BoardKings.Board;
using BoardKings.GUI.Signals;
using BoardKings.Player;
using BoardKings.Services;
using BoardKings.Tutorial;
using BoardKings.Utils.StrangeIOC;
using BoardKings.VideoReward;
using MideRel.Configuration.Interfaces;
using RSG;
using UnityEngine;


namespace BoardKings.Cards.Deck {
    public class CardDeckMediator : BaseMediator<CardDeckView>, IBKCardDeck {
        /// <summary>
        /// Null until the first check, so the first initialised poll always writes to the view;
        /// afterwards it holds the last value sent so unchanged results are skipped.
        /// </summary>
        private bool? _lastLowOnRolls;
        /// <summary>
        /// Read from the configuration manager in OnRegister; the low-on-rolls check reads its
        /// threshold from here.
        /// </summary>
        private BKVideoRewardConfiguration _videoRewardConfiguration;

        public CardDeckMediator() {
        }

        [Inject]
        public IConfigurationManager ConfigurationManager {
            get;
            private set;
        }

        [Inject]
        public IPlayerModel PlayerModel {
            get;
            private set;
        }

        [Inject]
        public IBKCardDeckService BKCardDeckService {
            get;
            private set;
        }

        [Inject]
        public IBKVideoRewardAdapter VideoRewardAdapter {
            get;
            private set;
        }

        [Inject]
        public ITutorialModel TutorialModel {
            get;
            private set;
        }

        [Inject]
        public IBoardModel BoardModel {
            get;
            private set;
        }

        [Inject]
        public IPlayerEngagementService PlayerEngagementService {
            get;
            private set;
        }

        [Inject]
        public BoardKings.Board.Signals.BoardCreationFinishedSignal BoardCreationFinishedSignal {
            get;
            private set;
        }

        [Inject]
        public BackPanelWorldObjectClickedSignal BackPanelWorldObjectClickedSignal {
            get;
            private set;
        }

        [Inject]
        public StartRewardVideoCardSequenceSignal StartRewardVideoCardSequenceSignal {
            get;
            private set;
        }

        public override void OnRegister() {
            base.OnRegister();

            // The service is given this mediator before the view is initialised; OnRemove
            // deinitialises the service last, after the signal and event handlers are removed.
            BKCardDeckService.Initialize(this);
            VideoRewardAdapter.VideoAvailabilityChanged += OnVideoAvailabilityChanged;

            MediatedView.Initialize();

            BoardCreationFinishedSignal.AddListener(OnBoardCreationFinished);
            BackPanelWorldObjectClickedSignal.AddListener(OnWorldObjectClick);

            // Fetched after the subscriptions, so any handler that reaches the low-on-rolls check
            // must run after OnRegister has finished.
            _videoRewardConfiguration = ConfigurationManager.GetConfiguration<BKVideoRewardConfiguration>();
        }

        public override void OnRemove() {
            base.OnRemove();

            BoardCreationFinishedSignal.RemoveListener(OnBoardCreationFinished);
            BackPanelWorldObjectClickedSignal.RemoveListener(OnWorldObjectClick);

            VideoRewardAdapter.VideoAvailabilityChanged -= OnVideoAvailabilityChanged;

            BKCardDeckService.Deinitialize();
        }

        /// <summary>
        /// The IBKCardDeck methods below forward to the view unchanged and return its promises, so
        /// callers chain on the view's animations.
        /// </summary>
        public IPromise DrawVideoCard(Vector3 targetPosition, Quaternion targetRotation) {
            return MediatedView.DrawVideoCard(targetPosition, targetRotation);
        }

        public IPromise RevealDrawnVideoCard(CardData cardData, Vector3 targetPosition, Quaternion targetRotation) {
            return MediatedView.RevealDrawnVideoCard(cardData, targetPosition, targetRotation);
        }

        public void PlayVideoCardFloatingAnimation() {
            MediatedView.PlayVideoCardFloatingAnimation();
        }

        public IPromise PlayVideoCardHidingAnimation() {
            return MediatedView.PlayVideoCardHidingAnimation();
        }

        public void ResetVideoCard() {
            MediatedView.ResetVideoCard();
        }

        private void OnViewClicked() {
            // Clicks while the player is engaged are ignored; otherwise the sequence starts tagged
            // with the CardDeck trigger type.
            bool isPlayerEngaged = PlayerEngagementService.IsPlayerEngaged;
            if (!isPlayerEngaged) {
                StartRewardVideoCardSequenceSignal.Dispatch(RewardVideoSequenceTriggerType.CardDeck);
            }
        }

        private void OnVideoAvailabilityChanged(bool areVideosAvailable) {
            // All four must hold. Example: videos available on the player's own board but with the
            // tutorial running gives false, so the deck shows no video card.
            bool videosAvailableForDeck = 
                PlayerModel.IsInitialized && 
                areVideosAvailable && 
                BoardModel.IsOwnBoard && 
                !TutorialModel.IsTutorialInProgress;

            MediatedView.SetVideosAvailable(videosAvailableForDeck);
        }

        private void OnBoardCreationFinished() {
            // Re-evaluates with the adapter's current availability, because the own-board and
            // tutorial conditions are only read when this handler runs.
            OnVideoAvailabilityChanged(VideoRewardAdapter.IsVideoAvailable);
        }

        private void OnWorldObjectClick(RaycastHit hit) {
            // Hits on objects without a CardDeckView yield null, which never equals the mediated
            // view, so only clicks on this deck count.
            CardDeckView deckView = hit.transform.GetComponent<CardDeckView>();
            if (deckView == MediatedView) {
                OnViewClicked();
            }
        }

        private void UpdateRecalculateLowOnRolls() {
            // Skips until the player model is initialised, leaving _lastLowOnRolls untouched so
            // the first real value is still sent.
            if (!PlayerModel.IsInitialized) {
                return;
            } 

            int energy = PlayerModel.Energy;
            // Inclusive threshold. Example: threshold 5, energy 5 gives low, energy 6 gives not
            // low; the view is only written when the result flips.
            bool isLow = energy <= _videoRewardConfiguration.ExtraNudgeRollThreshold;
            bool shouldUpdate = !_lastLowOnRolls.HasValue || (_lastLowOnRolls.Value != isLow);
            if (shouldUpdate) {
                MediatedView.SetLowOnRolls(isLow);

                _lastLowOnRolls = isLow;
            }
        }

        void Update() {
            // Runs the low-on-rolls check on every call; writes to the view stay limited to
            // changes.
            UpdateRecalculateLowOnRolls();
        }
    }
}
