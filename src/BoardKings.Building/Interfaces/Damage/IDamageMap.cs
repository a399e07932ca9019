/*
 * Maps a damageable component to a broken Unity Material, alongside setup and cleanup calls.
 */
using UnityEngine;

namespace BoardKings.Building.Damage
{
	public interface IDamageMap
	{
		void Initialize();
		Material GetBrokenMaterial(IDamageableComponent damageableComponent);
		void Clean();
	}
}
