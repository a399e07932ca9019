/*
 * Collects the image URL of every shop bundle, plus the special offer's shop image, and skips null
 * or empty ones. It then asks the image provider to load them all and stores the resulting promise
 * on the shop model for other code to chain on. Nothing happens until billing is initialized, so
 * before that the model's promise stays as it was.
 */
using System.Collections.Generic;
using BoardKings.Shop;
using MideRel.Extensions;
using strange.extensions.command.impl;

namespace BoardKings.GUI.Shop.Communication.Commands
{
    public class PreloadShopImagesCommand:Command
    {
        [Inject]
        public IShopModel ShopModel { get; private set; }
        [Inject]
        public BoardKings.Services.IImageProvider ImageProvider { get; private set; }

        public override void Execute()
        {
            if(!ShopModel.IsBillingInitialized)
            {
                return;
            }
            
            bool hasSpecialOffer     = ShopModel.SpecialOffer != null && !ShopModel.SpecialOffer.SpecialOfferShopImageURL.IsNullOrEmpty();
            string specialOfferImage = hasSpecialOffer ? ShopModel.SpecialOffer.SpecialOfferShopImageURL : null;
            
            List<string> urlsToLoad = new List<string>();
            // Duplicate URLs are not removed; each bundle adds its own entry.
            foreach (ItemsBundle itemsBundle in ShopModel.ShopItems)
            {
                if (!itemsBundle.ImageUrl.IsNullOrEmpty())
                {
                    urlsToLoad.Add(itemsBundle.ImageUrl);
                }
            }
            if(!specialOfferImage.IsNullOrEmpty())
            {
                urlsToLoad.Add(specialOfferImage);
            }
            
            // The list is copied into an array because the provider's LoadImages is called with a
            // string array.
            string[] urlsToLoadArray = new string[urlsToLoad.Count];
            urlsToLoad.CopyTo(urlsToLoadArray, 0);
            
            ShopModel.ShopImagesReadyPromise = ImageProvider.LoadImages(urlsToLoadArray).Finally(() => {});
        }
    }
}
