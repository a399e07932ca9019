/*
 * Loads a path-to-ID map from a JSON text asset and caches it for later reads through
 * AutomationIDsByPath. Initialize hands back a fresh promise on each call: it resolves at once
 * from the cache, or requests the text through the base class's GetTextFromUrl and passes it to
 * HandleLoadedIDs, which parses it and settles the promise. The overridden DownloadText reads the
 * named TextAsset from Unity Resources and forwards its text to HandleResponse.
 */
using System.Collections.Generic;
using BoardKings.Automation;
using BoardKings.Services;
using BoardKings.Utils.RSGPromiseExtensions;
using MideRel.Extensions;
using RSG;
using UnityEngine;

namespace BoardKings.Shop.Services
{
    public class ShopAutomationService : BaseTextLoadingService, IShopAutomationService
    {
        private const string PATH_TO_IDS = "ShopStaticAutomationIDs";
        private const string PARSE_ERROR = "error parsing json";

        private Dictionary<string, string> _automationIDs;
        private Promise<Dictionary<string, string>> promise;

        public ShopAutomationService()
        {
        }

        public Dictionary<string, string> AutomationIDsByPath
        {
            get { return _automationIDs; }
        }

        public IPromise<Dictionary<string, string>> Initialize()
        {
            promise = new Promise<Dictionary<string, string>>();

            // The cache is filled only on a successful parse, so after a rejection the next call
            // loads again.
            if (_automationIDs.IsNullOrEmpty())
            {
                GetTextFromUrl(PATH_TO_IDS).Then(loadedText => { HandleLoadedIDs(loadedText); });
            }
            else
            {
                promise.Resolve(_automationIDs);
            }

            return promise;
        }

        protected override void DownloadText(string url)
        {
            HandleResponse(Resources.Load<TextAsset>(url).text);
        }

        private void HandleLoadedIDs(string loadedText)
        {
            AutomationPathsCollection collection = new AutomationPathsCollection();

            JsonUtility.FromJsonOverwrite(loadedText, collection);

            if (collection.Paths.IsNullOrEmpty() == false)
            {
                _automationIDs = new Dictionary<string, string>();

                foreach (var pair in collection.Paths)
                {
                    // Dictionary.Add throws on a repeated path, so each path in the JSON must be
                    // unique.
                    _automationIDs.Add(pair.Path, pair.ID);
                }

                promise.Resolve(_automationIDs);
            }
            else
            {
                promise.RejectWithGenericException(PARSE_ERROR);
            }
        }
    }
}
