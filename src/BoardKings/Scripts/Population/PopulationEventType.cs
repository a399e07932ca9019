namespace BoardKings.Population.MaxScripts
{
    public enum PopulationEventType
    {
        BuildingUpgrade,
        DependencyUpgrade,
        LandmarkPlace,
        LandmarkRevert,
        IdleLandmark,
        MyAvatarComeToBoard,
        StealFail,
        StealSuccess,
        LandOnCard,
        LandOnPolice,
        LandOnGo,
        LandOnTrain,
        LandOnSteal,
        ThrowDouble,
        ChangeTheme,
        ChangeDice,
        VendingEnter,
        VendingExit,
        VendingExitAfterPurchase,
        BuyFromPremiumShop,
        OutOfRolls,
        EnterMingleBoard,
        MinglePlayerComeToBoard,
        MinglePlayerGotIntoJail,
        Damage,
        Occupy,
        Destroy,
        PiggyBreak,
        EnterOwnBoard,
        StoleFromMe,
        ReleaseOccupy,
        FixedBuilding,
        JailedDefault,
        OutOfJail,
        JailedAfterAction,
        BoardExpanded,
        MayorSpeech,
        Party,

        /// <summary>
        /// Use this when you want the Population to react to an event but to not show anything on screen (example: fix the building bubble below the task)
        /// If you use this, do not forget to supply a different event type in the TaskData's OnCompleteEvent, else you'll be in an infinite loop.
        /// </summary>
        DoNothing
    }
}
