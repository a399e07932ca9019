/*
 * Drives the shop's hyper power view from the hyper power service's settings. It fills the view
 * when registered, fills it again whenever the hyper power start signal fires, and stops listening
 * when removed.
 */
namespace BoardKings.GUI.Shop
{
    using BoardKings.HyperPower.Signals;
    using BoardKings.LoginSettings;
    using BoardKings.Services;
    using BoardKings.Utils.StrangeIOC;

    public class ShopHyperPowerMediator : BaseMediator<ShopHyperPowerView>
    {
        [Inject]
        public IHyperPowerService HyperPowerService { get; private set; }

        [Inject]
        public ILoginSettingsModel LoginSettingsModel { get; private set; }

        [Inject]
        public HyperPowerStartSignal HyperPowerStartSignal { get; private set; }

        /// <summary>
        /// The listener is added before the first fill. OnRemove removes the same method so the
        /// signal no longer calls into a removed mediator.
        /// </summary>
        public override void OnRegister()
        {
            base.OnRegister();
            HyperPowerStartSignal.AddListener(OnSettingsUpdated);
            InitializeHyperPower();
        }

        private void OnSettingsUpdated()
        {
            InitializeHyperPower();
        }

        public override void OnRemove()
        {
            HyperPowerStartSignal.RemoveListener(OnSettingsUpdated);
            base.OnRemove();
        }

        /// <summary>
        /// The view is hidden when settings are missing or the banner data turns hyper off.
        /// Otherwise Initialize(IsHyperPowerOn) also hides it when hyper power is off, although the
        /// texts are still filled.
        /// </summary>
        private void InitializeHyperPower()
        {
            var hyperPowerSettings = HyperPowerService.HyperPowerSettings;

            if (hyperPowerSettings == null ||
                !hyperPowerSettings.BannerData.ShowHyper)
            {
                MediatedView.Initialize(false);
                return;
            }


            MediatedView.Initialize(hyperPowerSettings.IsHyperPowerOn);
            MediatedView.SetHyperDuration(hyperPowerSettings.DurationInMinutes);
            MediatedView.SetHyperCapacity(hyperPowerSettings.BannerData.CapacityIncrease);
            MediatedView.SetHyperRegeneration(hyperPowerSettings.BannerData.OldRefillAmount, hyperPowerSettings.BannerData.NewRefillAmount);
        }
    }
}
