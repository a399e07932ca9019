/*
 * Pairs a building GameObject with its offset data, can produce an independent copy of both, and
 * tears the object down when it is no longer needed.
 */
using UnityEngine;

namespace BoardKings.Building.BuildingLoader
{
    public class SimpleLoadedBuilding : ILoadedBuilding
    {
        private GameObject _buildingGameObject;
        private BuildingOffsetData _buildingOffsetData;

        public SimpleLoadedBuilding(GameObject buildingGameObject, BuildingOffsetData buildingOffsetData)
        {
            _buildingGameObject = buildingGameObject;
            _buildingOffsetData = buildingOffsetData;
        }

        public GameObject GameObject { get { return _buildingGameObject; } }
        public BuildingOffsetData BuildingOffsetData { get { return _buildingOffsetData; } }

        /// <summary>
        /// Builds a separate copy: the GameObject is instantiated anew and the offsets are copied
        /// into a fresh object, so later changes to one side do not reach the other; a null part in
        /// the source stays null in the copy.
        /// </summary>
        public static SimpleLoadedBuilding Clone(ILoadedBuilding loadedBuilding)
        {
            GameObject buildingGo = null;
            BuildingOffsetData offsetToUse = null;

            if (loadedBuilding.GameObject != null)
            {
                buildingGo = Object.Instantiate(loadedBuilding.GameObject);
            }

            if (loadedBuilding.BuildingOffsetData != null)
            {
                offsetToUse = new BuildingOffsetData
                {
                    LocalOccupyOffset = loadedBuilding.BuildingOffsetData.LocalOccupyOffset,
                    LocalQuestOffset = loadedBuilding.BuildingOffsetData.LocalQuestOffset
                };
            }

            return new SimpleLoadedBuilding(buildingGo, offsetToUse);
        }

        public virtual void CleanUp()
        {
            // Unity's overloaded bool test is also false for destroyed objects, so a second
            // CleanUp call skips the destroy; the object is deactivated first because Destroy only
            // takes effect later in the frame.
            if (_buildingGameObject)
            {
                _buildingGameObject.SetActive(false);
                Object.Destroy(_buildingGameObject);
            }

            _buildingGameObject = null;
            _buildingOffsetData = null;
        }
    }
}
