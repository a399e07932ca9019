/*
 * Keeps the board's police cars in step with the board model and drives new ones out from the
 * police station. On board setup, a jail or a refresh signal, it collects the path tiles flagged
 * HasCop and has the view rebuild one parked car on each. On the player's own board it also sets
 * the local police count to that number. A dispatch for one tile, a list of tiles or a purchased
 * refresh offer flags each target tile and routes a car from the station through the corners it
 * passes. It then shows a +1 cops indicator, increments the count and updates landing quests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Board;
using BoardKings.Board.Signals;
using BoardKings.Building;
using BoardKings.GUI.ResourceChangeIndicator;
using BoardKings.GUI.ResourceChangeIndicator.Signals;
using BoardKings.Path.Data;
using BoardKings.Player.Signals;
using BoardKings.Police.Signals;
using BoardKings.Quests.Signals;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace BoardKings.Police
{
    public class PoliceManagerMediator : Mediator
    {
        // views

        [Inject] public PoliceManagerView MediatedPoliceManagerView { get; set; }

        // models

        [Inject] public IBoardModel BoardModel { get; set; }
        [Inject] public ILocalPlayerPoliceModel LocalPlayerPoliceModel { get; private set; }

        // signals


        [Inject] public JailPlayerSignal JailPlayerSignal { get; private set; }
        [Inject] public BoardInitializedSignal BoardInitializedSignal { get; set; }
        [Inject] public DispatchPoliceToTileSignal DispatchPoliceToTileSignal { get; set; }
        [Inject] public DispatchMultiplePoliceToTilesSignal DispatchMultiplePoliceToTilesSignal { get; set; }
        [Inject] public PoliceRefreshOfferPurchasedSignal PoliceRefreshOfferPurchasedSignal { get; set; }
        [Inject] public ShowResourceChangeIndicatorSignal ShowResourceChangeIndicatorSignal { get; set; }
        [Inject] public RefreshPoliceCarsSignal RefreshPoliceCarsSignal { get; private set; }
        [Inject] public LandingQuestUpdatedSignal LandingQuestUpdatedSignal { get; set; }

        /// <summary>
        /// Two signals share each of two handlers: both list signals go to the multi-tile
        /// dispatcher, and jailing and the explicit refresh both rebuild the cars. OnRemove must
        /// drop the same six listeners.
        /// </summary>
        public override void OnRegister()
        {
            base.OnRegister();
            
            BoardInitializedSignal.AddListener(OnBoardInitialized);
            DispatchPoliceToTileSignal.AddListener(DispatchPoliceFromStationToPathTile);
            DispatchMultiplePoliceToTilesSignal.AddListener(DispatchPoliceFromStationToPathTiles);
            PoliceRefreshOfferPurchasedSignal.AddListener(DispatchPoliceFromStationToPathTiles);
            JailPlayerSignal.AddListener(RefreshPoliceCarsOnAllPathTiles);
            RefreshPoliceCarsSignal.AddListener(RefreshPoliceCarsOnAllPathTiles);
        }

        public override void OnRemove()
        {
            JailPlayerSignal.RemoveListener(RefreshPoliceCarsOnAllPathTiles);
            BoardInitializedSignal.RemoveListener(OnBoardInitialized);
            DispatchPoliceToTileSignal.RemoveListener(DispatchPoliceFromStationToPathTile);
            DispatchMultiplePoliceToTilesSignal.RemoveListener(DispatchPoliceFromStationToPathTiles);
            PoliceRefreshOfferPurchasedSignal.RemoveListener(DispatchPoliceFromStationToPathTiles);
            RefreshPoliceCarsSignal.RemoveListener(RefreshPoliceCarsOnAllPathTiles);
            
            base.OnRemove();
        }

        /// <summary>
        /// The reason is ignored, so every kind of board setup triggers a full rebuild.
        /// </summary>
        private void OnBoardInitialized(BoardInitializationType reason)
        {
            RefreshPoliceCarsOnAllPathTiles();
        }

        private void RefreshPoliceCarsOnAllPathTiles()
        {
            // The HasCop flags in the model decide which tiles get a car; the view destroys every
            // car it tracks before placing these.
            var tills = BoardModel.PathTiles.Where(x => x.PathTile.HasCop).ToList();
            MediatedPoliceManagerView.RefreshPoliceCarsOnPathTiles(tills, BoardModel.IsOwnBoard);

            // On a board that is not the player's own, the cars are still drawn but the local
            // police count is left unchanged.
            if (BoardModel.IsOwnBoard)
            {
                LocalPlayerPoliceModel.SetPoliceCount(tills.Count);
            }
        }

        /// <summary>
        /// Indexes are handled one by one in list order, so each gets its own car, indicator, count
        /// increment and quest update.
        /// </summary>
        private void DispatchPoliceFromStationToPathTiles(List<byte> pathTileIndexes)
        {
            pathTileIndexes.ForEach(DispatchPoliceFromStationToPathTile);
        }

        /// <summary>
        /// Expects the board to have a Police building with a path tile linked to its index. That
        /// tile is both the car's start and the place where the +1 indicator shows.
        /// </summary>
        private void DispatchPoliceFromStationToPathTile(byte pathTileIndex)
        {
            // find police building
            byte policeId = BoardModel.BuildingTiles.FirstOrDefault(x => x.BuildingData.Type == BuildingType.Police).BuildingIndex;
            
            // find the path tile linked to the police building
            var startPathData = BoardModel.PathTiles.FirstOrDefault(x => x.PathTile.LinkedBuildingIndex == policeId);
            Vector3 finishPosition = BoardModel.GetPathTile(pathTileIndex).GridCell.WorldPosition;
            // the board's cops keep it, so the cars' refresh (a live player jailed, the board made again) keeps its car
            BoardModel.GetPathTile(pathTileIndex).PathTile.HasCop = true;
            
            // create pass through the corners
            var positions = new List<Vector3> { startPathData.GridCell.WorldPosition };
            
            // increase the counter in-order to skip first position
            for (int i = startPathData.PathTileIndex + 1; i != pathTileIndex; i = (i + 1) % BoardModel.PathTileCount)
            {
                // The loop walks forward from the tile after the station's up to, but not
                // including, the target, wrapping modulo PathTileCount. Example: with 20 tiles,
                // station tile 17 and target 3, i visits 18, 19, 0, 1 and 2. A target right after
                // the station runs no steps.
                var building = BoardModel.GetAttachedBuilding((byte) i);
                var type = building.BuildingData.Type;
                // Only corner tiles add waypoints, so the car moves straight along each side and
                // changes direction at corners.
                if (!BuildingUtils.IsCorner(type)) continue;
                
                positions.Add(BoardModel.GetPathTile((byte) i).GridCell.WorldPosition);
            }

            // The target is always the last waypoint, so the list holds at least the start and the
            // target.
            positions.Add(finishPosition);

            // Position 0 is where the car spawns; the rest become its tween path.
            MediatedPoliceManagerView.DispatchPoliceToTile(positions, BoardModel.IsOwnBoard);
            
            // The +1 popup appears at the station's path tile, not at the target.
            var resourceChangeContext = new ResourceChangeIndicatorSignalContext
            {
                ResourceType = ResourceChangeType.Cops,
                ResourceAmount = 1,
                WorldPosition = startPathData.GridCell.WorldPosition,
                Scale = 1f,
            };

            ShowResourceChangeIndicatorSignal.Dispatch(resourceChangeContext);
            
            // Unlike the refresh, this increments whether or not the board is the player's own.
            LocalPlayerPoliceModel.IncrementPoliceCount();

            //update quests
            LandingQuestUpdatedSignal.Dispatch();
        }
    }
}
