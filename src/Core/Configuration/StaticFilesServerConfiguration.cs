/*
 * Configuration values for the static file server: a repository URL, a pre-login file name, and
 * the asset bundle base URL and manifest file name.
 */
using MideRel.Configuration.Interfaces;
using UnityEngine;

namespace BoardKings.Game.Configuration
{
    public class StaticFilesServerConfiguration : IConfigurable
    {
        public string RepositoryUrl { get; set; }

        public string PreLoginFileName { get; set; }

        public string AssetBundleBaseUrl { get; set; }

        public string AssetBundleManifestFileName { get; set; }
    }
}
