/*
 * Base popup view for collecting a trial prize. It delegates its widgets to a proxy that each
 * subclass picks from the visual configuration. Initialize must run first, because the icon
 * positions, the loading indicator and the button state all go through that proxy. A collect click
 * is raised as CollectPrizeSignal for the mediator.
 */
using BoardKings.GUI.ResourceChangeIndicator;
using BoardKings.Scriptables;
using BoardKings.Tournament.Communication;
using BoardKings.Utils;
using UnityEngine;
using ResourceType = BoardKings.GUI.ResourceChangeIndicator.ResourceType;

namespace BoardKings.GUI.Trial
{
	public abstract class BaseTrialPrizeCollectView : strange.extensions.mediation.impl.View
	{
		public readonly strange.extensions.signal.impl.Signal CollectPrizeSignal = new strange.extensions.signal.impl.Signal();

		public void Initialize(ScriptableTournamentBundle visualConfiguration)
		{
			_proxy = GetProxy(visualConfiguration);
			// A null proxy leaves the view uninitialized and never hooks the collect click.
			if (_proxy == null)
			{
				return;
			}
			_proxy.gameObject.SafeSetActive(true);

			_proxy.OnCollectClicked += OnCollectClicked;

			_proxy.Initialize(visualConfiguration);
			OnInitialize(visualConfiguration);
		}

		public Vector3 GetSFXPositionByType(ResourceType type)
		{
			switch (type)
			{
				case ResourceType.Energy:
					return _proxy.RollsIconPosition;
				case ResourceType.Gems:
					return _proxy.GemsIconPosition;
				case ResourceType.Theme:
					return _proxy.ThemeIconPosition;
				case ResourceType.Keys:
					return _proxy.CoinsIconPosition;
				default:
					// Types without an icon, including any added later, map to the world origin.
					return Vector3.zero;
			}
		}

		public void SetLoadingIndicator(bool isEnabled)
		{
			_proxy.SetLoadingIndicator(isEnabled);
		}

		/// <summary>
		/// The confirm button is disabled before the signal is dispatched, so a second tap cannot
		/// start a second collect while the first is running.
		/// </summary>
		public void OnCollectClicked()
		{
			SetConfirmButtonInteractable(false);

			CollectPrizeSignal.Dispatch();
			OnCollectClickedInternal();
		}

		protected void SetConfirmButtonInteractable(bool isInteractable)
		{
			_proxy.SetConfirmButtonInteractable(isInteractable);
		}

		protected virtual void OnInitialize(ScriptableTournamentBundle visualConfiguration)
		{
		}

		protected virtual void OnCollectClickedInternal()
		{
		}

		protected abstract BaseTrialPrizeViewProxy GetProxy(ScriptableTournamentBundle unused);

		private BaseTrialPrizeViewProxy _proxy;
	}
}
