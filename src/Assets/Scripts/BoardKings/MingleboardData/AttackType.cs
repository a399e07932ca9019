/*
 * Attack kinds. Null is an alias that shares None's value of 0.
 */
namespace BoardKings.Mingleboard.Data
{
	public enum AttackType
	{
		None = 0,
		Damage,
		Destroy,
		Occupy,
		Null = None
	}
}
