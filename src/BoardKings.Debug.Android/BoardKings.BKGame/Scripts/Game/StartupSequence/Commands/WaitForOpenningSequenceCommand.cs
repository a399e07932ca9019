/*
 * Holds the startup sequence until the login context's opening sequence promise settles. It then
 * releases, sends a one-time game-loading analytics event and dispatches LoadedGameVisibleSignal.
 */
using UnityEngine;
using strange.extensions.command.impl;
using BoardKings.Scriptables;
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Game.StartupSequence.Commands;
using BoardKings.Game.StartupSequence.Signals;
using BoardKings.Player;

namespace Assets.Scripts.Game.StartupSequence.Commands
{
    public class WaitForOpenningSequenceCommand : BaseStartupCommand
    {
        /// <summary>
        /// Static, so the loading event is sent at most once per app process, however often this
        /// command runs.
        /// </summary>
        private static bool _reported = false;

        [Inject]
        public LoadedGameVisibleSignal LoadedGameVisibleSignal { get; private set; }


        protected override void InternalExecute(bool forceFail = false)
        {
            Retain();
            LoginContext.OpeningSequencePromise.Finally(() =>
            {
                Release();

                if (!_reported)
                {
                    // Seconds since the post-login command started; the cast truncates, so 12.8
                    // becomes 12.
                    float loadTime = Time.realtimeSinceStartup - PostLoginCommand.timeOfPostLoginCommandExecute;
                    var logEvent = new BKAnalyticsEventGameLoading((int)loadTime);
                    BKAnalyticsManager.SendSessionEvent(logEvent);
                    _reported = true;
                }

                // Dispatched on every run, unlike the analytics event.
                this.LoadedGameVisibleSignal.Dispatch();
            });
        }
    }
}
