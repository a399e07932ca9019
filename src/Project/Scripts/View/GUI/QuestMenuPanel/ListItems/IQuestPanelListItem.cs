/*
 * Contract for quest panel rows: a click event, a root object, a sort priority and placement among
 * siblings.
 */
using System;
using UnityEngine;

namespace BoardKings.GUI.QuestMenuPanel.ListItems
{
	public interface IQuestPanelListItem
	{
		event Action Clicked;

		GameObject RootGameObject { get; }

		int SortPriority { get; }

		void SetPositionIndex(int positionIndex);
	}
}
