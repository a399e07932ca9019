/*
 * Carries one settable NavigationOffer value and has no logic of its own.
 */
using BoardKings.Navigation;

namespace BoardKings.Promotion
{
    public class PromotionContext
    {
        public NavigationOffer NavigationOffer { get; set; }
    }
}
