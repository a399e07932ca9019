/*
 * Holds hyper power settings and the latest hyper power data, and answers banner questions from
 * them. Hyper power counts as active once any data has arrived, and the end timestamp is null
 * until then.
 */
using BoardKings.LoginSettings;
using BoardKings.Timing;
using DataObjects.Timers;

namespace BoardKings.Services
{
    public class HyperPowerService : IHyperPowerService
    {
        [Inject]
        public IServerTimeTranslator ServerTimeTranslator { get; private set; }
        
        public HyperPowerSettings HyperPowerSettings { get; private set; }
        
        public long? HyperPowerEndTimeStamp => _hyperPowerData != null ? _hyperPowerData.HyperPowerEndTimeStamp : (long?)null;
        
        public bool IsHyperPowerActive { get { return _hyperPowerData != null; } }

        /// <summary>
        /// The banner properties all read false when the settings or banner data are missing, so
        /// callers need no null checks.
        /// </summary>
        public bool IsEnergyCapacityBigger { get { return HyperPowerSettings != null && HyperPowerSettings.BannerData != null &&
                    HyperPowerSettings.BannerData.CapacityIncrease > 0; } }
        
        public bool ShowHyper { get { return HyperPowerSettings != null && HyperPowerSettings.BannerData != null && HyperPowerSettings.BannerData.ShowHyper; } }

        public bool ShowTurbo{ get { return HyperPowerSettings != null && HyperPowerSettings.BannerData != null && HyperPowerSettings.BannerData.ShowTurbo; } }

        public bool ShowRockAndRoll { get { return HyperPowerSettings != null && HyperPowerSettings.BannerData != null && HyperPowerSettings.BannerData.ShowRockAndRoll; } }

        private HyperPowerData _hyperPowerData;

        public void Initialize(HyperPowerSettings hyperPowerSettings)
        {
            // Null is ignored, and any earlier settings stay.
            if (hyperPowerSettings == null)
            {
                return;
            }
            
            HyperPowerSettings = hyperPowerSettings;
        }
        
        public void UpdateData(HyperPowerData hyperPowerData)
        {
            // Null is ignored, so nothing in this class turns IsHyperPowerActive back to false.
            if (hyperPowerData == null)
            {
                return;
            }

            _hyperPowerData = hyperPowerData;
        }
    }
}
