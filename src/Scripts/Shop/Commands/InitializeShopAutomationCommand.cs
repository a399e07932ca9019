using BoardKings.Game.StartupSequence.Commands;
using BoardKings.Shop.Services;
using UnityEngine;

namespace BoardKings.Shop.Commands
{
    /// <summary>
    /// Initializes the <see cref="IShopAutomationService"/> and keeps the startup sequence
    /// waiting until its automation ids have been retrieved.
    /// </summary>
    public class InitializeShopAutomationCommand : BaseStartupCommand
    {
        [Inject]
        public IShopAutomationService ShopAutomationService { get; private set; }

        protected override void InternalExecute(bool forceFail)
        {
            ShopAutomationService.Initialize()
                .Then(automationIds =>
                {
                    Release();
                })
                .Catch(exception =>
                {
                    Debug.LogException(exception);
                    Release();
                });

            Retain();
        }
    }
}
