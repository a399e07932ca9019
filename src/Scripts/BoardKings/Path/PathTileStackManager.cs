/*
 * Creates one pooled PathTileStack per path tile index on first request, places it at the tile's
 * world position, and returns that same stack on later requests. DeinitializeTileStacks empties
 * every stack, returns each to the pool and forgets the mapping.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BoardKings.Path
{
    public class PathTileStackManager : MonoBehaviour, IPathTileStackManager
    {
        [SerializeField]
        private PathTileStack _pathTileStackPrefab;

        /// <summary>
        /// Keyed by PathTileIndex; a later request for the same index gets the existing stack even
        /// if the world position passed in differs.
        /// </summary>
        private readonly Dictionary<int, ITileStack> _pathTileStackByPathTileId = new Dictionary<int, ITileStack>();

        public ITileStack GetStackForPathTile(ITileStepData pathTileViewData)
        {
            ITileStack result;
            if (_pathTileStackByPathTileId.TryGetValue(pathTileViewData.PathTileIndex, out result))
            {
                return result;
            }

            var pool = FastPoolManager.GetPool(_pathTileStackPrefab, true);
            var newStack = pool.FastInstantiate<PathTileStack>(transform);
            newStack.transform.position = pathTileViewData.WorldPosition;

            _pathTileStackByPathTileId[pathTileViewData.PathTileIndex] = newStack;

            return newStack;
        }

        public void DeinitializeTileStacks()
        {
            var pool = FastPoolManager.GetPool(_pathTileStackPrefab, true);
            // Only PathTileStack instances are ever stored, so the cast in this loop holds.
            foreach (PathTileStack stack in _pathTileStackByPathTileId.Values)
            {
                stack.UnregisterAllImmediate();
                pool.FastDestroy(stack.gameObject);
            }

            _pathTileStackByPathTileId.Clear();
        }
    }
}
