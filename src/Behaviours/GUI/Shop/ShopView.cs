/*
 * Shows the shop: a ShopProxy prefab is loaded from Resources under the panel, and its gems,
 * carrots and rolls widgets are sorted, filled from the stored ItemsBundle array and subscribed so
 * clicks become OnShopItemClick. Initialize must run before InitializeProxy, which in turn must
 * run before any method that touches the proxy. Purchase effects find the bought widget by package
 * id and pass it, a particle system and a scaled count to the delegate. OnDestroy unsubscribes the
 * widgets and releases the proxy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Economy;
using BoardKings.Shop;
using BoardKings.Utils;
using MideRel.Extensions;
using MideRel.Logs;
using MideRel.Utils;
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.Serialization;

namespace BoardKings.GUI.Shop
{
	public class ShopView : View
	{
		/// <summary>
		/// Inspector pair setting how many particles one purchased unit of a type emits; read by
		/// GetParticleAmount.
		/// </summary>
		[Serializable]
		private class PurchaseItemParticleRatio
		{
			public PurchaseItemType ItemType;
			public float ParticlesPerUnit;
		}

		/// <summary>
		/// The first format is used while at least one whole day remains; the second drops the day
		/// field.
		/// </summary>
		private const string TICKER_TEXT_FORMAT = "SALE ENDS IN - {0}d {1:00}:{2:00}:{3:00}";
		private const string TICKER_TEXT_NO_DAYS_FORMAT = "SALE ENDS IN - {0:00}:{1:00}:{2:00}";
		private const string TICKER_ENDING_TEXT = "SALE ENDING..";

		[SerializeField]
		private string _proxyLoadPath;

        [Tooltip("Set how much particles to emit per purchased resource unit")]
        [SerializeField]
		private PurchaseItemParticleRatio[] _purchaseParticleEffectRatios;

		[SerializeField]
		private GameObject _shopPanel;

		/// <summary>
		/// Called once per granted resource with the bought widget, the effect and the particle
		/// count.
		/// </summary>
		private Action<ShopItem, ParticleSystem, int> _particleEffectPlayer;

        private IJellyLogger _logger;

        private ItemsBundle[] _itemsBundles;

        private ShopProxy _proxy;

        // For UI items navigation by purchase type
        private static readonly Dictionary<PurchaseItemType, int> SectionToPositionIndex = new Dictionary<PurchaseItemType, int>
        {
            { PurchaseItemType.Premium, 0 },
            { PurchaseItemType.Keys, 2 },
            { PurchaseItemType.Energy, 3 }
        };

		public event Action<ItemsBundle> OnShopItemClick;

        public event Action OnShopCloseButtonClick;

		public void Initialize(Action<ShopItem, ParticleSystem, int> particleEffectPlayer, ItemsBundle[] itemsBundles, IJellyLogger logger)
		{
			_particleEffectPlayer = particleEffectPlayer;
		    _logger = logger;

            _itemsBundles = itemsBundles;
		}

		/// <summary>
		/// OrderBy is stable, so widgets with equal Order keep their prefab order.
		/// </summary>
		protected static ShopItem[] OrderItems( ShopItem[] items )
        {
            return items.OrderBy( item => item.Order ).ToArray();
        }

		public void ShowPanel()
		{
			_shopPanel.SetActive(true);
		}

		/// <summary>
		/// Types missing from SectionToPositionIndex, such as Cash, snap to index 0, the same
		/// position as Premium.
		/// </summary>
		public void SnapToElement(PurchaseItemType itemToSnap)
		{
			int itemSnapIndex = 0;
			if (SectionToPositionIndex.ContainsKey(itemToSnap))
			{
				itemSnapIndex = SectionToPositionIndex[itemToSnap];
			}

			_proxy.SnappingScrollRect.ImmediatelySnapToElement(itemSnapIndex);
		}

		public void HidePanel()
		{
		    _shopPanel.SetActive(false);
		}

		/// <summary>
		/// Returns null and logs a warning for any other type, so callers must check the result.
		/// </summary>
		public ParticleSystem GetParticleSystemEffectForResourceType(PurchaseItemType purchaseItemType)
		{
			switch (purchaseItemType)
			{
				case PurchaseItemType.Cash: return _proxy.CoinExplosionParticleSystem;
				case PurchaseItemType.Keys: return _proxy.CarrotExplosionParticleSystem;
				case PurchaseItemType.Energy: return _proxy.DiceExplosionParticleSystem;
				case PurchaseItemType.Premium: return _proxy.GemsExplosionParticleSystem;
			}

            _logger.Log("No effect to play after purchasing item of type: " + purchaseItemType, LogLevelType.Warn);
			return null;
		}

		/// <summary>
		/// A null bundle or one not shown in any group plays nothing. A bundle granting two
		/// resource types plays two effects from the same widget.
		/// </summary>
		public void PlayPurchaseEffects(ItemsBundle bundle, List<PurchasedItem> resources)
		{
			if (bundle == null)
			{
				return;
			}

			var shopItem = GetAllItems().FirstOrDefault(i => i.Bundle.JellyPackageID == bundle.JellyPackageID);
			if (shopItem == null)
			{
				return;
			}

			foreach (var resource in resources)
			{
				var psExplosion = GetParticleSystemEffectForResourceType(resource.ItemType);
				var amount = GetParticleAmount(resource.ItemType, resource.Amount);
				if (psExplosion != null)
				{
					_particleEffectPlayer(shopItem, psExplosion, amount);
				}
			}
		}

		/// <summary>
		/// A second call returns early while a proxy exists. Widgets are sorted before
		/// SetupShopBundles because bundles are assigned to widgets by array position.
		/// </summary>
		public void InitializeProxy()
		{
			if (_proxy != null)
			{
				return;
			}

			var prefabProxy = Resources.Load<ShopProxy>( _proxyLoadPath );
			_proxy = Instantiate(prefabProxy, _shopPanel.transform, false) as ShopProxy;
			_proxy.transform.localScale = Vector3.one;
            _proxy.SaleTicker.text = string.Empty;

		    _proxy.GemsUIItems = OrderItems(_proxy.GemsUIItems);
			_proxy.RollsUIItems = OrderItems(_proxy.RollsUIItems);
			_proxy.CarrotsUIItems = OrderItems(_proxy.CarrotsUIItems);

		    foreach (ShopItem item in GetAllItems())
			{
				item.OnClick += ShopItemOnClick;
			}

			// On Facebook both gem sections are hidden, but their widgets are still filled and
			// subscribed.
			if (TargetPlatformHelper.CurrentDeploymentPlatform == TargetPlatformType.Facebook)
			{
				_proxy.GemsSection.SetActive(false);
				_proxy.SecondGemsSection.SetActive(false);
			}

            SetupShopBundles(_itemsBundles);
			_proxy.InitializeButtons(CloseButtonOnClick);
		}

		/// <summary>
		/// With no matching entry the unit count is used as-is; if several match, the last wins.
		/// The product is truncated: ratio 0.5 turns 30 units into 15 particles and 7 units into 3.
		/// </summary>
		private int GetParticleAmount( PurchaseItemType itemType, int units )
		{
			var particleAmount = units;
			foreach (var particleConfig in _purchaseParticleEffectRatios)
			{
				if (particleConfig.ItemType == itemType)
				{
					particleAmount = ( int ) ( units * particleConfig.ParticlesPerUnit );
				}
			}
            return particleAmount;
		}

		public void CloseButtonOnClick()
		{
			OnShopCloseButtonClick.SafeInvoke();
		}

        /// <summary>
        /// Example: 1 day 2 h 3 min 4 s gives "1d 02:03:04" after the prefix; 2 h 3 min 4 s gives
        /// "02:03:04".
        /// </summary>
        public void UpdateSaleTicks( TimeSpan timeForSale )
		{
            _proxy.SaleTicker.text = timeForSale.Days > 0
                ? string.Format(TICKER_TEXT_FORMAT, timeForSale.Days, timeForSale.Hours, timeForSale.Minutes, timeForSale.Seconds)
                : string.Format(TICKER_TEXT_NO_DAYS_FORMAT, timeForSale.Hours, timeForSale.Minutes, timeForSale.Seconds);
		}

		public void ApplySaleEnding()
		{
			_proxy.SaleTicker.text = TICKER_ENDING_TEXT;
		}

		private void ShopItemOnClick( ShopItem item )
		{
			// Ignore click if we are currently dragging panel or we are fixing elements position 
			if (_proxy.SnappingScrollRect.IsSnapping || _proxy.SnappingScrollRect.IsDragging)
			{
				return;
			}

			OnShopItemClick.SafeInvoke(item.Bundle);
		}

		/// <summary>
		/// Does nothing if InitializeProxy never ran; otherwise removes the click handlers added
		/// there.
		/// </summary>
		private void Cleanup()
		{
			if (_proxy != null)
			{
				foreach (ShopItem item in GetAllItems())
				{
					item.OnClick -= ShopItemOnClick;
				}
				Destroy( _proxy );
				_proxy = null;
			}
		}

        /// <summary>
        /// Gems, then carrots, then rolls; PlayPurchaseEffects takes the first widget matching in
        /// this order.
        /// </summary>
        private IEnumerable<ShopItem> GetAllItems()
        {
            return _proxy.GemsUIItems.Concat(_proxy.CarrotsUIItems).Concat(_proxy.RollsUIItems);
        }

        /// <summary>
        /// Gems are bundles with a vendor package id, while carrots and rolls go by their first
        /// item's type, so one bundle can land in two groups. Each group is a deferred query sorted
        /// by first item amount, re-run on every Count and element access. A group with fewer
        /// bundles than widgets is skipped entirely; surplus bundles are ignored. Every bundle
        /// needs at least one item, since First throws on an empty list.
        /// </summary>
        private void SetupShopBundles(ItemsBundle[] itemsBundles)
        {
            var gemsItems = ExtractDisplayItems( itemsBundles, IsPremiumValueBundle );
            var carrotsItems = ExtractDisplayItems( itemsBundles, item => item.Items.First().ItemType == PurchaseItemType.Keys );
            var rollsItems = ExtractDisplayItems( itemsBundles, item => item.Items.First().ItemType == PurchaseItemType.Energy );

            var uiShopItemsByItemType = new Dictionary<IEnumerable<ItemsBundle>, IEnumerable<ShopItem>>
            {
                { gemsItems, _proxy.GemsUIItems },
                { carrotsItems, _proxy.CarrotsUIItems },
                { rollsItems, _proxy.RollsUIItems }
            };

            foreach (var currentShopItemType in uiShopItemsByItemType.Keys)
            {
                var uiItems = uiShopItemsByItemType[currentShopItemType].ToArray();
                if (currentShopItemType.Count() < uiItems.Length)
                {
                    continue;
                }

                for (var i = 0; i < uiItems.Length; i++)
                {
                    var itemBundle = currentShopItemType.GetElementAt(i);
                    var uiItem = uiItems.GetElementAt(i);
                    
                    // The sale bonus is left out: items of 100 and 20 on a sale bundle with bonus
                    // 20 show 100.
                    var resourceAmount = itemBundle.Items.Sum(item => item.Amount);
                    if (itemBundle.IsOnSale && (itemBundle.DisplayBonusAmount != 0))
                    {
                        resourceAmount -= itemBundle.DisplayBonusAmount;
                    }

                    uiItem.ShopItemAmountText.text = StringFormattingUtils.GetCommaShortFormatCash(resourceAmount);
                    uiItem.ShopItemPriceText.text = itemBundle.FormattedPrice.IsNullOrEmpty() ?  itemBundle.Price.ToString() : itemBundle.FormattedPrice;
                    uiItem.Bundle = itemBundle;
                    uiItem.InitializeSale();
                }
            }
        }

        /// <summary>
        /// Gem bundles are recognised by a vendor package id, not by item type.
        /// </summary>
        private static bool IsPremiumValueBundle(ItemsBundle item)
        {
            return !item.VendorPackageID.IsNullOrEmpty();
        }

        private IEnumerable<ItemsBundle> ExtractDisplayItems(IEnumerable<ItemsBundle> items, Func<ItemsBundle, bool> filter)
        {
            return items.Where(filter).OrderBy(item => item.Items.First().Amount);
        }

        protected override void OnDestroy()
		{
			base.OnDestroy();
			Cleanup();
		}
	}

    /// <summary>
    /// Plain holder for a purchase count and the resources granted and spent.
    /// </summary>
    public class ShoppingStatisticsData
    {
        public int ItemsPurchased { get; set; }
        public BKResource GrantedResources { get; set; }
        public BKResource ResourcesSpent { get; set; }
    }
}
