/*
 * Base for clickable quest panel rows. An optional serialized button's interactability backs
 * IsEnabled, OnClicked re-raises Clicked, SetPositionIndex reorders the row among its siblings,
 * and subclasses supply SortPriority.
 */
using System;
using MideRel.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.QuestMenuPanel.ListItems
{
	public abstract class BaseQuestListItem : MonoBehaviour, IQuestPanelListItem
	{
		[SerializeField]
		private Button _button;

		public event Action Clicked;

		public abstract int SortPriority { get; }

		public GameObject RootGameObject
		{
			get
			{
				return gameObject;
			}
		}

		public bool IsEnabled
		{
			get
			{
				// Without a button, the item reports itself as enabled, and setting IsEnabled does
				// nothing.
				return _button == null || _button.interactable;
			}
			set
			{
				if (_button != null)
				{
					_button.interactable = value;
				}
			}
		}

		public void SetPositionIndex(int positionIndex)
		{
			transform.SetSiblingIndex(positionIndex);
		}

		public void OnClicked()
		{
			Clicked.SafeInvoke();
		}
	}
}
