/*
 * Holds the settings that choose and build the video reward adapter. When Enabled is false,
 * InstantiateVideoRewardAdapter returns a disabled adapter. Otherwise it builds a Supersonic
 * adapter from the app key, the given user id, the timeout and the integration-validation flag.
 * The result becomes the inner adapter of BKVideoRewardAdapter.
 */
using MideRel.Configuration.Interfaces;
using MideRel.Logs;
using MideRel.VideoReward.Adapters;
using MideRel.VideoReward.Adapters.Disabled;
using MideRel.VideoReward.Adapters.SupersonicVideo;

namespace BoardKings.VideoReward
{
    public class BKVideoRewardConfiguration : IConfigurable
    {
        public bool Enabled { get; set; }
        public int ExtraNudgeRollThreshold { get; set; }
        public bool SupersonicValidateIntegration { get; set; }

        public string AndroidSupersonicAppKey { get; set; }
        public string iOSSupersonicAppKey { get; set; }

        public float SupersonicVideoRewardTimeout { get; set; }
        public int MockAvailableVideoAmount { get; set; }

        public IVideoRewardAdapter InstantiateVideoRewardAdapter(string userId, IJellyLogger logger = null)
        {
            if (!Enabled)
            {
                return new DisabledVideoRewardAdapter();
            }

            string supersonicAppKey = GetSupersonicAppKey();
            return new SupersonicVideoRewardAdapter(supersonicAppKey, userId, SupersonicVideoRewardTimeout, SupersonicValidateIntegration, logger);
        }

        private string GetSupersonicAppKey()
        {
            // Returns AndroidSupersonicAppKey on every platform.
            return AndroidSupersonicAppKey;
        }
    }
}
