/*
 * Keeps resource figures beside the injected player model: a displayed copy and, during a
 * continuous update, the last full totals that new values are measured against.
 * StartUpdatingResourcesContinuously switches the setters into delta mode. In that mode each new
 * total becomes a difference from the last full totals, and that difference is applied to the
 * displayed copy and, for whole-resource sets, to the player model.
 * StopUpdatingResourcesContinuously then snaps the displayed copy to the last full totals. Outside
 * that mode the setters write straight through. Income is stored on its own and announced only
 * when it changes.
 */
using BoardKings.Player;
using BoardKings.Player.Signals;
using UnityEngine;

namespace BoardKings.Economy
{
	public class ResourcesModel : IResourcesModel
	{
		/// <summary>
		/// Adjusted by every delta in UpdateResources and replaced by direct sets; no getter here
		/// returns it.
		/// </summary>
		private BKResource _displayedResources;
		/// <summary>
		/// Totals that new values are differenced against while updating; the Real* getters and
		/// GetRealPlayerResourcesClone return these instead of the player model's values.
		/// </summary>
		private BKResource _lastFullResources;
		private BKResource _idealIncome;
		private BKResource _currentIncome;
		/// <summary>
		/// Chooses between delta mode and direct writes in SetPlayerResources, SetPartialResources
		/// and SetRelevantResources.
		/// </summary>
		private bool _isUpdating;
		private bool _initialized;

		#region Inject


		[Inject] public PlayerIncomeChangedSignal PlayerIncomeChangedSignal { get; private set; }

		[Inject] public PlayerResourcesModifiedSignal PlayerResourcesModifiedSignal { get; private set; }

		[Inject] public PlayerDataChangedSignal PlayerDataChangedSignal { get; private set; }

		[Inject] public PlayerResourcesVisualUpdateSignal PlayerResourcesVisualUpdateSignal { get; private set; }

		// the player's current resources, which the main panel shows: these give them and keep each change of them
		[Inject] public IPlayerModel PlayerModel { get; private set; }

		#endregion

		public bool IsInitialized { get { return _initialized; } }

		public bool LockVisualUpdate { get; set; }

		public long Keys { get { return PlayerModel.Keys; } }

		public int PremiumCurrency { get { return PlayerModel.PremiumCurrency; } }

		public int Energy { get { return PlayerModel.Energy; } }

		/// <summary>
		/// While a continuous update runs, this returns the last full keys set rather than the
		/// player model's current value.
		/// </summary>
		public long RealKeys { get { return _isUpdating ? _lastFullResources.Keys : Keys; } }

		public int RealPremiumCurrency { get { return _isUpdating ? _lastFullResources.PremiumCurrency : PremiumCurrency; } }

		public int RealEnergy { get { return _isUpdating ? _lastFullResources.Energy : Energy; } }

		public BKResource IdealIncome { get { return _idealIncome; } }

		public BKResource CurrentIncome { get { return _currentIncome; } }

        public void InitPlayerResources(PlayerData playerData)
		{
			// Null data leaves the model uninitialized and its figures unchanged.
			if (playerData == null)
			{
				return;
			}

			_initialized = true;

			// Set our internal resources
			_lastFullResources = _displayedResources = playerData.Resources;
		}

		public void UpdateIncome(BKResource? currentIncome, BKResource? idealIncome)
		{
			// A null argument keeps that stored value, so (null, x) updates only the ideal income;
			// both null returns without a signal.
			if (currentIncome == null && idealIncome == null)
			{
				return;
			}

			var currentIncomeValue = currentIncome ?? _currentIncome;
			var idealIncomeValue = idealIncome ?? _idealIncome;

			// The signal fires only when at least one of the two values actually differs.
			if (currentIncomeValue == _currentIncome && idealIncomeValue == _idealIncome)
			{
				return;
			}

			_currentIncome = currentIncomeValue;
			_idealIncome = idealIncomeValue;

			PlayerIncomeChangedSignal.Dispatch();
		}

		public BKResource GetPlayerResourcesClone()
		{
			return PlayerModel.GetPlayerResourcesClone();
		}

		public BKResource GetRealPlayerResourcesClone()
		{
			// Clones the last full totals while updating; otherwise it defers to the player
			// model's clone.
			return _isUpdating ? _lastFullResources.Clone() : GetPlayerResourcesClone();
		}

		public void StartUpdatingResourcesContinuously(BKResource currentResources)
		{
			// Only records the totals and turns delta mode on; the displayed copy keeps its value
			// until deltas or StopUpdatingResourcesContinuously change it.
			_lastFullResources = currentResources;
			_isUpdating = true;
		}

