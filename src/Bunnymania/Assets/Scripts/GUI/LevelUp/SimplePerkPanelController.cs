/*
 * Shows one perk's amount and passes that perk's data to the callback from ShowWithParameters when
 * the perk is clicked.
 */
using System;
using BoardKings.Economy;
using BoardKings.LevelUp.Communication;
using BoardKings.Utils;
using MideRel.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.LevelUp
{
		public class SimplePerkPanelController : BasePerkPanelController
		{
				[SerializeField]
				private Text _perkAmountText;

				private Action<PerkData> _onPerkClicked;

				private PerkData _perkData;

				public override void ShowWithParameters(PerkData perkData, Action<PerkData> onPerkClicked)
				{
						_onPerkClicked = onPerkClicked;
						_perkData = perkData;

						// Key rewards use the short suffixed display; every other perk uses
						// comma-grouped currency text.
						if (perkData.PerkType == UpgradePerkType.OneTimeResources &&
							perkData.ItemType == PurchaseItemType.Keys)
						{
								_perkAmountText.text = perkData.Amount.GetShortSuffixedNumberDisplay();
						}
						else
						{
								_perkAmountText.text = perkData.Amount.GetCommaCurrency();
						}

						gameObject.SafeSetActive(true);
				}

				public override void PerkClicked()
				{
						// Until ShowWithParameters runs, the stored callback and data are unset.
						_onPerkClicked.SafeInvoke(_perkData);
				}
		}
}
