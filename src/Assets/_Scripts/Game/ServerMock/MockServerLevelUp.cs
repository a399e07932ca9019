using System.Collections.Generic;
using System.Linq;
using BoardKings.Building;
using BoardKings.Building.Communication;
using BoardKings.LevelUp.Communication;
using BoardKings.LoginSettings;
using BoardKings.Utils;

namespace BoardKings.Game.ServerMock.Server
{
    /// <summary>
    /// The mock server's answers for the town hall's level-up that MockServer lacks: a town hall's upgrade leaves two perks
    /// (MockPerkPopupDataGenerator's) waiting for the player's choice, which the next login offers; selectperk keeps the chosen
    /// perk (more rolls at most, or its one-time resources) and clears the choice; its answer carries the energy settings (the rolls' capacity).
    /// </summary>
    public partial class MockServer
    {
        private static readonly List<UpgradePerkType> LEVEL_UP_PERKS = new List<UpgradePerkType> { UpgradePerkType.OneTimeResources, UpgradePerkType.IncreaseRollsCapacity };

        private ServerResponseBuildingUpgrade PendLevelUpPerks(ServerResponseBuildingUpgrade response)
        {
            if (response != null && response.NewBuildingData.Type == BuildingType.TownHall)
            {
                _playerData.PendingPerks = MockPerkPopupDataGenerator.GeneratePerksData(2, LEVEL_UP_PERKS);
                _playerData.SavePlayerData();
            }
            return response;
        }

        public virtual ServerResponseSelectUpgradePerk MockSelectUpgradePerk(ServerRequestSelectUpgradePerk request)
        {
            _playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());
            var perk = _playerData.PendingPerks.Perks.First(data => data.BuyToken == request.BuyToken);
            if (perk.PerkType == UpgradePerkType.IncreaseRollsCapacity)
            {
                _playerData.PlayerData.MaxEnergy += (int)perk.Amount;
            }
            else
            {
                _playerData.PlayerData.Resources += BKResourceUtils.GetPurchasedItemResources(perk.ItemType, perk.Amount);
            }
            _playerData.PendingPerks = null;
            _playerData.SavePlayerData();

            var response = this.CreateOkResponse<ServerResponseSelectUpgradePerk>();
            response.CurrentResources = _playerData.PlayerData.Resources.Clone();
            var loginSettings = GetLoginSettingsData();
            response.CurrentEnergySettings = new EnergySettings { FullEnergyBase = _playerData.PlayerData.MaxEnergy,
                EnergyRefillAmount = loginSettings.EnergyRefillTickAmount, EnergyRefillDurationInSeconds = loginSettings.EnergyRefillTickDurationInSeconds };
            response.Score = _playerData.PlayerData.Score;
            response.NewBuildingData = _playerData.BoardData.Buildings.First(building => building.Type == BuildingType.TownHall).Clone();
            response.NewQuests = _playerData.CurrentQuests;
            return response;
        }
    }
}
