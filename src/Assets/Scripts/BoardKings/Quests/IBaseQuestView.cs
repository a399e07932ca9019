/*
 * Quest view that exposes its world position, auto-hover and big-mode flags, and a sibling index
 * setter.
 */
using UnityEngine;

namespace BoardKings.Quests
{
	public interface IBaseQuestView
	{
		Vector3 QuestWorldPosition { get; }

		bool AutoHover { get; set; }

		bool BigModeAvailable { get; set; }

		void SetSiblingIndex( int index );
	}
}
