/*
 * The nullable result type lets "no result yet" be told apart from every actual result value, next
 * to the awarded card data.
 */
using BoardKings.Cards;
using MideRel.VideoReward;

public class RewardVideoSequenceContext
{
    public RewardVideoResultType? RewardVideoResultType;
    public CardData RewardCardData;
}
