/*
 * One clickable shop entry. It holds its bundle, caches its RectTransform in Awake, and turns its
 * world position into screen space for the purchase effect. On a click it raises OnClick with
 * itself. InitializeSale hands the bundle to the SaleItemController only when the bundle is set
 * and on sale.
 */
using System;
using BoardKings.Shop;
using MideRel.Extensions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace BoardKings.GUI.Shop
{
	public class ShopItem : MonoBehaviour, IPointerClickHandler
	{
	    [SerializeField]
        public Text ShopItemAmountText;
        [SerializeField]
        public Text ShopItemPriceText;

	    [SerializeField]
        public int Order;

        [SerializeField]
	    private SaleItemController _saleItemController;

	    private RectTransform _rectTransform;

	    public ItemsBundle Bundle { get; set; }

	    public event Action<ShopItem> OnClick;

	    /// <summary>
	    /// The cached RectTransform is needed by GetScreenPosition, so that call must come after
	    /// Awake has run.
	    /// </summary>
	    void Awake()
	    {
	        _rectTransform = GetComponent<RectTransform>();
	    }

	    /// <summary>
	    /// Projects the item's world position through the given UI camera to pixel coordinates.
	    /// ShopMediator uses this to place the purchase particles.
	    /// </summary>
	    public Vector2 GetScreenPosition(Camera uiCamera)
	    {
	        return RectTransformUtility.WorldToScreenPoint(uiCamera, _rectTransform.position);
	    }

	    public void InitializeSale()
	    {
	        // Does nothing when no bundle is assigned yet.
	        if (Bundle == null)
	        {
	            return;
	        }

	        // Bundles not on sale keep their plain look, with no badges or old price.
	        if (Bundle.IsOnSale == false)
	        {
	            return;
	        }

	        _saleItemController.InitializeSale(Bundle);
	    }

        public void OnPointerClick(PointerEventData e)
        {
            OnClick.SafeInvoke(this);
        }
	}
}
