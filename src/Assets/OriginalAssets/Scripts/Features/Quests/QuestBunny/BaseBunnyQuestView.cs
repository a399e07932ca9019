/*
 * Positions a quest view over a bunny and tints it by affordability. InternalSetup, called from
 * subclass Setup overrides, records the bunny, stops any running follow coroutine, closes the
 * bubble instantly, enables the view and raises SetupFinished. StartFollowingBunny must come after
 * it, since the follow loop runs only while the quest is on and a bunny transform is set. Hide
 * undoes the setup and disables the view, and enabling or disabling swaps between two serialized
 * color sets.
 */
using System.Collections;
using BoardKings.Building;
using BoardKings.GUI.MainPanel;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Quests
{
	public class BaseBunnyQuestView : BaseQuestView
	{
		/// <summary>
		/// Raised when setup completes and again when the follow loop ends, so listeners can
		/// refresh affordability.
		/// </summary>
		public readonly Signal SetupFinished = new Signal();

		[SerializeField] private QuestViewColorData _enabledColors;
		[SerializeField] private QuestViewColorData _disabledColors;
		[SerializeField] private Vector3 _questOffsetFromBunny;

		protected bool _isQuestOn;
		protected Transform _bunnyTransform;

		public bool IsSetup { get; protected set; }

		public virtual void Setup(BuildingUpgradeData upgradeData, Transform bunnyTransform, int playerLevel)
		{
		}

		public void Hide()
		{
			_isQuestOn = false;
			_bunnyTransform = null;

			Reset();
			DisableQuestView();
            IsSetup = false;
		}

		public void StartFollowingBunny()
		{
			StartCoroutine(UpdateQuestLocation());
		}

		protected void InternalSetup(Transform bunnyTransform)
		{
			_isQuestOn = true;
			_bunnyTransform = bunnyTransform;

			// Stopping coroutines first keeps a follow loop from an earlier setup from running
			// alongside a new one.
			StopAllCoroutines();
			FastCloseBubble();

            EnableQuestView();

			IsSetup = true;
			SetupFinished.Dispatch();
		}

		private IEnumerator UpdateQuestLocation()
		{
			// Runs once per frame; clearing _isQuestOn or the bunny transform through Hide ends
			// the loop on its next check.
			while (_isQuestOn && _bunnyTransform != null)
			{
				Vector3 questPosition = _bunnyTransform.position + _questOffsetFromBunny;
				ApplyAttachmentPosition(questPosition);
				SyncQuestCanvasPosition();

				yield return null;
			}

			SetupFinished.Dispatch();
        }

        protected override void InternalEnableQuestView()
        {
	        ApplyColors(true);
        }

        protected override void InternalDisableQuestView()
        {
	        ApplyColors(false);
	        _buyButton.interactable = true;
        }

		protected virtual void ApplyColors(bool isEnabled)
		{
			QuestViewColorData colors = GetQuestColors(isEnabled);

			_buyButtonText.color = colors.ButtonTextColor;
			_questFill.color = colors.QuestFillColor;
		}

		private QuestViewColorData GetQuestColors(bool isEnabled)
		{
			return isEnabled ? _enabledColors : _disabledColors;
		}

		protected override void UpdateAnimationBigQuestState()
		{
			// no special functionality at the moment
		}

		protected override void UpdateAnimationHoveringState()
		{
			// no special functionality at the moment
		}
	}
}
