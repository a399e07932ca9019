/*
 * Shows a reward's Keys, PremiumCurrency and Energy in three resource views, hiding each view
 * whose amount is not positive and showing plus signs between the visible ones.
 */
namespace BoardKings.GUI.StickerBook
{
	using BoardKings.Economy;
	using BoardKings.Utils;
	using System;
	using UnityEngine;
	using UnityEngine.UI;

	public class BaseStickerRewardPanel : MonoBehaviour
	{
		[SerializeField]
		protected ResourceView _coinsView;

		[SerializeField]
		protected ResourceView _gemsView;

		[SerializeField]
		protected ResourceView _rollsView;

		public void SetReward(BKResource resource, bool coinsAreShort = false)
		{
			// Unless coinsAreShort is set, the coin amount goes through
			// TextUtils.DisplayNumberForText instead of the short comma format. Coins get a plus
			// when gems or rolls also show, gems get one only when rolls show, and rolls never get
			// one. For example, 500 keys, 0 gems and 3 energy show coins with a plus, followed by
			// rolls.
			if (!coinsAreShort)
			{
				TextUtils.DisplayNumberForText(_coinsView.AmountText, resource.Keys);
				GameObjectUtils.SafeSetActive(_coinsView.Container, resource.Keys > 0);
				GameObjectUtils.SafeSetActive(_coinsView.PlusIcon, resource.Keys > 0 && (resource.PremiumCurrency > 0 || resource.Energy > 0));
			}
			else
			{
				SetResourceAmountText(_coinsView, resource.Keys, (resource.Keys > 0 && (resource.PremiumCurrency > 0 || resource.Energy > 0)));
			}
			SetResourceAmountText(_gemsView, resource.PremiumCurrency, (resource.Energy > 0 && resource.PremiumCurrency > 0));
			SetResourceAmountText(_rollsView, resource.Energy);
		}

		protected void SetResourceAmountText(ResourceView resourceView, long amount, bool showPlus = false)
		{
			// The text is set even when the container is hidden.
			GameObjectUtils.SafeSetActive(resourceView.Container, amount > 0);
			resourceView.AmountText.text = StringFormattingUtils.GetCommaShortFormatCash(amount);
			GameObjectUtils.SafeSetActive(resourceView.PlusIcon, showPlus);
		}

		[Serializable]
		public class ResourceView
		{
			public Text AmountText;
			public GameObject Container;
			public GameObject PlusIcon;
		}
	}
}
