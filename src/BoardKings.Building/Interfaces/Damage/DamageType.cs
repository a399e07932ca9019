/*
 * Kinds of damage; every IDamageService reports one through its DamageType property.
 */
namespace BoardKings.Building.Damage
{
	public enum DamageType
	{
		Regular,
		ToiletPaper
	}
}
