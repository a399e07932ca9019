/*
 * Wraps a building GameObject and measures its offsets once, in the constructor. The quest
 * offset's y is the highest top among all MeshRenderer bounds under the object. The occupy offset
 * is the local position of the node found by the "occupy_top" name lookup. CleanUp destroys the
 * object and clears both fields, so later reads of either property return null.
 */
using System;
using BoardKings.Utils;
using UnityEngine;

namespace BoardKings.Building.BuildingLoader
{
    public class OffsetGeneratingLoadedBuilding : ILoadedBuilding
    {
        private const string OCCUPY_NULL_NAME = "occupy_top";

        private GameObject _buildingGameObject;
        private BuildingOffsetData _buildingOffsetData;
 
        public OffsetGeneratingLoadedBuilding(GameObject buildingGameObject)
        {
            _buildingGameObject = buildingGameObject;
            _buildingOffsetData = GenerateBuildingOffset(buildingGameObject);
        }

        public GameObject GameObject
        {
            get { return _buildingGameObject; }
        }

        public BuildingOffsetData BuildingOffsetData
        {
            get { return _buildingOffsetData; }
        }

        public static BuildingOffsetData GenerateBuildingOffset(GameObject buildingPrefab){

            // A null prefab yields a null offset, not an empty one.
            if (buildingPrefab == null) return null;

            BuildingOffsetData buildingOffset = new BuildingOffsetData();
            buildingOffset.LocalQuestOffset = GetLocalQuestTop(buildingPrefab);

            Transform occupyNull = GameObjectUtils.FindStartsWithNamedNode(buildingPrefab, OCCUPY_NULL_NAME);
            if (occupyNull != null) {
                // localPosition is relative to the node's parent; without such a node the occupy
                // offset keeps its default.
                buildingOffset.LocalOccupyOffset = occupyNull.localPosition;
            }
            
            return buildingOffset;
        }

        /// <summary>
        /// Includes inactive children. Renderer.bounds are world-space boxes, so the result depends
        /// on where the object sits. x and z stay zero, and because y starts at zero it is never
        /// negative. For example, tops at 2.5 and 4 give (0, 4, 0).
        /// </summary>
        private static Vector3 GetLocalQuestTop(GameObject buildingPrefab)
        {
            MeshRenderer[] meshRenderers = buildingPrefab.GetComponentsInChildren<MeshRenderer>(true);
            Vector3 localQuestTop = Vector3.zero;
            foreach (MeshRenderer meshRenderer in meshRenderers) {
                if (meshRenderer.bounds.max.y > localQuestTop.y) {
                    localQuestTop.y = meshRenderer.bounds.max.y;
                }
            }
            return localQuestTop;
        }

        public virtual void CleanUp()
        {
            UnityEngine.Object.Destroy(_buildingGameObject);
            _buildingGameObject = null;
            _buildingOffsetData = null;
        }
    }
}
