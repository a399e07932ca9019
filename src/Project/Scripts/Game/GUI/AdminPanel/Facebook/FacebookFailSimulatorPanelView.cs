/*
 * Dropdown panel that remembers the chosen option index and, on request, raises an event with that
 * index for the mediator.
 */
using System;
using BoardKings.External.Facebook;
using MideRel.Extensions;
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.AdminPanel
{
	public class FacebookFailSimulatorPanelView : View
	{
		public event Action<int> SetFacebookLoginFailReason;
		
		[SerializeField]
		private Dropdown _dropdown;

		/// <summary>
		/// Stays 0 until the dropdown first changes.
		/// </summary>
		private int _currentFailOptionIndex;

		public void OnDropDownValueChanged()
		{
			this._currentFailOptionIndex = this._dropdown.value;
		}

		public void OnSetFacebookLoginFailReason()
		{
			this.SetFacebookLoginFailReason.SafeInvoke(this._currentFailOptionIndex);
		}
	}
}
