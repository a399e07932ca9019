/*
 * A popup view that takes its content prefab at runtime and then hides its loading indicator. It
 * raises AcknowledgePressed for the mediator and scales itself to the screen's aspect ratio.
 */
using BoardKings.GUI.Popup;
using BoardKings.Utils;
using MideRel.Extensions;
using System;
using UnityEngine;
using Utils.GUI;

namespace BoardKings.GUI {

    public class DynamicExpirationPopupView : PopupView, IScreenUIAdjustable {

        [SerializeField]
        protected PopupType _popupType;
        [SerializeField]
        protected RectTransform _popupRectTransform;
        [SerializeField]
        protected GameObject _loading;

        public PopupType PopupType {
            get {
                return _popupType;
            }
        }

        public event Action AcknowledgePressed;

        public virtual void SetUpDynamicContent(RectTransform dynamicContent) {
            // Every call adds a new copy of dynamicContent under this popup, so calling it again
            // stacks copies.
            Instantiate<RectTransform>(dynamicContent, transform);
            GameObjectUtils.SafeSetActive(_loading, false);
        }

        public void OnAcknowledged() {
            AcknowledgePressed.SafeInvoke();
        }

        public void AdjustUIToScreenSize(ICanvasScreenManager canvasScreenManager) {
            // The scale is the inverse of the ratio; for example, GoldenAspectRatio 1.25 gives a
            // uniform scale of 0.8.
            float scaleAdjustment = (1f / canvasScreenManager.GoldenAspectRatio);
            _popupRectTransform.localScale = (Vector3.one * scaleAdjustment);
        }
    }
}
