/*
 * Strange IoC command that waits for AppsFlyer conversion data, sends it to the game server, and
 * stores the server's processed attribution result in the AppsFlyer model and the analytics person
 * profile. Execute retains the command so it outlives the asynchronous callback. It is then
 * released either at once when the data reports an error, or when the server request finishes.
 * While the player is in the tutorial, the injected server communicator is swapped for one built
 * from the server configuration just for the send, and the previous one is bound back straight
 * after.
 */
using System.Linq;
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Analytics.Events.Data;
using BoardKings.Appsflyer.Communication;
using BoardKings.Appsflyer.Data;
using BoardKings.Game.Communication;
using BoardKings.Game.Communication.Server;
using BoardKings.Logs;
using BoardKings.Player;
using MideRel.Appsflyer;
using MideRel.Configuration.Interfaces;
using MideRel.Logs;
using Newtonsoft.Json;
using strange.extensions.command.impl;

namespace BoardKings.Appsflyer.Commands
{
    /// <summary>
    /// Processes and sends appsflyer conversion data to the server.
    /// Note: Appsflyer will call to our server recommending an action for the client to take on install.
    /// </summary>
    public class AppsflyerProcessConversionDataCommand : Command
    {
        private const string TUTORIAL_MOCK_SERVER_LOG_PREFIX = "TutorialServer";
        private const string LOGGER_PREFIX = "AppsflyerProcessConversionDataCommand";
        [Inject]
        public IAppsflyerManager AppsflyerManager { get; private set; }

        [Inject]
        public IPlayerModel PlayerModel { get; private set; }

        [Inject]
        public IAppsFlyerModel AppsFlyerModel { get; private set; }

        [Inject]
        public IConfigurationManager ConfigurationManager { get; private set; }

        [Inject]
        public IGameServerMediatorService GameServerMediatorService { get; private set; }

        [Inject]
        public IBKAnalyticsManager BKAnalyticManager { get; private set; }

        [Inject]
        public IBKLoggingService BKLoggingService { get; private set; }

        /// <summary>
        /// Set in Initialize after injection, so logging only works once PostConstruct has run.
        /// </summary>
        private IJellyLogger _logger;

        [PostConstruct]
        public void Initialize()
        {
            _logger = BKLoggingService.GetLogger(LOGGER_PREFIX);
        }

        public override void Execute()
        {
            // Without Retain the command would be released when Execute returns, before the
            // conversion data callback arrives.
            Retain();

            _logger.Log("Waiting for appsflyer conversion data to arrive", LogLevelType.Log);
            AppsflyerManager.ProcessConversionData(ProcessConversionData);
        }

        private void BindNonTutorialCommunicator(out MideRel.ServerComms.Interfaces.IServerCommunicator previousCommunicator)
        {
            // The current binding is kept so RebindTutorialCommunicator can restore it after the
            // send.
            previousCommunicator = injectionBinder.GetInstance<MideRel.ServerComms.Interfaces.IServerCommunicator>();
            injectionBinder.Unbind<MideRel.ServerComms.Interfaces.IServerCommunicator>();
            BKServerConfiguration config = ConfigurationManager.GetConfiguration<BKServerConfiguration>();
            // A new communicator is built from BKServerConfiguration and bound as a singleton, so
            // requests made next resolve it instead of the one bound before.
            MideRel.ServerComms.Interfaces.IServerCommunicator communicator = config.Instatiate(BKLoggingService);
            injectionBinder.Bind<MideRel.ServerComms.Interfaces.IServerCommunicator>().To(communicator).ToSingleton();
        }

        private void RebindTutorialCommunicator(MideRel.ServerComms.Interfaces.IServerCommunicator previousCommunicator)
        {
            // Drops the temporary binding and binds the saved communicator back as a singleton.
            injectionBinder.Unbind<MideRel.ServerComms.Interfaces.IServerCommunicator>();
            injectionBinder.Bind<MideRel.ServerComms.Interfaces.IServerCommunicator>().To(previousCommunicator).ToSingleton();
        }


        /// <summary>
        /// Process the conversion data and sends it off to BK's server.
        /// </summary>
        /// <param name="appsflyerConversionData">APpsflyer conversion data.</param>
        private void ProcessConversionData(AppsflyerConversionData appsflyerConversionData)
        {
            _logger.Log("Processing converion data: {0}", LogLevelType.Log, appsflyerConversionData);
            // An error result releases the command without contacting the server or touching the
            // model.
            if (appsflyerConversionData.IsError)
            {
                _logger.Log("Error getting conversion data from appsflyer: {0}", LogLevelType.Error, appsflyerConversionData.Error);
                Release();
                return;
            }

            string appLaunchAppsflyerId = AppsflyerManager.AppsflyerId;

            // The tutorial state is read once, so the swap and the restore are decided by the same
            // value even if IsOnTutorial changes during the send.
            bool wasTutorial = PlayerModel.IsOnTutorial;
            MideRel.ServerComms.Interfaces.IServerCommunicator previousCommunicator = null;
 		
            if (wasTutorial)
            {
                BindNonTutorialCommunicator(out previousCommunicator);
            }

            // The request is made between the bind and the rebind, so the swapped communicator is
            // the one bound when it is sent.
            var request = GameServerMediatorService.SendAttributionData(appLaunchAppsflyerId, appsflyerConversionData.RawConversionData);

            if (wasTutorial)
            {
                RebindTutorialCommunicator(previousCommunicator);
            }

            // The model and analytics update only on a returned response, while Finally releases
            // the retained command once the request ends either way.
            request.Then(OnServerReturnedConversionData);
            request.Finally(Release);
        }

        /// <summary>
        /// Hanldes ServerResponseSetAttributionData When the server returns the attribution data.
        /// </summary>
        /// <param name="response">Response to request.</param>
        private void OnServerReturnedConversionData(ServerResponseSetAttributionData response)
        {
            _logger.Log("Game Server returned processed AppsFlyer data!", LogLevelType.Log);
            // What gets stored is the server's processed answer, not the raw conversion data sent
            // earlier.
            var appsFlyerData = new AppsFlyerData();
            appsFlyerData.IsOrganic = response.IsOrganic;
            appsFlyerData.AppsFlyerId = response.AppsFlyerId;

            foreach (var dynamicParam in response.AttributionData)
            {
                // Assigning through the indexer means a repeated name keeps its last value instead
                // of throwing.
                appsFlyerData.AttributionData[dynamicParam.Name] = dynamicParam.Value;
            }

            this.AppsFlyerModel.SetAppsFlyerData(appsFlyerData);

            ReportAnalytics(response);
        }

        private void ReportAnalytics(ServerResponseSetAttributionData response)
        {
            // Sets the AppsFlyer id, the organic flag and each dynamic attribution pair on the
            // person profile, all with the set action, then sends them as one people update.
            var personEvent = new BKAnalyticsComplexPeopleUpdateEvent();
            personEvent.RegisterPersonData(PersonProperty.AppflyerId, response.AppsFlyerId, MixPanelPeopleActionType.set);
            personEvent.RegisterPersonData(PersonProperty.IsOrganic, response.IsOrganic, MixPanelPeopleActionType.set);
            
            foreach (var dynamicParam in response.AttributionData)
            {
                personEvent.RegisterDynamicPersonData(dynamicParam.Name, dynamicParam.Value, MixPanelPeopleActionType.set);
            }

            BKAnalyticManager.SendPeopleUpdate(personEvent);
        }
    }
}
