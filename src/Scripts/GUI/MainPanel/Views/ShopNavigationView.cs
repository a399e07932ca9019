/*
 * Shop button in the main menu that shows the special offer's navigation image and, as a sale
 * timer consumer, its remaining time. Initialize hides the button when there is no offer or no
 * navigation sprite, and Reset clears the timer text and hides it. PressedMe is the click entry
 * point that raises PressedShopSignal for the mediator.
 */
using BoardKings.Timing.SaleTimer;
using strange.extensions.signal.impl;
using System;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.mediation.impl;

namespace BoardKings.GUI.MainPanel
{
	public class ShopNavigationView : View, ISaleTimerConsumer
	{
		private const string TICKER_ENDING_TEXT = "ENDING";

		[SerializeField]
		private Image _navigationImage;
		[SerializeField]
		private Text _navigationTimer;

		public Signal PressedShopSignal = new Signal();

		public void Initialize(BoardKings.Shop.SpecialOfferWrapper specialOffer)
		{
			// The navigation sprite is loaded only when the offer has a navigation image URL, so
			// offers without one leave the button hidden.
			if (specialOffer == null || specialOffer.NavigationSprite == null)
			{
				this.gameObject.SetActive(false);
				return;
			}

			this.gameObject.SetActive(true);

			_navigationImage.sprite = specialOffer.NavigationSprite;
		}

		public void Reset()
		{
			_navigationTimer.text = string.Empty;
			this.gameObject.SetActive(false);
		}

		public void PressedMe()
		{
			PressedShopSignal.Dispatch();
		}

		public void SetActiveTimer(bool active)
		{
			_navigationTimer.gameObject.SetActive(active);
		}

		public void SetSaleTime(TimeSpan timeSpan)
		{
			_navigationTimer.text = Shop.ShopSpecialOfferView.GetSaleTime(timeSpan);
		}

		/// <summary>
		/// Replaces the countdown with fixed text once the sale timer reports the end.
		/// </summary>
		public void SetSaleEnd()
		{
			_navigationTimer.text = TICKER_ENDING_TEXT;
		}
	}
}
