/*
 * Inspector-wired prize popup body that a BaseTrialPrizeCollectView drives. It applies the loss
 * message from the visual configuration and shows either the prize container or the loss text. It
 * exposes world positions of the resource icons, which the collect effects fly to. Subclasses fill
 * in the result text, prize resources and icon positions. OnButtonClick forwards the confirm tap
 * through the OnCollectClicked event.
 */
using System;
using BoardKings.PlayerTrial.Data;
using BoardKings.Scriptables;
using BoardKings.StickerSystem;
using BoardKings.StickerSystem.Services;
using BoardKings.Tournament.Communication;
using BoardKings.Utils;
using BoardKings.Utils.GUI;
using MideRel.Extensions;
using UnityEngine;
using UnityEngine.UI;
using Utils.GUI;

namespace BoardKings.GUI.Trial
{
	public abstract class BaseTrialPrizeViewProxy : MonoBehaviour, global::Utils.GUI.IScreenUIAdjustable
	{
		public event Action OnCollectClicked;

		public void Initialize(ScriptableTournamentBundle visualConfiguration)
		{
			_lossText.color = visualConfiguration.LossMessageColor;
			_lossText.text = visualConfiguration.LossMessage;
			OnInitialize(visualConfiguration);
		}

		public void SetLoadingIndicator(bool isEnabled)
		{
			_loadingIndicator.SetActive(isEnabled);
		}

		public virtual void SetConfirmButtonInteractable(bool isInteractable)
		{
			_okButton.interactable = isInteractable;
		}

		public void OnButtonClick()
		{
			OnCollectClicked.SafeInvoke();
		}

		/// <summary>
		/// Either the prize container or the loss text is shown, never both. Prize resources are
		/// set up only on a win, so prize is not read when won is false.
		/// </summary>
		public void SetUpPrize(TrialPrize prize, bool won, int position)
		{
			SetUpResultText(won, position);
			 _prizeContainer.SafeSetActive(won);
			 _lossText.gameObject.SafeSetActive(!won);
			 if (!won)
			 {
				 return;
			 }
			 SetUpPrizeResources(prize);
		}

		/// <summary>
		/// Scales uniformly by the inverse of the golden aspect ratio; a ratio of 1.25 gives a
		/// scale of 0.8.
		/// </summary>
		public void AdjustUIToScreenSize(global::Utils.GUI.ICanvasScreenManager canvasScreenManager)
		{
			RectTransform rectTransform = transform as RectTransform;
			float scale = 1 / canvasScreenManager.GoldenAspectRatio;
			rectTransform.localScale = new Vector3(scale, scale, scale);
		}

		public abstract Vector3 CoinsIconPosition { get; }
		public abstract Vector3 GemsIconPosition { get; }
		public abstract Vector3 ThemeIconPosition { get; }
		public abstract Vector3 RollsIconPosition { get; }

		protected abstract void SetUpResultText(bool won, int position);
		protected abstract void SetUpPrizeResources(TrialPrize prize);

		protected virtual void OnInitialize(ScriptableTournamentBundle visualConfiguration)
		{
		}

		[Header("Prize Popup Data")] [SerializeField] 
		protected GameObject _prizeContainer;
		[SerializeField] protected Text _lossText;

		[SerializeField] protected GameObject _loadingIndicator;
		[SerializeField] protected Button _okButton;
		protected static readonly Vector3 VECTOR_ZERO = Vector3.zero;
	}
}
