/*
 * Provides automation IDs keyed by path; Initialize loads them asynchronously and resolves with a
 * dictionary.
 */
using System.Collections.Generic;
using RSG;

namespace BoardKings.Shop.Services
{
    public interface IShopAutomationService
    {
        Dictionary<string, string> AutomationIDsByPath { get; }
        IPromise<Dictionary<string, string>> Initialize();
    }
}
