/*
 * A least-recently-used cache. The dictionary finds a key's node in a linked list ordered from
 * most recently used (front) to least (back), so hits, moves and evictions need no scan.
 */
using System.Collections.Generic;

namespace BoardKings.Utils.Cache
{
    /// <summary>
    /// Keeps up to a number of values; past it, the least recently used value is dropped.
    /// </summary>
    public class MemoryCache<TKey, TValue>
    {
        private readonly int _maxSize;
        private readonly Dictionary<TKey, LinkedListNode<KeyValuePair<TKey, TValue>>> _nodes = new Dictionary<TKey, LinkedListNode<KeyValuePair<TKey, TValue>>>();
        private readonly LinkedList<KeyValuePair<TKey, TValue>> _usage = new LinkedList<KeyValuePair<TKey, TValue>>();

        public MemoryCache(int maxSize)
        {
            _maxSize = maxSize;
        }

        public bool TryGet(TKey key, out TValue value)
        {
            if (!_nodes.TryGetValue(key, out var node))
            {
                value = default(TValue);
                return false;
            }

            // A hit moves the node to the front, making it the last one to be dropped.
            _usage.Remove(node);
            _usage.AddFirst(node);
            value = node.Value.Value;
            return true;
        }

        public void Cache(TKey key, TValue value)
        {
            if (_nodes.TryGetValue(key, out var existing))
            {
                // Caching an existing key replaces its value and counts as a use.
                _usage.Remove(existing);
            }

            _nodes[key] = _usage.AddFirst(new KeyValuePair<TKey, TValue>(key, value));

            // Example with a max size of 2: cache A, cache B, get A, cache C. The list is then C,
            // A, B, so B is dropped. A max size of 0 or less empties the cache on every Cache
            // call, including the value just added.
            while (_usage.Count > _maxSize)
            {
                _nodes.Remove(_usage.Last.Value.Key);
                _usage.RemoveLast();
            }
        }
    }
}
