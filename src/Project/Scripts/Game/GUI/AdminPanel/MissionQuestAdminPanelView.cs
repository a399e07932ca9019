/*
 * Mission quest admin panel UI: a dropdown of wheel slot values and an energy input, both read
 * when the tester sets the result, which goes out through SetResultSignal.
 */
using System.Collections.Generic;
using BoardKings.MissonQuest.Service;
using BoardKings.Utils;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.AdminPanel
{
	public class MissionQuestAdminPanelView : View
	{
		[SerializeField]
		private Dropdown _wheelDropDown;
		
		[SerializeField]
		private InputField _juiceInputField;

		private int _addedEnergy;

		public Signal<byte?, int?> SetResultSignal { get; private set; }
		public MissionQuestAdminPanelView()
		{
			this.SetResultSignal = new Signal<byte?, int?>();
		}
		
		protected override void OnEnable()
		{
			base.OnEnable();
			// Clears the input text each time the panel is shown.
			this._juiceInputField.text = string.Empty;
		}

		public void Initialize(List<int> wheelValues)
		{
			var optionsList = new List<Dropdown.OptionData>();
			// Option 0 means no forced result, so slot i sits at dropdown index i + 1.
			optionsList.Add(new Dropdown.OptionData("0"));

			foreach (var wheelValue in wheelValues)
			{
				optionsList.Add(new Dropdown.OptionData(wheelValue.ToString()));
			}

			this._wheelDropDown.ClearOptions();
			this._wheelDropDown.AddOptions(optionsList);
			this._wheelDropDown.RefreshShownValue();
		}

		public void SetResult()
		{
			// Example: index 0 gives null and index 3 gives slot 2.
			var wheelIndex = this._wheelDropDown.value == 0 ? (byte?) null : (byte) (this._wheelDropDown.value - 1);
			var addedEnergy = this._addedEnergy > 0 ? this._addedEnergy : (int?) null;
			this.SetResultSignal.Dispatch(wheelIndex, addedEnergy);
		}

		public void SetAddedJuice()
		{
			int addedEnergy;
			// Non-numeric text parses to 0, which SetResult turns into no added energy.
			int.TryParse(this._juiceInputField.text, out addedEnergy);
			this._addedEnergy = addedEnergy;
		}
	}
}
