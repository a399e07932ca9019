/*
 * Contract for sticker components that receive Unity UI pointer clicks.
 */
using UnityEngine.EventSystems;

namespace BoardKings.GUI.StickerBook
{
	public interface IStickerPointerClickHandler
	{
		void OnPointerClick(PointerEventData eventData);
	}
}
