/*
 * Chooses an item at random, with chances proportional to the registered integer weights.
 */
using System.Collections.Generic;

namespace BoardKings.RemoteEventService.Messages.Players.Common
{
    /// <summary>
    /// Picks one of its items at random, each as likely as its weight.
    /// </summary>
    public class ChanceTable<T>
    {
        private readonly List<KeyValuePair<T, int>> _chances = new List<KeyValuePair<T, int>>();

        private int _totalWeight;

        public ChanceTable()
        {
        }

        public ChanceTable(Dictionary<T, int> chances)
        {
            foreach (KeyValuePair<T, int> chance in chances)
            {
                RegisterChance(chance.Key, chance.Value);
            }
        }

        public void RegisterChance(T item, int weight)
        {
            _chances.Add(new KeyValuePair<T, int>(item, weight));
            _totalWeight += weight;
        }

        public T Roll()
        {
            // The integer Range excludes its maximum, so the roll lies in 0 to total minus 1. With
            // weights A 3 and B 1, rolls 0 to 2 give A and roll 3 gives B.
            int roll = UnityEngine.Random.Range(0, _totalWeight);
            foreach (KeyValuePair<T, int> chance in _chances)
            {
                if (roll < chance.Value)
                {
                    return chance.Key;
                }
                roll -= chance.Value;
            }
            // Reached when no entry matches, for example in an empty table.
            return default(T);
        }
    }
}
