namespace BoardKings.Quests
{
    // The quest bubble of a building under quick recovery (QuestType.QuickRecovery).
    public class QuickRecoveryBuildingQuestView : BuildingQuestView
    {
    }
}
