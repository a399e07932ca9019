/*
 * Places a pooled toilet-wrapper prefab instance under a building's model root and sizes it from
 * the building's own renderers. Initialize must run first, because it stores the building proxy
 * and the pool that Damage later draws an instance from and that Fix returns it to. Damage
 * measures the largest height and depth among child renderers whose names start with "Color",
 * scales the instance from those values, and puts it at a fixed local offset. The single live
 * instance is tracked in _toiletDamage between Damage and Fix.
 */
using System.Collections.Generic;

using UnityEngine;

namespace BoardKings.Building.Damage {

    /// <summary>
    /// Handler for creating toilet wrapper damage on a building.
    /// </summary>
    public class BuildingToiletWrapperDriver : IDamageable {

        const string MESH_NAME = "Color";

        const float SCALE_Y_MULTIPLIER = 0.4f;
        const float POSITION_X_OFFSET = 0.18f;
        const float POSITION_Z_OFFSET = -0.101f;

        const float SCALE_X_MULTIPLIER = 0.6603735f;

        FastPool _pool;
        Transform _toiletDamage;

        Board.BuildingTileProxy _buildingContainer;
        Vector3 _topPosition;

        public void Initialize(Board.BuildingTileProxy buildingContainer, Vector3 topPosition, GameObject toiletDamagePrefab) {

            _topPosition = topPosition;

            _pool = FastPoolManager.GetPool(toiletDamagePrefab, true);
            _pool.ParentOnCache = true;
            _pool.NotificationType = PoolItemNotificationType.DontSendMessages;

            _buildingContainer = buildingContainer;
        }

        /// <summary>
        /// No per-component damage is exposed here, so callers get null rather than an empty list.
        /// </summary>
        public List<IDamageableComponent> DamageableComponents { get { return null; } }

        public void Damage(bool animate) {

            var buildingSize = CalculateBuildingSize();
            
            _toiletDamage = _pool.FastInstantiate<Transform>(_buildingContainer.ModelRoot);

            _toiletDamage.Rotate(0, 90, 0);

            // Building depth (Z) drives the wrapper's local X because the instance was turned 90°
            // about Y just above; for example, depth 2 and height 5 give a scale of about (1.32,
            // 2.0, 1).
            _toiletDamage.localScale = new Vector3(buildingSize.z * SCALE_X_MULTIPLIER,
                                                   buildingSize.y * SCALE_Y_MULTIPLIER,
                                                   1);

            _toiletDamage.localPosition = new Vector3(POSITION_X_OFFSET,
                                                      0,
                                                      POSITION_Z_OFFSET);

            var animator = _toiletDamage.GetComponent<Animator>();
            if (animator != null) {
                animator.enabled = animate;
            }
        }

        private Vector3 CalculateBuildingSize() {

            var meshes = _buildingContainer.ModelRoot.GetComponentsInChildren<MeshRenderer>(true);
            
            // minSize ends up holding the largest Z extent and maxSize the largest Y extent. Both
            // start at 0, so when no renderer name matches, the wrapper gets zero width and
            // height.
            var minSize = 0f;
            var maxSize = 0f;

            foreach (var mesh in meshes) {

                // filter only colormap meshes
                if (!mesh.gameObject.name.StartsWith(MESH_NAME)) {
                    continue;
                }

                if (mesh.bounds.size.z > minSize) {
                    minSize = mesh.bounds.size.z;
                }

                if (mesh.bounds.size.y > maxSize) {
                    maxSize = mesh.bounds.size.y;
                }
            }

            return new Vector3(0, maxSize, minSize);
        }

        public void Fix() {

            if (_toiletDamage != null) {

                // The instance goes back to the pool rather than being destroyed, and the field is
                // cleared afterwards so a second Fix does nothing.
                _pool.FastDestroy(_toiletDamage);
            }

            _toiletDamage = null;
        }
    }
}
