/*
 * Shows the owned-count badge on a sticker slot. It formats the number, treats only values above
 * zero as showable, and fades its background and text in or out with a DOTween sequence.
 */
using BoardKings.GUI.Base;
using MideRel.Extensions;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using BoardKings.Utils;

namespace BoardKings.GUI.StickerBook.StickerViewHelpers
{
	public class StickerAmountBadgeView : BaseBadgeView
	{
		#region [ Privates


		#region [ Serialized Fields

		[SerializeField]
		private string _numberStringFormat = null;

		[SerializeField]
		private Image _background;

		[SerializeField]
		private float _backgroundVisibleAlpha;

		#endregion


		/// <summary>
		/// Holds the running fade sequence, which is killed before each new toggle so a show and a
		/// hide never run together.
		/// </summary>
		private Sequence sequence;
		/// <summary>
		/// Zero seconds, so each fade completes at once and the text fade is inserted at time 0.
		/// </summary>
		private const float ANIMATIONS_SPEED = 0f;
		private const string NUMBER_FORMAT = "x{0}";

		#endregion


		public override void ToggleBadgeText(bool show)
		{
			if (sequence != null)
			{
				sequence.Kill();
			}

			sequence = DOTween.Sequence();

			if (show)
			{
				gameObject.SafeSetActive(true);
				sequence.Append(_background.DOFade(_backgroundVisibleAlpha, ANIMATIONS_SPEED).SetEase(Ease.OutQuart)).Insert(ANIMATIONS_SPEED, BadgeText.DOFade(1f, ANIMATIONS_SPEED).SetEase(Ease.OutQuart));
				sequence.Play();
			}
			else
			{
				sequence.Append(_background.DOFade(0f, ANIMATIONS_SPEED).SetEase(Ease.InQuart)).Insert(ANIMATIONS_SPEED, BadgeText.DOFade(0f, ANIMATIONS_SPEED).SetEase(Ease.InQuart)).AppendCallback(() =>
					{
						// The badge is deactivated only at the end of the sequence, after both
						// fades.
						gameObject.SafeSetActive(false);
					});
				sequence.Play();
			}
		}

		protected override string NumberToStringFormat(int num)
		{
			// Falls back to "x{0}" when the inspector format is empty; for example, 3 gives "x3".
			return string.Format((_numberStringFormat.IsNullOrEmpty()) ? NUMBER_FORMAT : _numberStringFormat, num);
		}

		protected override bool ShouldShowBadgeByNumber(int num)
		{
			return num > 0;
		}
	}
}