		public void SetPlayerResources(BKResource resources)
		{
			// If updating, let's calculate the delta from the last known real resources
			if (_isUpdating)
			{
				// Example: last full keys 100, new keys 150, so a delta of 50 goes through
				// ModifyResources to the displayed copy, the player model and
				// PlayerDataChangedSignal.
				var resourceDelta = resources - _lastFullResources;
				ModifyResources(resourceDelta);
			}
			else
			{
				// the player model takes the coins, gems and rolls (its cash stays: the admin panel's set gives none)
				PlayerModel.Keys = resources.Keys;
				PlayerModel.PremiumCurrency = resources.PremiumCurrency;
				PlayerModel.Energy = resources.Energy;
				// The direct path always notifies listeners.
				SetFullResourcesImmediate(resources, true);
			}

			// Update last full resources
			_lastFullResources = resources;
		}

		public void SetEnergy(int energy, bool silentUpdate = false)
		{
			// Each single-resource setter builds a resource with one field set, and the item type
			// picks which field SetPartialResources copies.
			SetPartialResources(new BKResource { Energy = energy }, PurchaseItemType.Energy, silentUpdate);
		}

		public void SetKeys(long keys, bool silentUpdate = false)
		{
			SetPartialResources(new BKResource { Keys = keys }, PurchaseItemType.Keys, silentUpdate);
		}

		public void SetPremium(int premium, bool silentUpdate = false)
		{
			SetPartialResources(new BKResource { PremiumCurrency = premium }, PurchaseItemType.Premium, silentUpdate);
		}

		public void UpdateResourceModel(BKResource resourceDelta)
		{
			// The displayed copy is adjusted first, then the player model by the same delta.
			UpdateResources(resourceDelta);
			// the player model's change dispatches PlayerResourcesModifiedSignal (and PlayerDataChangedSignal)
			PlayerModel.ModifyResources(resourceDelta);
		}

		public void ModifyResourcesVisualy()
		{
			PlayerDataChangedSignal.Dispatch();
		}

		public void ModifyResourcesVisualDelta(BKResource resourceDelta)
		{
			PlayerResourcesVisualUpdateSignal.Dispatch(resourceDelta);
		}

		/// <summary>
		/// Modifies the resources by the given amount (resourses delta).
		/// </summary>
		public void ModifyResources(BKResource resourceDelta)
		{
			// Besides the model update, dispatches PlayerDataChangedSignal.
			UpdateResourceModel(resourceDelta);
			ModifyResourcesVisualy();
		}

		public bool CanPlayerAffordResource(BKResource price)
		{
			return PlayerModel.CanPlayerAffordResource(price);
		}

		public void StopUpdatingResourcesContinuously(bool notify)
		{
			_isUpdating = false;
			// Leaving delta mode replaces the displayed copy with the last full totals; notify
			// decides whether PlayerDataChangedSignal fires.
			SetFullResourcesImmediate(_lastFullResources, notify);
		}

        /// <summary>
        /// Edits one field of the last full totals while updating, or of the displayed copy
        /// otherwise; an item type other than the three handled changes nothing but still
        /// dispatches unless silent.
        /// </summary>
        private void SetPartialResources(BKResource partialResources, PurchaseItemType itemType, bool silentUpdate = false)
		{
			// Apply changes to correct stored resources, depending on whether we're animating, or not
			var resourcesToUpdate = _isUpdating ? _lastFullResources : _displayedResources;

			// Modify partial resources
			switch (itemType)
			{
                case PurchaseItemType.Keys:
                    resourcesToUpdate.Keys = partialResources.Keys;
					break;

                case PurchaseItemType.Premium:
                    resourcesToUpdate.PremiumCurrency = partialResources.PremiumCurrency;
					break;

                case PurchaseItemType.Energy:
                    resourcesToUpdate.Energy = partialResources.Energy;
					break;
			}

			SetRelevantResources(resourcesToUpdate);

			if (!silentUpdate)
			{
				PlayerDataChangedSignal.Dispatch();
			}
		}

		private void SetRelevantResources(BKResource resourcesToUpdate)
		{
			if (_isUpdating)
			{
				// The delta is nonzero only in the edited field and goes to the displayed copy
				// alone, not the player model; e.g. last full energy 10 and SetEnergy(15) add 5 to
				// displayed energy.
				var resourceDelta = resourcesToUpdate - _lastFullResources;
				UpdateResources(resourceDelta);

				// Update last full resources
				_lastFullResources = resourcesToUpdate;
			}
			else
			{
				_displayedResources = resourcesToUpdate;
			}
		}

		private void UpdateResources(BKResource resourceDelta)
		{
			_displayedResources.Keys += resourceDelta.Keys;

			// Keys are floored at zero, e.g. 30 displayed plus a delta of -50 gives 0; energy and
			// premium currency are not clamped.
			if (_displayedResources.Keys < 0)
			{
				_displayedResources.Keys = 0;
			}

			_displayedResources.Energy += resourceDelta.Energy;
			_displayedResources.PremiumCurrency += resourceDelta.PremiumCurrency;
		}

		/// <summary>
		/// Sets the player's resources to a full amount immediately.
		/// </summary>
		private void SetFullResourcesImmediate(BKResource resources, bool notify)
		{
			// Update the resources
			_displayedResources = resources;

			// With notify false the displayed copy changes silently.
			if (notify)
			{
				PlayerDataChangedSignal.Dispatch();
			}
		}
	}
}
