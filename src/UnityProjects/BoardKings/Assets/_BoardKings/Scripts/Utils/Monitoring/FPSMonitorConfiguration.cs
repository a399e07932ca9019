/*
 * Settings for a frame-rate monitor; it is enabled by default, and the alert threshold starts at
 * 0.
 */
using MideRel.Configuration.Interfaces;

namespace BoardKings.Utils.Monitoring
{
    public class FPSMonitorConfiguration : IConfigurable
    {
        public bool Enabled { get; set; }

        public int FPSAlertThreshold { get; set; }

        public FPSMonitorConfiguration()
        {
            Enabled = true;
        }
    }
}
