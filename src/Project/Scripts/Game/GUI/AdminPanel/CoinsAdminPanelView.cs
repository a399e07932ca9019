/*
 * Admin panel view with input fields for keys, gems and rolls, and a background image used as a
 * status light. Its button handlers either read the inputs into a PlayerResourcesFieldModel or ask
 * for a sync, through events the mediator subscribes to. The mediator pushes values back and
 * triggers the status blink.
 */
using System;
using BoardKings.GUI.AdminPanel.Communication.ServerObjects;
using BoardKings.Utils;
using DG.Tweening;
using MideRel.Extensions;
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.AdminPanel
{
	public class CoinsAdminPanelView : View
	{
		public event Action<PlayerResourcesFieldModel> SetResourcesEvent;
		public event Action GetResourcesEvent;
		
		[SerializeField]
		private Image _bg;
		[SerializeField]
		private InputField _coinsInput;
		[SerializeField]
		private InputField _gemsInput;
		[SerializeField]
		private InputField _rollsInput;
		
		private const float BLINK_IN_TIME = 0.6f;
		private const float BLINK_OUT_TIME = 0.4f;
		
		public void OnSetResources()
		{
			// The coins input feeds Keys, the gems input feeds Gems and the rolls input feeds
			// Rolls, each parsed through NumberUtils; any field left null is later filled by the
			// mediator from the model.
			var resources = PlayerResourcesFieldModel.CreatePlayerResources(
				NumberUtils.LongOrDefaultValue(this._coinsInput.text),
				NumberUtils.IntOrDefaultValue(this._gemsInput.text),
				NumberUtils.IntOrDefaultValue(this._rollsInput.text));
			this.SetResourcesEvent.SafeInvoke(resources);
		}
		
		public void OnSyncResources()
		{
			this.GetResourcesEvent.SafeInvoke();
		}
		
		public void SetResourcesFields(PlayerResourcesFieldModel resources)
		{
			// A null field shows as an empty string, since ToString on an empty nullable returns
			// "".
			this._coinsInput.text = resources.Keys.ToString();
			this._gemsInput.text = resources.Gems.ToString();
			this._rollsInput.text = resources.Rolls.ToString();
		}
		
		public void BlinkResponseStatus(bool didSucceedd)
		{
			var origColor = this._bg.color;
			
			// Tweens to green or red over 0.6 s, then back to the color read at call time over 0.4
			// s, one second in all.
			var blinkSeq = DOTween.Sequence();
			blinkSeq.Append(this._bg.DOColor(didSucceedd ? Color.green : Color.red, CoinsAdminPanelView.BLINK_IN_TIME).SetEase(Ease.OutSine))
			.Append(this._bg.DOColor(origColor, CoinsAdminPanelView.BLINK_OUT_TIME).SetEase(Ease.InSine));
		}
	}
}
