/*
 * Configuration strings for the settings panel: a help URL, three community links and a support
 * mail address, with no logic.
 */
using BoardKings.Game.Configuration;
using MideRel.Configuration.Interfaces;

namespace BoardKings.Game.Configuration
{
    public class SettingsPanelConfiguration : IConfigurable
    {
        public string HelpUrl { get; set; }

        public string FacebookCommunityLink { get; set; }

        public string InstagramCommunityLink { get; set; }

        public string TwitterCommunityLink { get; set; }

        public string SupportMail { get; set; }
    }
}
