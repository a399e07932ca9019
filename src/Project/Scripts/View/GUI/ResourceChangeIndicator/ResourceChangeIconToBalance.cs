/*
 * Creates a new game object named IconToBalanceGO holding a UI Image with the given sprite. Both
 * anchors are set to (1,1), pinning it to its parent's top-right corner. The object is exposed for
 * the caller to place.
 */
using UnityEngine;
using UnityEngine.UI;


namespace BoardKings.GUI.ResourceChangeIndicator
{
	public class ResourceChangeIconToBalance
	{
		private const string ICON_TO_BALANCE_NAME = "IconToBalanceGO";

		private GameObject _iconGameObject;

		public ResourceChangeIconToBalance(Sprite sprite)
		{
			_iconGameObject 							= new GameObject();
			_iconGameObject.name 						= ICON_TO_BALANCE_NAME;
			_iconGameObject.AddComponent<Image>().sprite = sprite;
			(_iconGameObject.transform as RectTransform).anchorMin = Vector2.one;
			(_iconGameObject.transform as RectTransform).anchorMax = Vector2.one;
		}

		public GameObject IconGameObject
		{
			get
			{
				return _iconGameObject;
			}
		}
	}
}
