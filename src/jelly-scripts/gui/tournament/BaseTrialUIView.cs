/*
 * Base trial popup view. It raises open and close requests as signals for its mediator. Initialize
 * stores the visual configuration, then colors the close button and sets the background color and
 * title sprite from it. Subclasses define open, close and close-button behavior.
 */
using BoardKings.Scriptables;
using BoardKings.Services;
using BoardKings.Utils.GUI;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.Trial
{
	public abstract class BaseTrialUIView : strange.extensions.mediation.impl.View, IUIPanel
	{
		public readonly Signal<object> OpenRequestedSignal = new Signal<object>();
		public readonly Signal<object> CloseRequestedSignal = new Signal<object>();

		public abstract void OnCloseButtonPressed();

		/// <summary>
		/// The configuration is stored before the two setup calls because both read
		/// _visualConfiguration; calling them earlier would dereference null.
		/// </summary>
		public virtual void Initialize(ScriptableTournamentBundle trialVisualConfiguration)
		{
			_visualConfiguration = trialVisualConfiguration;

			SetCloseButtonColors();
			SetUpPopup();
		}

		protected void SetCloseButtonColors()
		{
			_closeButtonBaseImage.color = _visualConfiguration.CloseButtonConfiguration.BaseColor;
			_closeButtonShineImage.color = _visualConfiguration.CloseButtonConfiguration.ShineColor;
			_closeButtonXIconImage.color = _visualConfiguration.CloseButtonConfiguration.XColor;
		}

		protected virtual void SetUpPopup()
		{
			_popupBackgroundImage.color = _visualConfiguration.UIBackgroundColor;
			_titleImage.sprite = _visualConfiguration.TitleSprite;
		}

		public abstract void Open(object context);
		public abstract void Close(object context);

		/// <summary>
		/// This object overload does nothing; visual setup happens only through the
		/// ScriptableTournamentBundle overload.
		/// </summary>
		public void Initialize(object context)
		{
		}

		[SerializeField] protected Button _closeButton;
		[SerializeField] protected Image _closeButtonBaseImage;
		[SerializeField] protected Image _closeButtonShineImage;
		[SerializeField] protected Image _closeButtonXIconImage;
		[SerializeField]
		protected Image _popupBackgroundImage;
		[SerializeField]
		protected Image _titleImage;

		protected ScriptableTournamentBundle _visualConfiguration;
	}
}
