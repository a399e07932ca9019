namespace BoardKings.MissonQuest.Service
{
    //Services that talk with the MissionQuestService use this updator to send byt the flow updates
    public interface IMissionQuestServiceUpdater
    {
        void Initialize(MissionConfiguration initialConfiguration);
    }
}
