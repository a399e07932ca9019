/*
 * Inventory element that hosts a supplied 3D model under its enabled node. It swaps between the
 * enabled and disabled nodes by availability and toggles optional selection graphics.
 * ApplyAvailableModel takes a model, moves it onto this element's layer and parents it under the
 * enabled node. ClearAvailableModel detaches the model again without destroying it, so the caller
 * keeps ownership of the model object.
 */
using BoardKings.Utils;
using UnityEngine;

namespace BoardKings.GUI.InventoryPanel
{
    public class InventoryModelAvailabilityElement : BaseInventoryElement
    {
        [SerializeField] private Transform _disabledNode;
        [SerializeField] private Transform _enabledNode;
        [SerializeField] private Transform _selectedGraphic;
        [Tooltip("A graphic to show when not selected, optional, can be null")]
        [SerializeField] private Transform _unselectedGraphic;

        GameObject _currentAvailableModel;

        public GameObject CurrentAvailableModel
        {
            get
            {
                return _currentAvailableModel;
            }
        }

        /// <summary>
        /// The model must be non-null because it is dereferenced right away.
        /// </summary>
        public void ApplyAvailableModel(GameObject availableModel)
        {
            _currentAvailableModel = availableModel;

            // Each child's layer is set to this element's layer, so the model is drawn by the same
            // cameras or culling setup as the element.
            GameObjectUtils.ApplyActionOnAllChildren<Transform>(_currentAvailableModel, child =>
            {
                child.gameObject.layer = gameObject.layer;
            });

            // Passing false keeps the model's local position, rotation and scale relative to the
            // new parent instead of preserving its world placement.
            _currentAvailableModel.transform.SetParent(_enabledNode, false);
        }

        protected override void ShowAvailablity()
        {
            // The two nodes are always set to opposite states, so exactly one of them is active.
            _disabledNode.gameObject.SetActive(!IsAvailable);
            _enabledNode.gameObject.SetActive(IsAvailable);
        }

        protected override void ShowSelection()
        {
            if (_selectedGraphic != null)
            {
                _selectedGraphic.gameObject.SetActive(IsSelected);
            }

            if (_unselectedGraphic != null)
            {
                _unselectedGraphic.gameObject.SetActive(!IsSelected);
            }
        }

        public void ClearAvailableModel()
        {
            // Calling this with no model attached, or twice in a row, does nothing.
            if (_currentAvailableModel == null)
            {
                return;
            }

            // The model is moved to the scene root and left alive; destroying or reusing it is up
            // to the caller.
            _currentAvailableModel.transform.SetParent(null);
            _currentAvailableModel = null;
        }
    }
}
