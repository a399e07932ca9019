/*
 * Builds a bundle URL from the server URL, a slash and the lowercased bundle name; for example,
 * "cdn/base" and "House_01" give "cdn/base/house_01".
 */
using System;
using UnityEngine;
using MideRel.DownloadableContent.Interfaces;

namespace BoardKings.Building.BuildingLoader.AssetBundles
{
    public class BKDlcUrlBuilder : IDlcUrlBuilder
    {
        public string BuildUrl(string serverUrl, string bundleName, int bundleVersion)
        {
            string versionUrl = string.Format("{0}/{1}", serverUrl, bundleName.ToLower());
            return versionUrl;
        }   
    }
}
