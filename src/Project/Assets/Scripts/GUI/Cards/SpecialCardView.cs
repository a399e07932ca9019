/*
 * Card view with one amount label per resource type. ShowCard builds the type-to-label map from
 * the serialized array on first use and turns on the card and its animator. ShowCardWithAmount
 * calls ShowCard, then formats the amount and shows the matching label only for positive amounts.
 */
using System.Collections.Generic;
using BoardKings.GUI.ResourceChangeIndicator;
using BoardKings.Utils;
using MideRel.Extensions;
using UnityEngine;

namespace BoardKings.Cards
{
	public class SpecialCardView : BaseCardView
	{
		[SerializeField] private Animator _animator;
		[SerializeField] private CardType _type;
		[SerializeField] private BoardKings.GUI.ResourcesIndication.ResourceDescriptionView[] _resourceDescriptionViews;

		private readonly Dictionary<ResourceType, BoardKings.GUI.ResourcesIndication.ResourceDescriptionView> _resourceViewsMap = new Dictionary<ResourceType, BoardKings.GUI.ResourcesIndication.ResourceDescriptionView>();

		public override CardType CardType
		{
			get { return _type; }
		}

		public override void ShowCardWithAmount(
			long amount,
			ResourceType resourceType)
		{
			ShowCard();

			// Keys use the suffixed short display, and every other resource uses the short cash
			// format.
			string amountStr = resourceType == ResourceType.Keys
				? amount.GetShortSuffixedNumberDisplay()
				: amount.GetShortFormatCash();

			// A resource type with no label in the array throws KeyNotFoundException from the
			// indexer.
			_resourceViewsMap[resourceType].SetAmount(amountStr);
			_resourceViewsMap[resourceType].gameObject.SafeSetActive(amount > 0);
		}

		public override void StopCardInternalAnimations()
		{
			_animator.enabled = false;
		}

		public override void ShowCard()
		{
			// The map is built once, and two labels with the same resource type make Add throw.
			if (_resourceViewsMap.IsNullOrEmpty())
			{
				foreach (BoardKings.GUI.ResourcesIndication.ResourceDescriptionView descriptionView in _resourceDescriptionViews)
				{
					_resourceViewsMap.Add(descriptionView.ResourceType, descriptionView);
				}
			}

			gameObject.SafeSetActive(true);
			_animator.enabled = true;
		}

		public override void HideCard()
		{
			gameObject.SafeSetActive(false);
		}
	}
}
