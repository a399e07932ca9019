/*
 * Shows the juice one-click-buy popup: the juice amount, the price and the price colour, plus its
 * scale and canvas sorting order. Its two click handlers only raise CloseClickedSignal and
 * BuyClickedSignal, and the mediator makes every decision. The price label's starting colour is
 * saved in Awake so that SetPriceColor can restore it after marking the price as unaffordable.
 */
using UnityEngine;
using UnityEngine.UI;
using BoardKings.Scriptables;
using BoardKings.Utils;
using Utils.GUI;
using strange.extensions.signal.impl;

namespace BoardKings.GUI.Popup.OneClickBuy
{
    public class PopupJuiceOneClickBuyView : PopupView, IScreenUIAdjustable
    {
        public readonly Signal CloseClickedSignal = new Signal();
        public readonly Signal BuyClickedSignal = new Signal();

        [SerializeField] private Text _juiceAmountLabel;
        [SerializeField] private Text _priceLabel;
        [SerializeField] private GameObject _priceIcon;
        [SerializeField] private RectTransform _popupRectTransform;

        private Color _priceColor;
        private Canvas _canvas;

        /// <summary>
        /// The mediator uses this world position as the start point for the juice reward animation.
        /// </summary>
        public Vector3 PriceLabelPosition
        {
            get
            {
                return _priceLabel.transform.position;
            }
        }

        protected override void Awake()
        {
            _priceColor = _priceLabel.color;
            base.Awake();
        }

        /// <summary>
        /// For an amount of zero or less, only the price icon is hidden and the labels keep their
        /// previous values.
        /// </summary>
        public void SetUpPopup(long juiceAmount, string price, bool canAfford)
        {
            if (juiceAmount <= 0)
            {
                GameObjectUtils.SafeSetActive(_priceIcon, false);

                return;
            }
            SetResourceAmount(juiceAmount);
            SetPriceTag(price);
            SetPriceColor(canAfford);
        }

        private void SetResourceAmount(long amount)
        {
            GameObjectUtils.SafeSetActive(_priceIcon, true);
            _juiceAmountLabel.text = GetAdditionsAmountsString((int)amount);
        }

        private void SetPriceTag(string price)
        {
            _priceLabel.text = price;
        }

        private void SetPriceColor(bool canAfford)
        {
            if (!canAfford)
            {
                _priceLabel.color = BKGraphicSettings.Settings.GetColor(BKColorType.NotEnoughRss);
            }
            else
            {
                _priceLabel.color = _priceColor;
            }
        }

        private string GetAdditionsAmountsString(int amount)
        {
            return StringFormattingUtils.GetAdditionCurrencyText(StringFormattingUtils.GetCommaShortFormatCash(amount));
        }

        public void OnCloseClicked()
        {
            CloseClickedSignal.Dispatch();
        }

        public void OnBuyClicked()
        {
            BuyClickedSignal.Dispatch();
        }

        /// <summary>
        /// Scales the popup by the inverse of the aspect ratio: a ratio of 1.25 gives a scale of
        /// 0.8 on x and y, while z stays 1.
        /// </summary>
        public void AdjustUIToScreenSize(ICanvasScreenManager canvasScreenManager)
        {
            float scaleRatio = 1 / canvasScreenManager.GoldenAspectRatio;

            _popupRectTransform.localScale = new Vector3(scaleRatio, scaleRatio, 1);
        }

        /// <summary>
        /// The Canvas is looked up once and cached. An order of 0 turns override sorting off, so
        /// the canvas falls back to its parent's sorting.
        /// </summary>
        public void SetCanvasSortOrder(int order)
        {
            if (_canvas == null)
            {
                _canvas = GetComponent<Canvas>();
            }
            _canvas.overrideSorting = order != 0;
            _canvas.sortingOrder = order;
        }
    }
}
