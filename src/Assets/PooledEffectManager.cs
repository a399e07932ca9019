/*
 * Keeps pools of effect objects and lends out instances, remembering which pool each borrowed
 * instance came from so it can be put back there. Pools live in one dictionary keyed either by a
 * registered name or, for prefabs passed in directly, by the prefab's instance ID as a string.
 * Borrowing takes an object from its pool, gets the requested component, records the pool key for
 * it and calls Initialize. Returning calls CleanUp, looks the key up and hands the object back to
 * that pool. A name must be registered before it can be borrowed by name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BoardKings.Effects
{
    public class PooledEffectManager : IEffectManager
    {
        /// <summary>
        /// Pool key to pool; keys are names given to RegisterEffect or prefab instance ID strings
        /// from GetPrefabKey.
        /// </summary>
        private Dictionary<string, FastPool> _effectPools;
        /// <summary>
        /// Borrowed component to the key of the pool it came from. On return the value is set to
        /// null and the key is kept.
        /// </summary>
        private Dictionary<IEffect, string> _borrowedEffects;

        public PooledEffectManager()
        {
            _effectPools = new Dictionary<string, FastPool>();
            _borrowedEffects = new Dictionary<IEffect, string>();
        }

        public T BorrowEffect<T>(string name) where T : IEffect
        {
            var pool = GetPoolForEffect(name);

            var newObject = pool.FastInstantiate();
            var component = newObject.GetComponent<T>();

            // If the prefab lacks the component, the object goes straight back into the pool
            // before throwing, so a failed borrow doesn't keep an instance out of it.
            if (component == null)
            {
                pool.FastDestroy(newObject);
                throw new InvalidOperationException("Cannot instantiate effect of type " + typeof(T) +
                                                    ": such component was not found on the effect prefab.");
            }

            // Without this entry ReturnBorrowedEffect could not find the pool and would throw.
            _borrowedEffects[component] = name;

            component.Initialize();
            return component;
        }

        public T BorrowEffect<T>(GameObject prefab) where T : IEffect
        {
            string name;
            // The first borrow of a prefab creates its pool, and later borrows of the same prefab
            // reuse it.
            var pool = GetOrCreatePoolForPrefab(prefab, out name);


            var newObject = pool.FastInstantiate();
            var component = newObject.GetComponent<T>();

            if (component == null)
            {
                pool.FastDestroy(newObject);
                throw new InvalidOperationException("Cannot instantiate effect of type " + typeof(T) +
                                                    ": such component was not found on the effect prefab.");
            }

            _borrowedEffects[component] = name;
            component.Initialize();

            return component;
        }

        public void ReturnBorrowedEffect(IEffect effect)
        {
            // CleanUp runs before the pool lookup, so an effect that was never borrowed is already
            // cleaned up when the lookup throws.
            effect.CleanUp();
            var pool = GetPoolOfBorrowedEffect(effect);

            pool.FastDestroy(effect.GameObject);

            _borrowedEffects[effect] = null;
        }

        public void RegisterEffect<T>(string name, T effectPrefab) where T : IEffect
        {
            var newPool = FastPoolManager.CreatePool(effectPrefab.GameObject);
            // Add throws on a duplicate name, so each name can be registered once.
            _effectPools.Add(name, newPool);
        }

        private FastPool GetPoolForEffect(string name)
        {
            FastPool pool;

            if (!_effectPools.TryGetValue(name, out pool))
            {
                throw new InvalidOperationException("Cannot borrow an effect that was never registered: " + name);
            }

            return pool;
        }

        private string GetPrefabKey(GameObject prefab)
        {
            // Example: a prefab with instance ID 4812 gets the key "4812".
            return prefab.GetInstanceID().ToString();
        }

        private FastPool GetOrCreatePoolForPrefab(GameObject prefab, out string name)
        {
            name = GetPrefabKey(prefab);
            FastPool pool;

            if (!_effectPools.TryGetValue(name, out pool))
            {
                // Prefab pools are built with the FastPool constructor, while RegisterEffect goes
                // through FastPoolManager.CreatePool.
                _effectPools[name] = new FastPool(prefab);
                pool = _effectPools[name];
            }

            return pool;
        }

        private string GetNameOfBorrowedEffect(IEffect borrowedEffect)
        {
            string name;

            if (!_borrowedEffects.TryGetValue(borrowedEffect, out name))
            {
                throw new InvalidOperationException("Cannot return an effect that was never borrowed");
            }

            return name;
        }

        private FastPool GetPoolOfBorrowedEffect(IEffect borrowedEffect)
        {
            // Two lookups: borrowed map, then pool map. Each throws InvalidOperationException when
            // its key is missing.
            var name = GetNameOfBorrowedEffect(borrowedEffect);
            var pool = GetPoolForEffect(name);
            return pool;
        }
    }
}
