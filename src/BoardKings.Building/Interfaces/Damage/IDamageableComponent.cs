/*
 * One damageable part that reports its damage flag, break category and texture, with a material
 * that can be read and set.
 */
using UnityEngine;

namespace BoardKings.Building.Damage
{
    public interface IDamageableComponent
	{
		bool IsDamaged { get; }
		BreakCategoryType BreakCategory { get; }
		Texture Texture { get; }
		Material DamagableMaterial { get; set; }
		void Fix();
	}
}
