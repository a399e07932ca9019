/*
 * Drives the navigation button, which stays deactivated until an offer arrives through
 * NavigationOfferSetupSignal. The offer's sprite is then shown, a timed offer's sale timer is
 * attached to the view, and the stored visibility is reapplied. Visibility requests from the main
 * UI and from party start and end are forced to false when there is no active offer, or when the
 * board is not the player's own and the offer is not AvailableInMingle. Pressing the button asks
 * NavigationService to navigate to the active offer.
 */
using BoardKings.Board;
using BoardKings.GUI.MainPanel.Signals;
using BoardKings.PartyMode.Signals;
using BoardKings.Utils.StrangeIOC;
using UnityEngine;

namespace BoardKings.Navigation
{
    public class NavigationButtonMediator:BaseMediator<NavigationButtonView>
    {
        private NavigationOfferWrapper _navigationData;
        /// <summary>
        /// The last applied visibility, after the offer and board checks, which is reapplied
        /// whenever a new offer is set up. It starts true.
        /// </summary>
        private bool _visible = true;

        [Inject]
        public INavigationService NavigationService { get; private set; }

        [Inject]
        public IBoardModel BoardModel { get; private set; }
        
        public override void OnRegister()
        {
            MediatedView.Deactivate();
            GetSignal<NavigationOfferSetupSignal>().AddListener(NavigationOfferSetUp);
            GetSignal<SetMainUIVisibilitySignal>().AddListener(SetVisibility);
            GetSignal<PartyAboutToStartSignal>().AddListener(OnPartyStarting);
            GetSignal<PartyEndedSignal>().AddListener(OnPartyEnded);
            MediatedView.PressedShopSignal.AddListener(PressedNavigate);
        }

        /// <summary>
        /// Acts only when the context carries a nav-button value; a null value leaves the button as
        /// it is.
        /// </summary>
        private void SetVisibility(SetMainUIVisibilitySignalContext context)
        {
            if (!context.ShowNavButton.HasValue)
            {
                return;
            }
            
            SetVisibility(context.ShowNavButton.Value);
        }
        
        private void OnPartyStarting()
        {
            SetVisibility(false);
        }
        
        private void OnPartyEnded()
        {
            SetVisibility(true);
        }

        /// <summary>
        /// Does nothing before the view is initialized, so no value is stored then. Otherwise the
        /// requested value is overridden to false when there is no active offer or when the offer
        /// is unavailable on someone else's board.
        /// </summary>
        private void SetVisibility(bool visibility)
        {
            if(!MediatedView.Initialized)
                return;

            if (NavigationService.ActiveNavigationOffer == null || (!BoardModel.IsOwnBoard && !NavigationService.ActiveNavigationOffer.AvailableInMingle))
            {
                visibility = false;
            }

            _visible = visibility;
            MediatedView.SetVisibility(_visible);
        }

        /// <summary>
        /// Reads the action and URL from the service's active offer rather than from the stored
        /// wrapper.
        /// </summary>
        private void PressedNavigate()
        {
            NavigationService.Navigate(NavigationService.ActiveNavigationOffer.NavigationAction, NavigationSourceType.NavigationButton, NavigationService.ActiveNavigationOffer.RedirectionURL);
        }
        
        /// <summary>
        /// The previous timed offer's timer is disposed first, so a replaced or cleared offer stops
        /// ticking. A null wrapper, offer or sprite deactivates the view. Otherwise the timer label
        /// is shown only for timed offers, the view is added as a timer consumer, and the stored
        /// visibility is reapplied.
        /// </summary>
        private void NavigationOfferSetUp(NavigationOfferWrapper navigationData)
        {
            if(_navigationData != null && _navigationData.NavigationOffer.HasTimer)
                _navigationData.SaleTimer.Dispose();

            if (navigationData ==null || navigationData.NavigationOffer == null || navigationData.NavigationSprite == null)
            {
                MediatedView.Deactivate();
                return;
            }
            
            MediatedView.Initialize(navigationData.NavigationSprite);
            
            MediatedView.SetActiveTimer(navigationData.NavigationOffer.HasTimer);
            if (navigationData.NavigationOffer.HasTimer)
                navigationData.SaleTimer.AddConsumer(MediatedView);

            _navigationData = navigationData;

            SetVisibility(_visible);
        }
    }
}
