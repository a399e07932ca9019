/*
 * Sticker pack input that sends its count through SetResultSignal and is cleared each time the
 * panel is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using BoardKings.Utils;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;

namespace BoardKings.GUI.AdminPanel
{
	public class StickerBookAdminPanelView : View
	{
		private readonly Signal<int?> _setResultSignal = new Signal<int?>();
		public Signal<int?> SetResultSignal { get { return this._setResultSignal; } }
		
		[SerializeField] private InputField _packsInputField;
		
		private int? _newPacks;

		protected override void OnEnable()
		{
			base.OnEnable();
			
			this._packsInputField.text = string.Empty;
		}

		public void SetResult()
		{
			int numPacks;
			int.TryParse(this._packsInputField.text, out numPacks);
			// Zero, negative or non-numeric text, which TryParse leaves as 0, sends null.
			var numPacksToReward = numPacks > 0 ? numPacks : (int?) null;
			
			this.SetResultSignal.Dispatch(numPacksToReward);
		}
	}
}
