using UnityEngine;
using strange.extensions.command.impl;
using BoardKings.Scriptables;
using BoardKings.Environment;
using BoardKings.Avatar;
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Persistence.Local;
using BoardKings.Persistence.Local.Tags;
using BoardKings.Game.StartupSequence.Commands;
using BoardKings.Game.StartupSequence.Signals;
using BoardKings.Player;
using BoardKings.Card.Signals;
using BoardKings.Persistence.Local.ObjectPersister;

namespace Assets.Scripts.Game.StartupSequence.Commands
{
    public class WaitForOpenningSequenceCommand : BaseStartupCommand
    {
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
                    float loadTime = Time.realtimeSinceStartup - PostLoginCommand.timeOfPostLoginCommandExecute;
                    var logEvent = new BKAnalyticsEventGameLoading((int)loadTime);
                    BKAnalyticsManager.SendSessionEvent(logEvent);
                    _reported = true;
                }

                this.LoadedGameVisibleSignal.Dispatch();
            });
        }
    }
}
