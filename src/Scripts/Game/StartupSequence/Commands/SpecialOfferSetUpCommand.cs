/*
 * Startup step that waits for billing initialization, then builds and broadcasts the special
 * offer. It acts only when an offer exists and the platform is not Facebook. It creates a sale
 * timer only if the offer shows one, and loads the shop image plus an optional navigation image
 * into the wrapper. SpecialOfferSetUpSignal is dispatched once all loads have resolved. With no
 * offer, or on Facebook, nothing is dispatched.
 */
using BoardKings.GUI.Shop.Communication.Signals;
using BoardKings.Shop;
using BoardKings.Services;
using BoardKings.Timing;
using BoardKings.Timing.Timer;
using MideRel.Logs;
using MideRel.Utils;
using RSG;
using strange.extensions.command.impl;
using System.Collections.Generic;
using BoardKings.Logs;
using BoardKings.Timing.SaleTimer;
using UnityEngine;

namespace BoardKings.Game.StartupSequence.Commands
{
	public class SpecialOfferSetUpCommand : Command
	{
		[Inject]
		public SpecialOfferSetUpSignal SpecialOfferSetUpSignal { get; private set; }
		[Inject]
		public IShopModel ShopModel { get; private set; }
		[Inject]
		public IImageFetchingService ImageFetcher { get; private set; }
		[Inject]
		public ITimerRunner TimerRunner { get; private set; }
		[Inject]
		public IServerTimeTranslator ServerTimeTranslator { get; private set; }
		[Inject]
		public IBKLoggingService BKLoggingService { get; private set; }

		public override void Execute()
		{
			// The work waits for billing; if that promise rejects, InnerExecute never runs.
			ShopModel.BillingInitializationPromise.Then(InnerExecute);
		}

		public void InnerExecute()
		{
			SpecialOfferData specialOffer = ShopModel.SpecialOffer;
			this.BKLoggingService.Log(string.Format("Special Offer: {0}", ShopModel.SpecialOffer), LogLevelType.Trace);
			if (specialOffer != null && TargetPlatformHelper.CurrentDeploymentPlatform != TargetPlatformType.Facebook)
			{
				SaleTimer saleTimer = specialOffer.SpecialOfferShowTimer ? new BoardKings.Timing.SaleTimer.SaleTimer(this.TimerRunner, ServerTimeTranslator, specialOffer.SpecialOfferTimer) : null;
				SpecialOfferWrapper wrapper = new SpecialOfferWrapper(specialOffer, saleTimer);
				List<IPromise<Sprite>> list = new List<IPromise<Sprite>>();
				FetchingImageData dataShop = new FetchingImageData(specialOffer.SpecialOfferShopImageURL);
				// Each Then stores its sprite on the wrapper before All resolves, so listeners
				// receive a wrapper with its sprites already set.
				list.Add(this.ImageFetcher.LoadImage(specialOffer.SpecialOfferShopImageURL, 50.0f).Then(sprite => wrapper.Sprite = sprite));
				if (specialOffer.SpecialOfferNavigationImageURL != null)
				{
					list.Add(this.ImageFetcher.LoadImage(specialOffer.SpecialOfferNavigationImageURL, 50.0f).Then(sprite => wrapper.NavigationSprite = sprite));
				}
				// If any image load rejects, All rejects and the signal is never dispatched.
				Promise<Sprite>.All(list).Then(unused => this.SpecialOfferSetUpSignal.Dispatch(wrapper));
			}
		}
	}
}
