/*
 * Shows or hides the previous and next buttons of the sticker set navigation.
 */
using BoardKings.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.StickerBook
{
	public class StickerSetNavigationView : MonoBehaviour
	{
		[SerializeField]
		private Image _previousButtonColorImage;
		[SerializeField]
		private Image _nextButtonColorImage;
		[SerializeField]
		private Text _navigationTitle;

		public void SetTheme(Color color)
		{
		}

		public void ShowHideButtons(bool showBack, bool showNext)
		{
			// The whole bar is hidden when neither button is needed, and otherwise each button
			// follows its own flag.
			gameObject.SafeSetActive(showBack || showNext);
			_previousButtonColorImage.gameObject.SafeSetActive(showBack);
			_nextButtonColorImage.gameObject.SafeSetActive(showNext);
		}
	}
}
