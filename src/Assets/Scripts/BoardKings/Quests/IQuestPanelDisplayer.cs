/*
 * Displayer for the quest panel: show and hide, auto-hover and big quest flags, and showing or
 * hiding bunny quests by type with a Transform for placement.
 */
using BoardKings.Game.DisplayManager;
using BoardKings.QuestBunnies;
using UnityEngine;

namespace BoardKings.Quests
{
	public interface IQuestPanelDisplayer : IDisplayer
	{
		bool AutoHoverQuests { get; set; }

		bool BigQuests { get; set; }

		void Show();

		void Hide();

		void ShowBunnyQuest(QuestBunnyType bunnyType, Transform bunnyTransform);

		void HideBunnyQuest(QuestBunnyType bunnyType);

		void ShowBunny(Transform bunnyTransform);
	}
}
