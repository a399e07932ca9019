/*
 * Shows the current special offer in the shop from its bundle: price, image, resource amounts,
 * perk badge and sticker badge, then arranges the visible offer rows into two columns. Initialize
 * shows the first offer. SwitchOffer replaces it by sliding the panel out, swapping content when
 * the slide-out ends, and resolving its promise when the slide back ends or the animation is
 * killed. Buy presses are ignored while a switch runs. The view registers with the offer's sale
 * timer, and SetSaleTime and SetSaleEnd fill the countdown labels.
 */
using System;
using System.Linq;

using MideRel.Extensions;
using MideRel.Logs;

using RSG;

using UnityEngine;
using UnityEngine.UI;

using BoardKings.Timing;
using BoardKings.Shop;
using BoardKings.Economy;
using BoardKings.LoginSettings;
using BoardKings.Utils;
using BoardKings.Utils.GUI;
using BoardKings.GUI.StickerBook;
using BoardKings.StickerSystem;

namespace BoardKings.GUI.Shop
{
    public class ShopSpecialOfferView : MonoBehaviour, Timing.SaleTimer.ISaleTimerConsumer
    {
        private const string TICKER_TEXT_FORMAT = "{0} DAYS";
        private const string TICKER_TEXT_NO_DAYS_FORMAT = "{0:00}:{1:00}:{2:00}";
        private const string TICKER_TEXT_NO_HOURS_FORMAT = "{0:00}:{1:00}";
        private const string TICKER_TEXT_NO_MINUTES_FORMAT = "{0:00}";
        private const string TICKER_ENDING_TEXT = "SPECIAL OFFER ENDING..";
        private const string TICKER_TEXT_SALE = "SALE ENDS IN";

        /// <summary>
        /// Countdowns longer than this many days show only the day count.
        /// </summary>
        private const int DAYS_FOR_TICKING = 1;
        /// <summary>
        /// Capacity of each column. Together they allow 4 + 3 = 7 visible offer items.
        /// </summary>
        private const int MAX_ITEMS_RIGHT_COLUMN = 4;
        private const int MAX_ITEMS_LEFT_COLUMN = 3;

        [SerializeField] private ShopItemText _rollsItemText;
        [SerializeField] private ShopItemText _gemsItemText;
        [SerializeField] private ShopItemText _coinsItemText;
        [SerializeField] private ShopItemText _juiceItemText;
        [SerializeField] private Image _specialOfferImage;
        [SerializeField] private Text _specialOfferTimerLabel;
        [SerializeField] private Text _specialOfferTimerLabelFixed;
        [SerializeField] private Text _priceLabel;
        [SerializeField] private GameObject _resourceEffectOrigin;
        [SerializeField] private MaskedSlideUIAnimation _slideAnimation;
        [SerializeField] private ShopPerksBadge _shopPerksBadge;
        [SerializeField] private GameObject _party;   
        [SerializeField] private ShopStickerPackBadge _shopStickerPackBadge;

        [SerializeField] private HorizontalOrVerticalLayoutGroup _leftColumn;
        [SerializeField] private HorizontalOrVerticalLayoutGroup _rightColumn;

        [Header("Offer Items")] 
        [SerializeField] private LayoutElement[] _offerItems;


        private Action _buyAction;
        /// <summary>
        /// True from the start of a slide until the slide back ends or the animation is killed;
        /// PressedBuy checks it.
        /// </summary>
        private bool _switching = false;
        private SpecialOfferWrapper _currentSpecialOffer;
        /// <summary>
        /// Offer waiting to be applied when the slide-out ends; cleared once applied so the kill
        /// handler can tell whether it still needs applying.
        /// </summary>
        private SpecialOfferWrapper _newSpecialOffer;
        private HyperPowerBanner _hyperPower;
        /// <summary>
        /// Pending while a switch animates, which is how SwitchOffer detects and rejects
        /// overlapping switches.
        /// </summary>
        private RSG.Promise _switchPromise;
        private ISpecialOfferDelegate _specialOfferDelegate;

        /// <summary>
        /// Falls back to this view's own position when no origin object is assigned.
        /// </summary>
        public Vector3 ResourceIndicatorEffectOrigin =>
            _resourceEffectOrigin.IsNull() ? transform.position : _resourceEffectOrigin.transform.position;


