/*
 * Immutable payload for ActivateBigBerthaSignal: the total reward and the dice side to show.
 */
namespace BoardKings.Cards
{
public struct BigBerthaCallbackStruct
{
    public readonly long RewardAmount;
    public readonly int  DiceSide;

    public BigBerthaCallbackStruct(long rewardAmount, int diceSide)
    {
        RewardAmount = rewardAmount;
        DiceSide = diceSide;
    }
}
}
