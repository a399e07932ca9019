/*
 * An auto-flipper that falls back to this object's BookPro and starts flipping if AutoStartFlip is
 * set.
 */
namespace BoardKings.GUI.StickerBook
{
	using UnityEngine;

	public class BKStickerBookFlipper : AutoFlip
	{
		private void Start()
		{
			if (!ControledBook)
			{
				ControledBook = GetComponent<BookPro>();
			}
			if (AutoStartFlip)
			{
				StartFlipping();
			}
		}
	}
}
