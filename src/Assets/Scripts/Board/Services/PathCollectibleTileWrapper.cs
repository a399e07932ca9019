/*
 * Tracks which path tiles carry quest collectibles and reports changes through a show/hide
 * callback. Each time the service starts or shuffles, UpdateCollectibleTiles hides tiles that
 * dropped out, shows newly listed ones and keeps the service list as the current set. Tiles in
 * both lists get no callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Quests;
using MideRel.Extensions;

namespace BoardKings.Board.Services
{
    public class PathCollectibleTileWrapper
    {
        private ICollectibleTileService _collectibleTileService;
        
        private Action<IEnumerable, bool> _showHideCallback;

        private List<int> _layoutCollectibleTiles = new List<int>();
        
        public PathCollectibleTileWrapper(ICollectibleTileService collectibleTileService, Action<IEnumerable, bool> showHideTileCallback)
        {
            _collectibleTileService = collectibleTileService;
            _showHideCallback = showHideTileCallback;

            collectibleTileService.ServiceStartedSignal.AddListener(UpdateCollectibleTiles);
            collectibleTileService.ShuffleItemsSignal.AddListener(UpdateCollectibleTiles);
        }

        public void ShowHideTiles(bool state)
        {
            // Does nothing if no tiles are tracked or no callback was given; otherwise applies
            // state to all tracked tiles in one call.
            if (_layoutCollectibleTiles.IsNullOrEmpty() || _showHideCallback == null)
            {
                return;
            }
            
            _showHideCallback(_layoutCollectibleTiles, state);
        }

        public void UpdateCollectibleTiles()
        {
            // If the service has no list, every tracked tile is hidden and tracking starts over
            // empty.
            if (_collectibleTileService.QuestCollectibleTiles == null)
            {
                _showHideCallback.SafeInvoke(_layoutCollectibleTiles, false);
                _layoutCollectibleTiles = new List<int>();
                return;
            }

            // Example: tracked {1,2,3} and service {2,4}. Tiles 1 and 3 are hidden, then tile 4 is
            // shown, and tile 2 is left as it is.
            var removeTiles = _layoutCollectibleTiles.Except(_collectibleTileService.QuestCollectibleTiles).ToList();
            _showHideCallback.SafeInvoke(removeTiles, false);
            
            var addTiles = _collectibleTileService.QuestCollectibleTiles.Except(_layoutCollectibleTiles).ToList();
            _showHideCallback.SafeInvoke(addTiles, true);

            _layoutCollectibleTiles = _collectibleTileService.QuestCollectibleTiles;
        }

        public void ResetData()
        {
            // No callback is made, so tiles already shown stay as they are.
            _layoutCollectibleTiles.Clear();
        }
    }
}
