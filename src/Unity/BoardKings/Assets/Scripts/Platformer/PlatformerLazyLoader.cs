/*
 * Opens the platformer panel lazily and caches its data between opens. The cached data is the
 * progression bundles of all platformers taking part in the massive trail, plus the bundle of the
 * active mission's platformer. On the first open, a transparent overlay covers the screen while
 * every progression bundle loads. Then the active bundle loads and the panel opens, and the
 * overlay is hidden. Later opens reuse the cached progression bundles. They reload only the active
 * bundle, and only when the mission's platformer has changed. DestroyPanel drops the progression
 * cache, so the next open loads everything again. The open context is cast to
 * MissionQuestSourceType.
 */
using System;
using System.Collections.Generic;
using BoardKings.Analytics;
using BoardKings.GUI.Overlay;
using BoardKings.MissonQuest;
using BoardKings.Platformer.Progression;
using BoardKings.Utils.GUI;
using MideRel.Extensions;
using Pathfinding.Util;
using RSG;
using UnityEngine;

namespace BoardKings.Platformer
{
	public class PlatformerLazyLoader : LazyUILoader
	{
		[Inject]
		public IPlatformerProvider PlatformerProvider { get; set; }

		[Inject]
		public IPlatformerProgressionProvider PlatformerProgressionProvider { get; private set; }

		[Inject]
		public IPlatformersService PlatformersService { get; private set; }

		[Inject]
		public IMissionStateModel MissionStateModel { get; private set; }

		[Inject]
		public IOverlayManager OverlayManager { get; private set; }

		/// <summary>
		/// Rejection message; {0} becomes the platformer id that failed to load.
		/// </summary>
		private const string LOAD_ERROR = "Cant find platformer progression bundle {0}";

		/// <summary>
		/// Null until a full load succeeds, after any failed load, and after DestroyPanel.
		/// </summary>
		private PlatformerProgressionBundle[] _platformerBundles;
		private string _currentlyActiveMissionId;
		private PlatformerBundle _currentlyActiveMissionBundle;

		protected override void OpenPanel(object context)
		{
			string token;
			var promises = new List<IPromise>();

			var allBundles = PlatformersService.MassiveTrailData.ParticipatingPlatformerIds;
			var currentActivePlatformer = MissionStateModel.Configuration.PlatformerId;
			var progressionBundles = new List<PlatformerProgressionBundle>();

			if(_platformerBundles == null)
			{
				_currentlyActiveMissionId = currentActivePlatformer;

				OverlayManager.Show(OverlayType.Transparent, out token);

				// With no participating ids, no loads are started and the list of promises stays
				// empty.
				if(!allBundles.IsNullOrEmpty())
				{
					foreach(var missionId in allBundles)
					{
						var promise = new Promise();
						promises.Add(promise);
						PlatformerProgressionProvider.GetAsset(missionId)
							.Then(bundle =>
							{
								// Bundles are added in the order their loads finish, not in the
								// order of the ids.
								progressionBundles.Add(bundle);
								promise.Resolve();
							})
							.Catch(e =>
							{
								// Each failure rejects with a message that names its id, which
								// makes the Promise.All below reject.
								promise.Reject(new Exception(string.Format(LOAD_ERROR, missionId)));
							});
					}
				}

				Promise.All(promises.ToArray())
					.Then(() =>
					{
						_platformerBundles = progressionBundles.ToArray();
					})
					.Catch(e =>
					{
						// A failed load leaves the cache null, so the next open retries the full
						// load.
						_platformerBundles = null;
					})
					.Finally(() =>
					{
						// Runs after success or failure, so the panel can still open, with null
						// Bundles after a failure.
						PlatformerProvider.GetAsset(currentActivePlatformer)
							.Then(bundle =>
							{
								_currentlyActiveMissionBundle = bundle;
								// Initialize platformer panel after assets load done.
								OpenPlatformerPanel(bundle, _platformerBundles, (MissionQuestSourceType)context);
							})
							.Finally(() =>
							{
								// The temporary list is cleared and the overlay hidden whether or
								// not the active bundle loaded.
								progressionBundles.SafeClear();
								OverlayManager.Hide(token);
							});
					});
			}
			else if(currentActivePlatformer != _currentlyActiveMissionId)
			{
				_currentlyActiveMissionId = currentActivePlatformer;
				PlatformerProvider.GetAsset(currentActivePlatformer)
					.Then(bundle =>
					{
						_currentlyActiveMissionBundle = bundle;
						OpenPlatformerPanel(bundle, _platformerBundles, (MissionQuestSourceType)context);
					});
			}
			else if(_currentlyActiveMissionBundle != null)
			{
				OpenPlatformerPanel(_currentlyActiveMissionBundle, _platformerBundles, (MissionQuestSourceType)context);
			}
		}

		private void OpenPlatformerPanel(PlatformerBundle currentBundle, PlatformerProgressionBundle[] allBundles, MissionQuestSourceType source)
		{
			var platformerContext = new PlatformerContext
			{
				CurrentActiveMissionBundle = currentBundle,
				Bundles = allBundles,
				Source = source
			};
			// The base loader receives the built PlatformerContext in place of the raw source
			// context.
			base.OpenPanel(platformerContext);
		}

		protected override void DestroyPanel()
		{
			base.DestroyPanel();
			// Clears the progression cache; the active mission id and its bundle stay cached.
			_platformerBundles = null;
		}
	}
}