        public void Initialize(SpecialOfferWrapper specialOffer, HyperPowerBanner hyperPower, Action buyAction, ISpecialOfferDelegate specialOfferDelegate)
        {
            // Hidden first, so a missing offer or bundle leaves the view hidden after the early
            // return.
            gameObject.SetActive(false);
            // The delegate, buy action and hyper power are stored before the offer check, so a
            // later SwitchOffer or setup can use them even if nothing is shown now.
            _specialOfferDelegate = specialOfferDelegate;
            _buyAction = buyAction;
            _hyperPower = hyperPower;
            if (specialOffer == null || specialOffer.Data.StoreBundle == null)
            {
                return;
            }

            SetupOffer(specialOffer);
            
            gameObject.SetActive(true);
        }

        public IPromise SwitchOffer(SpecialOfferWrapper specialOffer, Action buyAction)
        {
            // Only one switch may run at a time; a second call while the first promise is pending
            // gets a rejected promise and changes nothing.
            if (_switchPromise != null && _switchPromise.CurState == PromiseState.Pending)
            {
                return Promise.Rejected(new Exception("Switch already in progress"));
            }
            
            // No offer or no bundle hides the view and resolves at once, without creating a switch
            // promise.
            if (specialOffer == null || specialOffer.Data.StoreBundle == null)
            {
                gameObject.SetActive(false);
                return Promise.Resolved();
            }

            _switchPromise = new Promise();
            
            _buyAction = buyAction;
            // An inactive view can't animate, so the offer is applied directly and the promise
            // resolves before it is returned.
            if (gameObject.activeInHierarchy)
            {
                _newSpecialOffer = specialOffer;
                _switching = true;
                // Handlers are attached per switch and each one detaches itself, so they don't
                // pile up across switches.
                _slideAnimation.SlideOutDoneEvent += OnSlideOutDone;
                _slideAnimation.SlideInDoneEvent += OnSlideBackDone;
                _slideAnimation.SlideAnimationKilled += OnSlideAnimationKilled;
                _slideAnimation.Slide(true);
            }
            else
            {
                SetupOffer(specialOffer);
                gameObject.SetActive(true);
                _switchPromise.Resolve();
            }
            
            return _switchPromise;
        }

        private void OnSlideOutDone()
        {
            // Content is swapped once the panel has slid out, so the change happens off screen.
            SetupOffer(_newSpecialOffer);
            _newSpecialOffer = null;
            _slideAnimation.SlideOutDoneEvent -= OnSlideOutDone;
        }

        /// <summary>
        /// A normal finish also detaches the kill handler; the slide-out handler has already
        /// removed itself.
        /// </summary>
        private void OnSlideBackDone()
        {
            _switching = false;
            _switchPromise.Resolve();
            _slideAnimation.SlideInDoneEvent -= OnSlideBackDone;
            _slideAnimation.SlideAnimationKilled -= OnSlideAnimationKilled;
        }

        private void OnSlideAnimationKilled()
        {
            // If the animation was killed before the slide-out ended, the pending offer is applied
            // here. If it was already applied, the field is null.
            if (_newSpecialOffer != null)
            {
                SetupOffer(_newSpecialOffer);
            }
            _switching = false;
            _switchPromise.Resolve();
            // All three handlers are removed because which ones are still attached depends on when
            // the kill happened.
            _slideAnimation.SlideOutDoneEvent -= OnSlideOutDone;
            _slideAnimation.SlideInDoneEvent -= OnSlideBackDone;
            _slideAnimation.SlideAnimationKilled -= OnSlideAnimationKilled;
        }

