/*
 * Pairs a navigation offer with the sale timer that counts it down and the sprite loaded for its
 * button; the offer and timer are fixed at construction, and the sprite is assigned later.
 */
using BoardKings.Timing.SaleTimer;
using UnityEngine;

namespace BoardKings.Navigation
{
    public class NavigationOfferWrapper
    {
        public NavigationOffer NavigationOffer{ get;private set; }
        public SaleTimer SaleTimer { get;private set; }
        public Sprite NavigationSprite {get;set;}

        public NavigationOfferWrapper(NavigationOffer serverData, SaleTimer saleTimer)
        {
            NavigationOffer = serverData;
            SaleTimer = saleTimer;
        }
    }
}
