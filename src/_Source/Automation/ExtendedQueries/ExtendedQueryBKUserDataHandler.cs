/*
 * Answers the "BKUserData" automation query. It locates the BKGameRoot in the scene, reaches its
 * injection binder through the cross-context interface, and runs every lookup in a fixed table to
 * build a key-to-string map. That map is returned as a single result attached to the root's
 * GameObject. When the root, its context or the binder is missing, an empty array comes back
 * instead. Each lookup falls back to string.Empty when its model is absent or not ready, so every
 * key in the table appears in a successful result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Appsflyer;
using BoardKings.Game;
using BoardKings.Game.Session;
using BoardKings.Promotion;
using BoardKings.Utils.StrangeIoc.ApplicationLifecycle.Signals;
using JaldeLia.TestingAutomation.Queries.Extended;
using MideRel.Extensions;
using MideRel.Utils;
using strange.extensions.context.api;
using strange.extensions.context.impl;
using strange.extensions.injector.api;
using UnityEngine;
using RSG;
using strange.extensions.command.impl;

namespace BoardKings.Automation.ExtendedQueries
{
    public class ExtendedQueryBKUserDataHandler : ExtendedQueryHandler
    {
        /// <summary>
        /// Static table from result key to lookup; adding an entry adds that key to every result
        /// without touching GetResults.
        /// </summary>
        private static readonly Dictionary<string, Func<IInjectionBinder, string>> QueriesForData =
            new Dictionary<string, Func<IInjectionBinder, string>>
            {
                { "UserId", GetUserId },
                { "AppsFlyerData", GetAppsFlyerData },
                { "PromoPopupId", GetPromoId }
            };

        public override string Name { get { return "BKUserData"; } }

        public override ExtendedQueryResult[] GetResults()
        {
            var emptyResult = new ExtendedQueryResult[0];

            var root = UnityEngine.Object.FindObjectOfType(typeof(BKGameRoot)) as BKGameRoot;
            bool failed = root == null || root.context == null;
            if (failed)
            {
                return emptyResult;
            }

            // A context that is not ICrossContextCapable gives a null binder and therefore the
            // empty result.
            var crossContext = root.context as ICrossContextCapable;
            var injectionBinder = crossContext != null ? crossContext.injectionBinder : null;
            if (injectionBinder == null)
            {
                return emptyResult;
            }
            
            var dictionary = new Dictionary<string, string>();

            foreach (var item in QueriesForData)
            {
                dictionary[item.Key] = item.Value(injectionBinder);
            }

            var list = new List<ExtendedQueryResult>()
            {
                new ExtendedQueryResult(root.gameObject, dictionary)
            };

            return list.ToArray();
        }
        
        private static string GetUserId(IInjectionBinder injectionBinder)
        {
            var sessionModel = injectionBinder.GetInstance<ISessionModel>();
            
            // PlayerKey is read only once the session model reports IsInitialized.
            return sessionModel != null && sessionModel.IsInitialized ? sessionModel.PlayerKey : string.Empty;
        }

        private static string GetAppsFlyerData(IInjectionBinder injectionBinder)
        {
            var model = injectionBinder.GetInstance<IAppsFlyerModel>();
 
            return model != null && model.IsAppsFlyerDataSet ? JsonUtil.Serialize(model.GetAppsFlyerData()) : string.Empty;
        }

        private static string GetPromoId(IInjectionBinder injectionBinder)
        {
            var model = injectionBinder.GetInstance<IPromotionManager>();

            // Only the popup ID of the first entry in SequentialPromotions is reported; a list
            // failing the IsNullOrEmpty check gives string.Empty.
            return model != null && !model.SequentialPromotions.IsNullOrEmpty() ? model.SequentialPromotions[0].Data.PromoPopupID : string.Empty;
        }
    }
}
