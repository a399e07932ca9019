/*
 * Names UI surfaces and events, such as shop, cutscene or mini-game, together with whether one
 * opened or closed.
 */
namespace BoardKings.Services {
    public enum SomethingBigHappenedType {
        Card,
        Inventory,
        Shop,
        VendingMachine,
        QuestMenu,
        LandmarkBar,
        SidePanel,
        Steal,
        SelectTheme,
        StartTravel,
        BottomPanel,
        TournamentCampaignUI,
        GlobalChallengeUI,
        ComingSoonBottomPanel,
        MissionPanel,
        Party,
        Cutscene,
        MiniGame,
    }

    public enum SomethingBigHappenedActionType {
        Opened,
        Closed
    }
}
