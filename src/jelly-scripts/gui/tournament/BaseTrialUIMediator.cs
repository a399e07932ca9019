/*
 * Base mediator for trial popups. It listens to the view's open and close request signals from
 * registration until removal. Opening plays a sound and shows the view. Closing plays sounds,
 * hides the view and then asks the subclass to send its panel analytics.
 */
using BoardKings.Analytics;
using BoardKings.Audio.SFX;
using BoardKings.Player;
using BoardKings.Services;
using BoardKings.Utils;
using BoardKings.Utils.GUI;
using BoardKings.Utils.StrangeIOC;
using strange.extensions.context.api;
using strange.extensions.signal.impl;

namespace BoardKings.GUI.Trial
{
	public abstract class BaseTrialUIMediator<TUIView> : BaseMediator<TUIView>
		where TUIView : BaseTrialUIView
	{
		[Inject] 
		public UIPanelOpenedSignal UIPanelOpenedSignal { get; private set; }

		[Inject] 
		public UIPanelClosedSignal UIPanelClosedSignal { get; private set; }

		[Inject]
		public ISFXManager SFXManager { get; private set; }

		[Inject]
		public IPlayerModel PlayerModel { get; private set; }
		
		[Inject]
		public IBKAnalyticsManager BKAnalyticsManager { get; private set; }
		
		[Inject]
		public IBKEventService EventService { get; private set; }

		public override void OnRegister()
		{
			base.OnRegister();
			

			MediatedView.OpenRequestedSignal.AddListener(OnOpen);
			MediatedView.CloseRequestedSignal.AddListener(OnClose);
		}
		
		/// <summary>
		/// Listeners are removed before base.OnRemove, mirroring OnRegister, so a removed mediator
		/// no longer reacts to the view's signals.
		/// </summary>
		public override void OnRemove()
		{
			MediatedView.OpenRequestedSignal.RemoveListener(OnOpen);
			MediatedView.CloseRequestedSignal.RemoveListener(OnClose);

			base.OnRemove();
		}

		protected virtual void OnOpen(object context)
		{
			SFXManager.Play("PopupOpen");
			MediatedView.gameObject.SafeSetActive(true);
		}

		/// <summary>
		/// Analytics are sent only after the view is hidden, so each close request sends them once.
		/// </summary>
		protected virtual void OnClose(object context)
		{
			SFXManager.Play("TapClick");
			SFXManager.Play("PopupClose");
			MediatedView.gameObject.SafeSetActive(false);
			
			SendPanelAnalytics();
		}

		protected abstract void SendPanelAnalytics();
	}
}
