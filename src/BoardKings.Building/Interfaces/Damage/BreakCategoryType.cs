/*
 * Categories that each IDamageableComponent reports through its BreakCategory property.
 */
namespace BoardKings.Building.Damage
{
	public enum BreakCategoryType
	{
		Color,
		Sign,
		Glass,
		LandmarkColor
	}
}
