/*
 * Navigation contract. It exposes a login offer and an active offer, and SetUpNavigationOffer
 * takes an offer. Two Navigate overloads take an action and a source, plus either a URL string
 * that defaults to null or an ItemsBundle.
 */
using BoardKings.Shop;

namespace BoardKings.Navigation
{
    public interface INavigationService
    {
        NavigationOffer LoginNavigationOffer { get; set; }
        NavigationOffer ActiveNavigationOffer { get; }
        void SetUpNavigationOffer(NavigationOffer navigationOffer);
        void Navigate(NavigationActionType navigationType, NavigationSourceType sourceType, string navigationUrl = null);

        /// <summary>
        /// A call to Navigate with only two arguments binds to the string overload, since only that
        /// one has a default for its third parameter.
        /// </summary>
        void Navigate(NavigationActionType navigationType, NavigationSourceType sourceType, ItemsBundle bundle);
    }
}
