/*
 * Applies damage of its own DamageType to an IDamageable, with or without animation.
 */
namespace BoardKings.Building.Damage
{
    public interface IDamageService
	{
		void ApplyDamage(IDamageable damageable, bool animate);
		DamageType DamageType { get; }
		void Initialize();
	}
}
