/*
 * Adds the sticker book and mission answers to the mock server. Each answer except the wheel spin
 * reloads the saved player for the default save, passes it or its player data to a static handler
 * together with the matching mock configuration, then saves it so the handler's changes persist.
 * The wheel spin only forwards to its handler, passing services and models resolved from
 * InjectionBinder. The sticker book claim and exchange, and the spin, resolve those from
 * InjectionBinder, so it must be injected before any of them is called.
 */
using BoardKings.MissonQuest;
using BoardKings.MissonQuest.Communication;
using BoardKings.MissonQuest.Service;
using BoardKings.StickerSystem;
using BoardKings.StickerSystem.Communication;
using BoardKings.StickerSystem.Communication.Mock;
using BoardKings.Tutorial;
using strange.extensions.injector.api;
using IStickerBookDuplicatesModel = StickerSystem.Services.IStickerBookDuplicatesModel;

namespace BoardKings.Game.ServerMock.Server
{
    /// <summary>
    /// The mock server's answers for the sticker book and the missions, given by MockStickerBookHandler and MockMissionQuestHandler.
    /// </summary>
    public partial class MockServer : IMockCollectiblesServer, IMockMissionsServer
    {
        /// <summary>
        /// Set by injection; GameServerCommunicatorMock injects the MockServer it creates. The
        /// sticker book and mission answers resolve the client's models and services through it.
        /// </summary>
        [Inject]
        public IInjectionBinder InjectionBinder { get; set; }

        public ServerResponseCollectiblesLogin StickerBookLogin(ServerRequestCollectiblesLogin request)
        {
            _playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());
            // The player counts as on their own board when no attacked player's board data is
            // saved, and the handler receives this as a flag.
            bool isOnOwnBoard = _playerData.AttackPlayerBoardData == null;
            ServerResponseCollectiblesLogin response = MockStickerBookHandler.StickerBookLogin(request, MockConfiguration.Instance.MockStickerBookConfiguration, _playerData, isOnOwnBoard);
            // Saves after the handler runs, so whatever it changed on the loaded player is kept.
            _playerData.SavePlayerData();
            return response;
        }

        public ServerResponseCollectiblesClaimPrize StickerBookClaimPrize(ServerRequestCollectiblesClaimPrize request)
        {
            _playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());
            // The claim works on the player data and on the sticker book model resolved from the
            // binder, and the player data is saved afterwards.
            ServerResponseCollectiblesClaimPrize response = MockStickerBookHandler.StickerBookClaimPrize(request, MockConfiguration.Instance.MockStickerBookConfiguration,
                InjectionBinder.GetInstance<IStickerBookModel>(), _playerData.PlayerData);
            _playerData.SavePlayerData();
            return response;
        }

        public ServerResponseCollectiblesExchange StickerBookExchangeStickers(ServerRequestCollectiblesExchange request)
        {
            _playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());
            // The exchange works only on the resolved sticker book and duplicates models; the
            // player data receives just the gained resources.
            ServerResponseCollectiblesExchange response = MockStickerBookHandler.StickerBookExchangeStickers(request, MockConfiguration.Instance.MockStickerBookConfiguration,
                InjectionBinder.GetInstance<IStickerBookModel>(), InjectionBinder.GetInstance<IStickerBookDuplicatesModel>());
            // the traded stars' resources go to the player, as the claimed prizes do
            _playerData.PlayerData.Resources += response.GainedResources;
            _playerData.SavePlayerData();
            return response;
        }

        public ServerResponseMissionsLogin MockMissionsLogin(ServerRequestMissionsLogin request)
        {
            _playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());
            // Passes, as the handler's last argument, the in-game timer that the perk timer
            // settings derive from the multiplier settings.
            ServerResponseMissionsLogin response = MockMissionQuestHandler.HandleMockMissionLogin(request, MockConfiguration.Instance, _playerData,
                MockConfiguration.Instance.PerksTimersSettings.GetRealInGameTimer(MockConfiguration.Instance.MultipliersMockConfiguration));
            _playerData.SavePlayerData();
            return response;
        }

        public ServerResponseSpinMissionWheel MockSpinMissionWheel(ServerRequestSpinMissionWheel request)
        {
            // Nothing is loaded or saved here; the answer depends only on the request and the
            // resolved services and models.
            return MockMissionQuestHandler.MockRequestMissionWheelSpin(request, InjectionBinder.GetInstance<IPlatformersService>(),
                InjectionBinder.GetInstance<IMissionQuestService>(), InjectionBinder.GetInstance<IMissionStateModel>());
        }
    }
}
