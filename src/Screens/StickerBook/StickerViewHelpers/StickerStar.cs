/*
 * Colors one star's stroke, fill and shadow images from a visual config; a null config leaves the
 * current colors unchanged.
 */
using BoardKings.StickerSystem;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.StickerBook
{
	public class StickerStar : MonoBehaviour
	{
		[SerializeField]
		private Image _strokeImage = null;

		[SerializeField]
		private Image _fillImage = null;

		[SerializeField]
		private Image _shadowImage = null;

		public void ApplyVisualSettings(StarVisualConfig visualConfig)
		{
			if (visualConfig == null)
			{
				return;
			}

			_strokeImage.color = visualConfig.StokeColor;
			_fillImage.color = visualConfig.FillColor;
			_shadowImage.color = visualConfig.ShadowColor;
		}
	}
}
