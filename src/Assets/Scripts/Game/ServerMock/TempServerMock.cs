/*
 * Plain configuration holders for the mock server. MockBoardConfiguration resolves its Type string
 * to board data. The other classes are property bags for gacha, occupy quests, player resource
 * overrides and which server services are reported as up. Apart from GetBoardData, no class here
 * has logic.
 */
using System;
using UnityEngine;
using BoardKings.Board.Data;

[Serializable]
public class MockBoardConfiguration
{
    public string Type;

    public BoardData GetBoardData()
    {
        // Resolves the board through TempServerMockBoardData on every call, keyed by the Type
        // string; nothing is cached.
        BoardData boardData = BoardKings.Board.Data.TempServerMockBoardData.GetBoardData(Type);
        return boardData;
    }
}

namespace BoardKings.Mock
{
    public class MockGatchaConfiguration
    {
        public bool VMMode { get; set; }
        public int NextVMAvatar { get; set; }
        public BoardKings.Gatcha.GatchaBoxType GatchaBoxType { get; set; }
        public bool IsGatchUnlocked { get; set; }
        public bool HasSetCompletionPrize { get; set; }
    }

    [Serializable]
    public class MockOccupyQuestsConfiguration
    {
        public bool ShowOccupyQuests { get; set; }
        public float Probability { get; set; }
        public bool AllowReleaseWithGems { get; set; }        
    }


    [Serializable]
    public class MockPlayerResourcesConfiguration
    {
        public bool OverrideOnLogin { get; set; }
        public bool OverrideOnBuildingUpgrade { get; set; }
        public int Keys { get; set; }
        public int PremiumCurrency { get; set; }
        public int Energy { get; set; }
    }
}

namespace BoardKings.Game.ServerMock.Server
{
    [Serializable]
    public class MockServerServicesStateConfiguration
    {
        public bool IsEventServiceUp { get; set; }
        public bool IsFriendsServiceUp { get; set; }
        public bool IsTrialServiceUp { get; set; }
    }
}
