/*
 * Owns the police car objects on the board. A refresh destroys every tracked car and spawns a
 * parked one per tile, turned to the tile's facing. A dispatch spawns an unrotated car at the
 * first position and hands the remaining positions to it as a tween path. Every car is parented
 * here and tracked, so the next refresh also removes dispatched cars.
 */
using System.Collections.Generic;
using BoardKings.Path.Data;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace BoardKings.Police
{
    public class PoliceManagerView : View
    {
        [SerializeField] private PoliceView _policeCarPrefab;
        
        private List<PoliceView> _policeCarList;

        protected override void Awake()
        {
            base.Awake();
            
            _policeCarList = new List<PoliceView>();
        }

        public void RefreshPoliceCarsOnPathTiles(List<PathTileViewData> policeTiles,  bool isOwnBoard)
        {
            foreach (var cop in _policeCarList)
            {
                Destroy(cop.gameObject);
            }
            _policeCarList.Clear();

            foreach (var pathTile in policeTiles)
            {
                InstantiatePoliceCar(isOwnBoard, pathTile);
            }
        }

        /// <summary>
        /// A parked car must get pathTileViewData, since its rotation reads FacingDirection; an
        /// animated car skips that and spawns at the origin until moved.
        /// </summary>
        private PoliceView InstantiatePoliceCar(bool isOwnBoard, PathTileViewData pathTileViewData = null, bool isAnimated = false)
        {
            var position = pathTileViewData == null ? Vector3.zero : pathTileViewData.GridCell.WorldPosition;

            byte? posTileIndex = (byte?) pathTileViewData?.FacingDirection;
            // Each FacingDirection step is 90 degrees of yaw, so 2 gives 180.
            Quaternion rotation = isAnimated ? Quaternion.identity : Quaternion.Euler(0f, posTileIndex.Value * 90f, 0f);

            var instanceObject = Instantiate(_policeCarPrefab, position, rotation);
            instanceObject.transform.SetParent(transform);
            // The siren object is shown only on boards that are not the player's own.
            instanceObject.SetPoliceCarRemote(!isOwnBoard);

            _policeCarList.Add(instanceObject);

            return instanceObject;
        } 

        public void DispatchPoliceToTile(List<Vector3> pathsPositions, bool isOwnBoard = false)
        {
            var policeCar = InstantiatePoliceCar(isOwnBoard, null, true);
            
            policeCar.transform.position = pathsPositions[0];
            // With a single position the car just stays parked where it spawned.
            if (pathsPositions.Count > 1)
            {
                var tweenPositions = pathsPositions.GetRange(1, pathsPositions.Count - 1);
                policeCar.InitializeTweensSequence(tweenPositions);
            }
        }
    }
}
