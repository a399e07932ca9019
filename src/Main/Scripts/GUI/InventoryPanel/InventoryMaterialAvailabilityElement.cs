/*
 * Inventory element that greys out locked 3D models by swapping materials and toggles optional
 * selected and unselected graphics. ApplyAvailableMaterial and ClearAvailableMaterial store or
 * drop the material reference, then rerun the availability display. A model keeps its materials
 * only while the element is available and a material is stored. In every other case, the mesh
 * renderers under each model get the grey material. Only renderers whose lowercased names the
 * theme strategy accepts are changed; subclasses can swap the strategy.
 */
using System;
using BoardKings.Themes.Data;
using BoardKings.Utils;
using BoardKings.Utils.ThemeStrategies;
using UnityEngine;

namespace BoardKings.GUI.InventoryPanel
{
    public class InventoryMaterialAvailabilityElement : BaseInventoryElement
    {
        [SerializeField] private Transform _selectedGraphic;
        [Tooltip("A graphic to show when not selected, optional, can be null")]
        [SerializeField] private Transform _unselectedGraphic;
        [SerializeField] private GameObject[] _inventoryModels;
        [SerializeField] private Material _greyMaterial;

        /// <summary>
        /// Null means no material has been applied, and the models are greyed out even when
        /// IsAvailable is true.
        /// </summary>
        IPlayerSkinAssets _availableMaterial;
        
        public void ApplyAvailableMaterial(IPlayerSkinAssets availableMaterial)
        {
            _availableMaterial = availableMaterial;
            ShowAvailablity();
        }

        public void ClearAvailableMaterial()
        {
            _availableMaterial = null;
            ShowAvailablity();
        }

        protected override void ShowSelection()
        {
            // Either graphic may be left unassigned, so each one is toggled only when present.
            if (_selectedGraphic != null)
            {
                _selectedGraphic.gameObject.SetActive(IsSelected);
            }

            if (_unselectedGraphic != null)
            {
                _unselectedGraphic.gameObject.SetActive(!IsSelected);
            }
        }

        protected override void ShowAvailablity()
        {
            foreach (var inventoryModel in _inventoryModels)
            {
                // Both conditions must hold to skip the greying. Example: IsAvailable true with no
                // applied material still greys the model.
                if (IsAvailable && _availableMaterial != null)
                {
                    continue;
                }

                GameObjectUtils.ApplyActionOnAllChildren<MeshRenderer>(inventoryModel, childRenderer =>
                {
                    // The name is lowercased before the strategy check, so mixed-case renderer
                    // names are matched the same way as lowercase ones.
                    if (ThemeStrategy.IsNameValid(childRenderer.name.ToLowerInvariant()))
                    {
                        childRenderer.sharedMaterial = _greyMaterial;
                    }
                });
            }
        }

        /// <summary>
        /// Subclasses override this to change which renderer names are eligible for greying.
        /// </summary>
        protected virtual IThemeStrategy<AvatarSkinAssets> ThemeStrategy
        {
            get
            {
                return AvatarThemeStrategy.Instance;
            }
        }
    }
}
