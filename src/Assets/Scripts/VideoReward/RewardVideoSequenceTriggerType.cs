namespace BoardKings.VideoReward
{
    /// <summary>
    /// Where the player started a rewarded video card sequence.
    /// </summary>
    public enum RewardVideoSequenceTriggerType
    {
        Menu,
        CardDeck,
        AdminPanel
    }
}
