/*
 * Resolves a world position for each kind of location the game asks about: the avatar, the current
 * tile or its attached building, the train, or the storyteller bunny. Positions come from the
 * board and player models, the train service, or displayers borrowed from the display manager and
 * returned right after reading. Any lookup with nothing to read falls back to Vector3.zero, so
 * callers cannot tell a missing target from one at the origin.
 */
using BoardKings.Board;
using BoardKings.Game.DisplayManager;
using BoardKings.Player;
using BoardKings.QuestBunnies;
using BoardKings.TrainSystem;
using BoardKings.Types;
using MideRel.Extensions;
using UnityEngine;

namespace BoardKings.Services
{
    public class BKLocatorService : IBKLocatorService, IDisplayBorrower
    {
        private static readonly Vector3 FallbackLocation = Vector3.zero;
        
        [Inject] public IDisplayManager DisplayManager { get; private set; }
        
        [Inject] public IBoardModel  BoardModel  { get; private set; }
        
        [Inject] public IPlayerModel PlayerModel { get; private set; }

        [Inject] public ITrainSystemService TrainSystemService { get; private set; }

        public Vector3 GetLocation(BKLocationType location)
        {
            switch (location)
            {
                case BKLocationType.Avatar:
                    return GetAvatarLocation();
                
                case BKLocationType.CurrentBuilding:
                    return GetCurrentBuildingLocation();
                
                case BKLocationType.CurrentTile:
                    return GetCurrentTileLocation();
                
                case BKLocationType.Train:
                    return GetTrainLocation();
                
                case BKLocationType.StoryTeller:
                    return GetBunnyLocation(QuestBunnyType.Storyteller);
            }
            
            // Location types without a case land here and also get the fallback.
            return FallbackLocation;
        }

        private Vector3 GetBunnyLocation(QuestBunnyType bunnyType)
        {
            // This service is passed as the borrower, and a null result is treated as no displayer
            // being available.
            var questBunniesDisplayer = DisplayManager.BorrowDisplayer<IQuestBunniesDisplayer>(this);
            if (questBunniesDisplayer == null)
            {
                // The bunny falls back to the avatar position, which may itself fall back to zero.
                return GetAvatarLocation();
            }
            
            var bunnyTransform = questBunniesDisplayer.GetBunnyTransform(bunnyType);
            // The displayer is handed back before the transform is checked, so every path after a
            // successful borrow returns it.
            DisplayManager.ReturnDisplayer<IQuestBunniesDisplayer>(questBunniesDisplayer, this);
            
            if (bunnyTransform == null)
            {
                return GetAvatarLocation();
            }

            return bunnyTransform.position;
        }

        private Vector3 GetAvatarLocation()
        {
            var playerDisplayer = DisplayManager.BorrowDisplayer<IMainPlayerDisplayer>(this);
            if (playerDisplayer == null)
            {
                return FallbackLocation;
            }

            var playerPosition = playerDisplayer.GetPlayerTransform().position;
            DisplayManager.ReturnDisplayer<IMainPlayerDisplayer>(playerDisplayer, this);
            return playerPosition;
        }

        private Vector3 GetCurrentTileLocation()
        {
            var currentIndex = PlayerModel.CurrentOnBoardIndex;

            // With no path tiles there is nothing to index, so the fallback is used.
            if (BoardModel.PathTiles.IsNullOrEmpty())
            {
                return FallbackLocation;
            }

            return BoardModel.GetPathTile(currentIndex).Position;
        }

        private Vector3 GetCurrentBuildingLocation()
        {
            var currentIndex = PlayerModel.CurrentOnBoardIndex;
            // The building attached to the tile the player stands on; null when that tile has
            // none.
            var buildingTile = BoardModel.GetAttachedBuilding(currentIndex);

            if (buildingTile == null)
            {
                return FallbackLocation;
            }

            return buildingTile.Position;
        }

        private Vector3 GetTrainLocation()
        {
            var trainTransform = TrainSystemService.TrainTransform;

            if (trainTransform == null)
            {
                return FallbackLocation;
            }

            return trainTransform.position;
        }
    }
}
