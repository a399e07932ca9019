/*
 * Lets a tester inject fake news items into the news feed. After injection, the dropdown is filled
 * with every NewsType name in enum order, and the stored list keeps that same order so a dropdown
 * index maps back to its type. On selection, a news item is built for a fake player and sent
 * through LoadNewsSignal as a one-item list. Types with no case build nothing and are ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Economy;
using BoardKings.GUI.News.Signals;
using BoardKings.Player;
using BoardKings.Utils;
using DataObjects.Player.Data.News;
using BoardKings.Mingleboard.Data;
using strange.extensions.mediation.impl;

namespace BoardKings.GUI.AdminPanel
{
	public class NewsSimulatorPanelMediator : Mediator
	{
		[Inject]
		public NewsSimulatorPanelView MediatedView {get; private set;}

		[Inject]
		public LoadNewsSignal LoadNewsSignal {get; private set;}

		private List<NewsType> _newsTypes;

		/// <summary>
		/// Runs after injection, so MediatedView is already set when the dropdown is filled.
		/// </summary>
		[PostConstruct]
		public void Initialize()
		{
			this._newsTypes = Enum.GetValues(typeof(NewsType)).Cast<NewsType>().ToList();
			
			this.MediatedView.SetDropdown(
				this._newsTypes.Select(newsType => newsType.ToString()).ToList());
		}

		public override void OnRegister()
		{
			this.MediatedView.NewsToSendSelected += this.OnNewsTypeSelected;
			
			base.OnRegister();
		}

		public override void OnRemove()
		{
			this.MediatedView.NewsToSendSelected -= this.OnNewsTypeSelected;
			
			base.OnRemove();
		}

		private void OnNewsTypeSelected(int index, long? keysAmount)
		{
			// Relies on the dropdown holding exactly the _newsTypes names, in the same order.
			var selectedNewsType = this._newsTypes[index];

			var newsItem = this.CreateNewsOfType(selectedNewsType, keysAmount);
			
			if(newsItem == null){ return; }

			this.LoadNewsSignal.Dispatch(new List<BaseNewsItem> { newsItem}, false);
		}
		
		private BaseNewsItem CreateNewsOfType(NewsType newsType, long? keysAmount)
		{
			var fakePlayer = new BasePlayer
			{
				Name = "FakeUser"
			};
			
			switch (newsType)
			{
				case NewsType.BuildingOccupied:
					return new OccupyBuildingNewsItem(fakePlayer, 1);;
				case NewsType.BuildingDamaged:
				case NewsType.BuildingDestroyed:
					// Both damage types share one item class; the flag picks damage for
					// BuildingDamaged and destroy for BuildingDestroyed.
					return new DamageDestroyNewsItem(fakePlayer, 1, newsType == NewsType.BuildingDamaged
						? BuildingDamageType.DamageBuilding
						: BuildingDamageType.DestroyBuilding);
				case NewsType.SomeoneVisited:
					return new BoardUnderAttackNewsItem(fakePlayer){};
				case NewsType.PiggyBroke:
					return new PiggyBankStealNewsItem(fakePlayer, new BKResource{ Keys = 9999});
				case NewsType.RemotePlayerJailed:
					return new RemotePlayerJailedNewsItem(fakePlayer);
				case NewsType.CoinsStolen:
					// Uses the amount typed in the view, or 9999 when none was given.
					return new CarrotKingStealNewsItem(fakePlayer, new BKResource{Keys = keysAmount ?? 9999});
				default:
					return null;
			}
		}
		
	}
}
