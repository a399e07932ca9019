/*
 * Damage levels starting at None; DamageBuilding and DestroyBuilding alias Damage (1) and Destroy
 * (2).
 */
namespace BoardKings.Mingleboard.Data
{
	public enum BuildingDamageType
	{
		None = 0,
		Damage,
		Destroy,
		DamageBuilding = Damage,
		DestroyBuilding = Destroy
	}
}
