/*
 * Adds a looping vertical bob to a child pivot, on top of the base class's easing toward the
 * panel's screen position.
 */
using UnityEngine;

namespace BoardKings.Player.AvatarInfoPanel
{
    public class HoveringAvatarInfoPanelController : AvatarInfoPanelController
    {
        [SerializeField]
        private Transform _hoverPivot;
        [SerializeField]
        private float _maxHeight;

        private float _hoverRandomOffset;

        void Awake()
        {
            // The random phase offset stops panels from bobbing in unison.
            _hoverRandomOffset = UnityEngine.Random.Range(0f, 1f);
        }
 
        private void UpdateHover(float t)
        {
            float height = Mathf.Sin(t * Mathf.PI) * _maxHeight;
            Vector3 displacement = new Vector3(0f, height, 0f);
            _hoverPivot.localPosition = displacement;
        }

        protected override void Update()
        {
            base.Update();

            // t runs from 0 up to 1 over each 3 seconds. For example, offset 0.3 at time 1.2 gives
            // 0.5, which is peak height. sin(t·π) rises and falls back to zero once per cycle.
            UpdateHover((_hoverRandomOffset + Time.time) % 3f / 3f);
        }
    }
}