        private void SetupOffer(SpecialOfferWrapper specialOffer)
        {
            // The previous offer's timer is disposed only when it had a visible timer and the new
            // offer has a different name; re-showing the same offer keeps its timer running.
            if (_currentSpecialOffer != null  && _currentSpecialOffer.Data.SpecialOfferShowTimer
                && _currentSpecialOffer.Data.Name != specialOffer.Data.Name)
            {
                _currentSpecialOffer.SaleTimer.Dispose();
            }

            if (specialOffer.Data.SpecialOfferShowTimer)
            {
                specialOffer.SaleTimer.AddConsumer(this);
            }
            
            ItemsBundle bundle = specialOffer.Data.StoreBundle;
            
            _specialOfferTimerLabel.gameObject.SetActive(specialOffer.Data.SpecialOfferShowTimer);
            // Uses the raw price when the formatted price is null or empty.
            _priceLabel.text = bundle.FormattedPrice.IsNullOrEmpty() ? bundle.Price.ToString() : bundle.FormattedPrice;
           
            _specialOfferImage.sprite = specialOffer.Sprite;
            _specialOfferImage.color = Color.white;

            _party.SafeSetActive(bundle.PartyModeEnabled);
            
            if (bundle.HyperPowerDisabled)
            {
                // A bundle with hyper power disabled shows no perks at all.
                _shopPerksBadge.Initialize(false, false, false, false);
            }
            else
            {
                _shopPerksBadge.Initialize(_hyperPower.ShowHyper, _hyperPower.ShowTurbo, _hyperPower.ShowRockAndRoll, _hyperPower.UseMultiplier);
                _shopPerksBadge.SetTurboValue(_hyperPower.TurboFactor);
                int currentEnergy = _specialOfferDelegate.CurrentEnergyCapacity;
                // Ratio of boosted to current energy capacity, rounded to the nearest half.
                // Capacity 50 with an increase of 30 gives 1.6, then 3.2, rounded to 3, giving
                // 1.5. An increase of 37.5 would give 1.75, then 3.5, which rounds away from zero
                // to 4, giving 2.
                double value = (double)(currentEnergy + _hyperPower.CapacityIncrease) / currentEnergy;
                value = Math.Round(value * 2, MidpointRounding.AwayFromZero) / 2;
                _shopPerksBadge.SetRnRValue(value.ToString());
            }
            
            
            SetUpStickersBadge(bundle);
            // Each resource row is shown only when the bundle gives a positive total of that type.
            SetupPriceText(_rollsItemText, bundle.GetTotalForItemType(PurchaseItemType.Energy));
            SetupPriceText(_gemsItemText, bundle.GetTotalForItemType(PurchaseItemType.Premium));
            SetupPriceText(_coinsItemText, bundle.GetTotalForItemType(PurchaseItemType.Keys));
            SetupPriceText(_juiceItemText, bundle.GetTotalForItemType(PurchaseItemType.Juice));
            // Stored at the end so the next setup compares timers and names against this offer.
            _currentSpecialOffer = specialOffer;
            
            // Arranges whichever offer items are active after the steps above.
            SortOfferItemsLocations();
        }

        public void SetUpStickersBadge(ItemsBundle _offeredItemsBundle)
        {
            
            // The badge appears only when the delegate allows sticker badges and the bundle has a
            // sticker reward; otherwise it is hidden and nothing else runs.
            bool showSticker = _specialOfferDelegate.HasStickerBadge && _offeredItemsBundle.HasStickerReward();
            _shopStickerPackBadge.gameObject.SafeSetActive(showSticker);
            
            if(!showSticker)
            return;

            string stickerPackIconName = _offeredItemsBundle.RewardPackStyleId;
            string collectionName = _specialOfferDelegate.ActiveAlbumId;

            // The badge first draws with fallback art and colors, so something is shown before
            // album assets load.
            Sprite fallBackRarity = StickerExtensions.GetFallbackPackIndicator();

            var visualData = new StickerPackBadgeVisualData
            {
                StyleImage = fallBackRarity,
                StickersOfRarityText = _offeredItemsBundle.StickersOfRarityText ?? string.Empty,
                NumberOfStars = _offeredItemsBundle.StickerRarity.HasValue ? _offeredItemsBundle.StickerRarity.Value.ToLevel() : 0,
                StickersCount = _offeredItemsBundle.StickerCount ?? 0,
                StyleColor = StickerExtensions.GetFallbackPackTextColor(),
                TextColor = Color.white
            };

            _shopStickerPackBadge.Initialize(visualData);

            // With an active album, the pack skin is loaded asynchronously. If a skin matching the
            // bundle's style id has a sprite, it replaces the fallback image and color and the
            // badge is redrawn. If not, the fallback stays.
            if (!string.IsNullOrEmpty(collectionName))
            {
                _specialOfferDelegate.StickerBookAssetProvider.GetAlbumPackAssets(collectionName)
                    .Then(packAssets =>
                    {
                        StickerPackSkin pack = packAssets.PackSkins.GetSkinById(stickerPackIconName);

                        if (pack == null || pack.IndicationSprite.IsNull())
                        {
                            return;
                        }

                        visualData.StyleImage = pack.IndicationSprite;
                        visualData.StyleColor = pack.PackColor;
                        _shopStickerPackBadge.Initialize(visualData);
                    });
            }
        }

        public void PressedBuy()
        {
            // Presses during a switch are dropped, so a buy never targets an offer that is being
            // swapped.
            if (_switching)
            {
                return;
            }
            _buyAction.SafeInvoke();
        }

        public void SetSaleTime(TimeSpan timeSpan)
        {
            _specialOfferTimerLabelFixed.text = TICKER_TEXT_SALE;
            _specialOfferTimerLabel.text = GetSaleTime(timeSpan);
        }

