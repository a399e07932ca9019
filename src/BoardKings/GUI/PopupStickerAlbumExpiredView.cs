/*
 * Clones the given content under this popup, then passes the original to the base setup.
 */
using UnityEngine;

namespace BoardKings.GUI {
public class PopupStickerAlbumExpiredView : DynamicExpirationPopupView {

	public override void SetUpDynamicContent (RectTransform dynamicContent)
	{
		Instantiate(dynamicContent, transform);
		base.SetUpDynamicContent (dynamicContent);
	}
}
}
