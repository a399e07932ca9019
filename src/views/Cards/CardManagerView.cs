/*
 * Owns one instance of the configurable card prefab, placed under the display pivot, and re-raises
 * its clicks as OnViewClicked. The instance is created lazily by whichever of PostConstruct or
 * SetCardData runs first. Deconstruct unsubscribes from it and destroys it.
 */
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using UnityEngine;

namespace BoardKings.Cards
{
	public class CardManagerView : View
	{
		public readonly Signal OnViewClicked = new Signal();

		[SerializeField]
		private ConfigurableCardController _configurableCardPrefab;
		[SerializeField]
		private Transform _cardUIDisplayPivot;

		private ConfigurableCardController _configurableCard;

		public void SetCardData(CardData cardData)
		{
			CacheConfigurableCardIfNeeded();
			_configurableCard.SetCardData(cardData);
		}

		[PostConstruct]
		protected void PostConstruct()
		{
			CacheConfigurableCardIfNeeded();

			_configurableCard.Clicked += OnPointerClick;
		}

		[Deconstruct]
		protected void Deconstruct()
		{
			_configurableCard.Clicked -= OnPointerClick;
			Destroy(_configurableCard.gameObject);
			_configurableCard = null;
		}

		private void CacheConfigurableCardIfNeeded()
		{
			if (_configurableCard != null)
			{
				return;
			}

			_configurableCard = Instantiate(_configurableCardPrefab);
			var cardTransform = _configurableCard.transform;
			// Parenting with worldPositionStays false and then zeroing the local position and
			// rotation puts the card exactly on the pivot.
			cardTransform.SetParent(_cardUIDisplayPivot, false);
			cardTransform.localRotation = Quaternion.identity;
			cardTransform.localPosition = Vector3.zero;
		}

		private void OnPointerClick()
		{
			OnViewClicked.Dispatch();
		}
	}
}
