using BoardKings.Back;
using BoardKings.EngageButton;
using BoardKings.Utils.StrangeIOC;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.OverlayPopup
{
    /// <summary>
    /// Base class for all overlay popups.
    /// </summary>
    public abstract partial class BaseOverlayPopupMediator<T> : BaseMediator<T> where T : global::BoardKings.GUI.OverlayPopup.BaseOverlayPopupView
    {
        /// <summary>
        /// Back Manager object.
        /// </summary>
        [Inject]
        public IBackManager BackManager { get; private set; }
        
        /// <summary>
        /// Service for Engage button.
        /// </summary>
        [Inject]
        public IEngageButtonService EngageButtonService { get; set; }
        
        /// <summary>
        /// Adds the listeners to the popup.
        /// </summary>
        public override void OnRegister()
        {
            base.OnRegister();
            
            if (MediatedView.BackForExit)
            {
                MediatedView.PlaySignal.AddListener(RegisterViewForBack);
                MediatedView.HideSignal.AddListener(UnregisterViewForBack);
            }
        }
        
        /// <summary>
        /// Removes listeners to the popup.
        /// </summary>
        public override void OnRemove()
        {
            base.OnRemove();

            if (MediatedView.BackForExit)
            {
                MediatedView.PlaySignal.RemoveListener(RegisterViewForBack);
                MediatedView.HideSignal.RemoveListener(UnregisterViewForBack);
            }
        }

        /// <summary>
        /// Disable Engage Button Service.
        /// </summary>
        /// <param name="state">Disable state.</param>
        protected void DisableEngageButton(IEngageButtonState state)
        {
            EngageButtonService.EngageButtonPushStateSignal.Dispatch(state);
        }

        /// <summary>
        /// Enable Engage Button Service.
        /// </summary>
        /// <param name="state">Active state.</param>
        protected void EnableEngageButton(IEngageButtonState state)
        {
            EngageButtonService.EngageButtonPopStateSignal.Dispatch(state);
        }

        // Back while the overlay shows hides it.
        private void RegisterViewForBack()
        {
            BackManager.RegisterBack(MediatedView, MediatedView.Hide);
        }

        /// <summary>
        /// Unregister for back.
        /// </summary>
        private void UnregisterViewForBack()
        {
            BackManager.UnregisterBack(MediatedView);
        }
    }
}