        /// <summary>
        /// Example outputs: 3 days gives "3 DAYS". 0d 2h 5m 9s gives "02:05:09". 0d 0h 4m 7s gives
        /// "04:07". 0d 0h 0m 9s gives "09". Exactly 1 day with 3h 2m 1s is not above the threshold,
        /// so hours are totaled to 27 and it gives "27:02:01".
        /// </summary>
        public static string GetSaleTime(TimeSpan timeSpan)
        {
            if (timeSpan.Days > DAYS_FOR_TICKING)
            {
                return string.Format(TICKER_TEXT_FORMAT, timeSpan.Days);
            }
            if (timeSpan.Days == 0)
            {
                if (timeSpan.Hours == 0)
                {
                    if (timeSpan.Minutes == 0)
                    {
                        return string.Format(TICKER_TEXT_NO_MINUTES_FORMAT, timeSpan.Seconds);
                    }
                    return string.Format(TICKER_TEXT_NO_HOURS_FORMAT, timeSpan.Minutes, timeSpan.Seconds);
                }
                return string.Format(TICKER_TEXT_NO_DAYS_FORMAT, timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
            }
            return string.Format(TICKER_TEXT_NO_DAYS_FORMAT, timeSpan.Hours + 24 * timeSpan.Days, timeSpan.Minutes, timeSpan.Seconds);
        }

        public void SetSaleEnd()
        {
            // Once the sale ends, the countdown is cleared and the fixed label shows the ending
            // text instead of the sale heading.
            _specialOfferTimerLabel.text = string.Empty;
            _specialOfferTimerLabelFixed.text = TICKER_ENDING_TEXT;
        }

        private void SetupPriceText(ShopItemText itemText, long amount)
        {
            // An amount of zero or less hides the row, but the amount is still written to it.
            itemText.gameObject.SafeSetActive(amount > 0);
            itemText.SetAmount(amount, 0);
        }

        private void SortOfferItemsLocations()
        {
            // Only active items are arranged. Items after the first four go to the left column,
            // and any past the seventh are sized but hidden.
            var items = _offerItems.Where(item => item.gameObject.activeSelf).ToList();
            
            const int AMOUNT_MAX_ITEMS = 2 * MAX_ITEMS_RIGHT_COLUMN - 1; // 4 at first, 3 more at the second;
            
            if (items.Count > AMOUNT_MAX_ITEMS)
            {
                JellyLogger.Log("To Many Offers items in Shop Special Offer", LogLevelType.Warn);
            }
            
            // Item height comes from the right column's parent height. With height 400, four items
            // and spacing 10, that is (400 - 3 * 10) / 4 = 92.5 each.
            var totalSpace = ((RectTransform)_rightColumn.transform.parent).sizeDelta.y; //this rect shouldnt move around
            // Detaching both columns first means parents and sibling indices are rebuilt from
            // empty on every call.
            _rightColumn.transform.DetachChildren();
            _leftColumn.transform.DetachChildren();

            var totalItemsInRight = System.Math.Min(items.Count, MAX_ITEMS_RIGHT_COLUMN);
            // reducing space that will be taken by the spacing
            totalSpace -= (totalItemsInRight - 1) * _rightColumn.spacing;

            float itemHeight = totalSpace / System.Math.Min(items.Count, MAX_ITEMS_RIGHT_COLUMN);
 
            for (int ii = 0; ii < items.Count; ii++)
            {
                var item = items[ii];

                if (ii < MAX_ITEMS_RIGHT_COLUMN)
                {
                    item.transform.SetParent(_rightColumn.transform);
                    item.transform.SetSiblingIndex(ii);
                }
                else
                {
                    item.transform.SetParent(_leftColumn.transform);
                    item.transform.SetSiblingIndex(ii - MAX_ITEMS_RIGHT_COLUMN);
                }
                
                // Left-column items get the same height as right-column items, so rows line up
                // across columns.
                item.preferredHeight = itemHeight;
                item.minHeight = itemHeight;

                // this will also manage the view if in some config theres too many items
                if (ii >= AMOUNT_MAX_ITEMS)
                {
                    item.gameObject.SafeSetActive(false);
                }
            }

            // each item will always have the same size as the those in the right column: itemHeight    
            // we sum the spacing since it will always be 1 less than its childCount
            float columnHeight = itemHeight * _leftColumn.transform.childCount + _leftColumn.spacing;
            // The left column is shown only when there are more than four active items.
            _leftColumn.gameObject.SafeSetActive(items.Count > MAX_ITEMS_RIGHT_COLUMN);

            var columnRect = (RectTransform)_leftColumn.transform;
            // Only the height of the left column changes; its width is kept.
            columnRect.sizeDelta = new Vector2(columnRect.sizeDelta.x, columnHeight);
        }
    }
}
