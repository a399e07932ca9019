using strange.extensions.mediation.impl;
using UnityEngine;

namespace BoardKings.Board
{
	// A board built from a layout: an instance of the layout's model under this view.
	public class BasicBoardView : View
	{
		private GameObject _layoutInstance;

		public virtual void CreateBoard(SO_LayoutConnections layoutConfig)
		{
			if (_layoutInstance != null)
			{
				Destroy(_layoutInstance);
			}

			_layoutInstance = layoutConfig == null || layoutConfig.Layout == null ? null : Instantiate(layoutConfig.Layout.gameObject, transform);
		}

		public void ShowHideBoard(bool isVisible)
		{
			if (_layoutInstance != null)
			{
				_layoutInstance.SetActive(isVisible);
			}
		}
	}
}
