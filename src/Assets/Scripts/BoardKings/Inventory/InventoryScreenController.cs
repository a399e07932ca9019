/*
 * Fills one inventory screen's avatar and dice slots from InventoryScreenData and switches between
 * the screen and a loading view. PopulateScreen walks each element type and picks the matching
 * slot arrays. For each index it sets the sprite, tint color, selection background and new label,
 * then adds the avatar tint and duplicate count or the dice lock. The serialized arrays are
 * indexed in parallel with the data, so each must hold at least as many entries as the data
 * supplies.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BoardKings.Inventory.Data;
using BoardKings.Utils;
using BoardKings.GUI.InventoryPanel;
using MideRel.Extensions;

namespace BoardKings.Inventory
{
	public class InventoryScreenController : MonoBehaviour
	{
		public Image[] AvatarImages => _avatarImages;

		public int AvatarsCount => _avatarImages.Length;

		public int DiceCount => _diceImages.Length;

		[SerializeField]
		private GameObject _screenContainer;

		[SerializeField]
		private GameObject _loading;

		[SerializeField]
		private Image[] _avatarImages;

		[SerializeField]
		private GameObject[] _selectedAvatarBackground;

		[SerializeField]
		private GameObject[] _avatarNewTexts;

		[SerializeField]
		private Text[] _avatarsDuplicateTexts;

		[SerializeField]
		private Image[] _avatarsTints;

		[SerializeField]
		private Image[] _diceImages;

		[SerializeField]
		private GameObject[] _diceNewTexts;

		[SerializeField]
		private GameObject[] _selectedDiceBackground;

		[SerializeField]
		private GameObject[] _diceLocks;

		/// <summary>
		/// Used instead of white on the images of items that are not available.
		/// </summary>
		[SerializeField]
		private Color _disabledColor = new Color32(0, 0, 0, 15);

		/// <summary>
		/// The screen and the loading view are always shown opposite to each other.
		/// </summary>
		public void EnableScreen(bool enable)
		{
			_screenContainer.SafeSetActive(enable);
			_loading.SafeSetActive(!enable);
		}

		public void PopulateScreen(InventoryScreenData screenData)
		{
			Dictionary<InventoryElementType, InventoryElementCommonCollectionData> commonScreenData = screenData.CommonElementsData;

			foreach (var elementTypeElementsDataPair in commonScreenData)
			{
				var elementType = elementTypeElementsDataPair.Key;
				var elementsData = elementTypeElementsDataPair.Value;

				// Any element type other than Avatar uses the dice arrays.
				var imagesCollection = (elementType == InventoryElementType.Avatar) ? _avatarImages : _diceImages;
				var backgroundCollection = (elementType == InventoryElementType.Avatar) ? _selectedAvatarBackground : _selectedDiceBackground;
				var newTextsCollection = (elementType == InventoryElementType.Avatar) ? _avatarNewTexts : _diceNewTexts;

				// The loop length comes from the FlatImage array. The availability, selection and
				// new arrays are read at the same index, so they must be at least as long.
				for (int i = 0; i < elementsData.FlatImage.Length; i++)
				{
					var index = i;
					var isAvailable = commonScreenData[elementType].IsAvailable[index];
					var isSelected = commonScreenData[elementType].IsSelected[index];
					var isNew = commonScreenData[elementType].IsNew[index];

					imagesCollection[index].sprite = commonScreenData[elementType].FlatImage[index];
					imagesCollection[index].color = isAvailable ? Color.white : _disabledColor;

					backgroundCollection[index].SafeSetActive(isSelected);
					
					newTextsCollection[index].SafeSetActive(isNew);

					if (elementType == InventoryElementType.Avatar)
					{
						PopulateAvatarSpecificDetails(screenData, index, isSelected);
					}

					if (elementType == InventoryElementType.Dice)
					{
						PopulateDiceSpecificDetails(index, isAvailable);
					}
				}
			}
		}

		private void PopulateAvatarSpecificDetails(InventoryScreenData screenData, int index, bool isSelected)
		{
			bool isAvatarTintAvailable = screenData.AvatarsTint[index] != null;
			_avatarsTints[index].enabled = isAvatarTintAvailable;

			if (isAvatarTintAvailable)
			{
				_avatarsTints[index].sprite = screenData.AvatarsTint[index];
			}

			int duplicateCount = screenData.AvatarsDuplicateCount[index];
			// The count label only shows above one: a count of 3 shows "x3", while a count of 1
			// hides it. The text is set either way.
			_avatarsDuplicateTexts[index].enabled = duplicateCount > 1;
			_avatarsDuplicateTexts[index].text = "x" + duplicateCount;

			var outlines = _avatarsDuplicateTexts[index].GetComponents<Outline>();
			if (outlines == null)
			{
				return;
			}

			// Outlines on the duplicate label are turned on only for the selected avatar.
			outlines.ForEach((outline) =>
			{
				outline.enabled = isSelected;
			});
		}

		private void PopulateDiceSpecificDetails(int index, bool isAvailable)
		{
			_diceLocks[index].SafeSetActive(!isAvailable);
		}
	}
}
