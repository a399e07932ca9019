/*
 * A lock overlay for the duplicates page that shows a countdown while time remains. Once the
 * remaining time is zero or negative, it hides itself and clears its label.
 */
namespace BoardKings.GUI.StickerBook.Duplicates
{
	using BoardKings.Utils;
	using System;
	using UnityEngine;
	using UnityEngine.UI;

	public class DuplicatesLockScreen : MonoBehaviour
	{
		[SerializeField]
		private Text _timerLabel;

		public virtual void UpdateTimerLabel(TimeSpan timeTillEnd)
		{
			var isVisible = timeTillEnd.TotalSeconds > 0;
			gameObject.SafeSetActive(isVisible);

			_timerLabel.text = (isVisible == false) ? string.Empty : timeTillEnd.ToTimerUnderADayDisplayFormat();
		}
	}
}
