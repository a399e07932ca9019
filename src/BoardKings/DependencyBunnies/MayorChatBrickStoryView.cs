/*
 * Shows on the mayor chat brick story how many quest items the cached layout quest requires. The
 * mediator reads the quest once, when it registers, and pushes that count into the view's text
 * field.
 */
using BoardKings.Building;
using BoardKings.Layouts;
using BoardKings.Utils;
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.DependencyBunnies
{
	public class MayorChatBrickStoryMediator : Mediator
	{
		[Inject] public MayorChatBrickStoryView View { get; private set; }

		[Inject] public ILayoutQuestService LayoutQuestService { get; private set; }

		public override void OnRegister()
		{
			base.OnRegister();
			UpdateBricksCount();
		}

		private void UpdateBricksCount()
		{
			BaseQuestData questData = LayoutQuestService.CachedLayoutQuest;
			// With no cached quest, the counter keeps whatever text it already had.
			if (questData == null)
			{
				return;
			}

			View.UpdateBricksCount(questData.QuestItemsRequired);
		}
	}
	
	public class MayorChatBrickStoryView : View
	{	
		[SerializeField] private Text _bricksCounter;

		public void UpdateBricksCount(int count)
		{
			_bricksCounter.text = StringFormattingUtils.GetCommaCurrency(count);
		}
	}
}
