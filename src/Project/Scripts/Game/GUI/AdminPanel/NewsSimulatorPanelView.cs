/*
 * News simulator panel UI: a dropdown of news type names, plus a keys input shown only for the
 * CoinsStolen type, whose amount is sent with the selected index.
 */
using System;
using System.Collections.Generic;
using BoardKings.GUI.AdminPanel.Signals;
using BoardKings.Utils;
using MideRel.Extensions;
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.AdminPanel
{
	public class NewsSimulatorPanelView : View
	{
		public event Action<int, long?> NewsToSendSelected;
		
		[SerializeField]
		private Dropdown _dropdown;
		[SerializeField]
		private InputField _keysInput;

		private int _currentSelectedIndex;

		public void OnDropDownValueChanged()
		{
			this._currentSelectedIndex = this._dropdown.value;

			// The input's visibility is chosen by comparing the option text with the enum name,
			// not by index.
			var selectedValue = this._dropdown.options[this._dropdown.value].text;

			this._keysInput.gameObject.SafeSetActive(selectedValue == NewsType.CoinsStolen.ToString());
		}

		public void OnSendNewsRequested()
		{
			// A hidden input sends null, so the mediator falls back to its default amount.
			var keysAmount = this._keysInput.gameObject.activeSelf 
				? NumberUtils.LongOrDefaultValue(this._keysInput.text) : (long?) null;
			
			this.NewsToSendSelected.SafeInvoke(this._currentSelectedIndex, keysAmount);
		}

		public void SetDropdown(List<string> newsTypes)
		{
			// AddOptions appends, so the dropdown must start empty for its indexes to match the
			// mediator's list.
			this._dropdown.AddOptions(newsTypes);

			if (newsTypes.Count > 0)
			{
				this._keysInput.gameObject.SafeSetActive(newsTypes[0] == NewsType.CoinsStolen.ToString());
			}
		}
	}
}
