/*
 * Landmark bonus kinds, eleven in all, with Card at 0 as the default.
 */
namespace BoardKings.Landmarks.Data
{
	public enum LandmarkBonusType
    {
		Card,
		LandCoins,
		LandEnergy,
		MoralBoost,
		DoubleBoost,
		RainingDice,
		ReducedStealTimer,
		CopGeneration,
		Tournament,
		ReducedRepairPrice,
		RandomResource
    }
}
