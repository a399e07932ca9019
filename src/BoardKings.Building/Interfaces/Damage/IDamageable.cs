/*
 * Something damaged or fixed as a whole, which exposes the per-part components that carry the
 * damage state.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BoardKings.Building.Damage
{
    public interface IDamageable
    {
		List<IDamageableComponent> DamageableComponents { get; }
        void Damage(bool animate);
		void Fix();
    }
}
