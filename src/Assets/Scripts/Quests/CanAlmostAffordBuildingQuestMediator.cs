/*
 * Mediates a building quest the player cannot fully pay for in keys. It shows a price in which the
 * missing keys are replaced by gems. On buy, it either requests the upgrade or opens the gem shop.
 * The displayed price is recalculated whenever player data changes and when the view signals that
 * its setup has finished.
 */
using BoardKings.Economy;
using BoardKings.GUI.Shop.Communication.Signals;
using BoardKings.LoginSettings;
using BoardKings.Player.Signals;
using strange.extensions.mediation.impl;

namespace BoardKings.Quests
{
    public class CanAlmostAffordBuildingQuestMediator : BaseBuildingQuestMediator
    {
        [Inject]
        public CanAlmostAffordBuildingQuestView MediatedBuildingQuestView { get; set; }
        [Inject]
        public PlayerDataChangedSignal PlayerDataChangedSignal { get; set; }
        [Inject]
        public ILoginSettingsModel LoginSettingsModel { get; private set; }

        [Inject]
        public OpenShopSignal OpenShopSignal { get; set; }

        protected override BaseBuildingQuestView MediatedBaseBuildingQuestView
        {
            get
            {
                return MediatedBuildingQuestView;
            }
        }

        protected override void UpdateViewAffordability()
        {
            MediatedBuildingQuestView.UpdateAvailableFunds(PlayerModel.GetPlayerResourcesClone());
        }

        protected override bool CanAffordUpgrade(BuildingQuestData questData)
        {
            return true;
        }

        /// <summary>
        /// Base listeners are added first here and removed last in OnRemove, so the two methods
        /// mirror each other.
        /// </summary>
        public override void OnRegister()
        {
            base.OnRegister();

            PlayerDataChangedSignal.AddListener(OnPlayerdataChanged);
            MediatedBuildingQuestView.SetupFinished.AddListener(RecalculatePrice);
        }

        public override void OnRemove()
        {
            PlayerDataChangedSignal.RemoveListener(OnPlayerdataChanged);
            MediatedBuildingQuestView.SetupFinished.RemoveListener(RecalculatePrice);
            base.OnRemove();
        }

        private void OnPlayerdataChanged()
        {
            // Player data can change before the view has a quest, in which case there is nothing
            // to price yet.
            if (MediatedBuildingQuestView.QuestData == null)
            {
                return;
            }

            RecalculatePrice();
        }

        private void RecalculatePrice()
        {
            BKResource originalPrice = MediatedBuildingQuestView.QuestData.UpgradeData.Price;
            BKResource expectedPrice = originalPrice;
            BKResource currentPlayerResources = PlayerModel.GetPlayerResourcesClone();

            // Example: a price of 10 keys with 7 held gives 3 missing keys. With 12 held the
            // result is negative, and the plain price is shown against the player's resources.
            long missingKeys = originalPrice.Keys - currentPlayerResources.Keys;
            if (missingKeys <= 0)
            {
                // Already has enough keys!
                MediatedBuildingQuestView.UpdateAvailableFunds(currentPlayerResources);
                return;
            }

            // The gem cost of the key shortfall comes from the login settings, given the keys held
            // and the keys required.
            int gemsToBuy = LoginSettingsModel.GetMissingGems(currentPlayerResources.Keys, originalPrice.Keys);

            // The keys shown drop to what the player holds (10 - 3 = 7 in the example), and the
            // gems for the missing 3 are added to the gem part of the price.
            expectedPrice.Keys = originalPrice.Keys - missingKeys;
            expectedPrice.PremiumCurrency += gemsToBuy;

            MediatedBuildingQuestView.UpdateAvailableFunds(expectedPrice, currentPlayerResources);
        }

        /// <summary>
        /// Buying is gated on gems alone. The missing gems are computed from the keys held now, and
        /// the upgrade is requested only if the player's gems cover them. Otherwise the shop opens
        /// for premium currency, with the building quest as the source.
        /// </summary>
        protected override void OnRequestQuestBuyClick()
        {
            if (MediatedBaseBuildingQuestView.QuestData == null)
            {
                return;
            }

            int missingGems = LoginSettingsModel.GetMissingGems(PlayerModel.Keys, MediatedBuildingQuestView.QuestData.UpgradeData.Price.Keys);

            if (PlayerModel.PremiumCurrency >= missingGems)
            {
                RequestBuildingUpgradeSignal.Dispatch(MediatedBaseBuildingQuestView.QuestData.UpgradeData, false);
            }
            else
            {
                OpenShopSignal.Dispatch(OpenShopSourceType.BuildingQuest, PurchaseItemType.Premium);
            }

        }
    }
}
