/*
 * A quest menu panel view. Open and Close only dispatch signals, so listeners decide what opening
 * and closing do. A caller fills the panel in order: InitializePanel for the header,
 * InitializeQuestItem once per quest, then FinalizeQuestItemsInitialization after the last item.
 * Items come from one of three prefabs chosen by quest type and are kept in lists so CleanUp can
 * destroy them. Regular items are also listed separately because only they go to the animator.
 */
using System.Collections.Generic;
using BoardKings.PopulationMoral;
using BoardKings.Progression;
using BoardKings.Building;
using BoardKings.Utils.GUI;
using RSG;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.QuestMenuPanel
{
    public class QuestMenuView : View, IUIPanel
    {
        public enum CloseType
        {
            Regular,
            AfterBonusReached
        }

        /// <summary>
        /// This carries the kind of close and a promise. Close forwards it through
        /// OnCloseRequestedSignal and does not resolve closedPromise itself.
        /// </summary>
        public class CloseContext
        {
            public CloseType type;
            public Promise closedPromise;
        }

        [SerializeField] private QuestMenuRegularItem _regularItemPrefab;
        [SerializeField] private QuestMenuDependancyItem _dependencyItemPrefab;
        [SerializeField] private QuestMenuLayoutItem _layoutItemPrefab;
        [SerializeField] private RectTransform _questItemHolder;
        [SerializeField] private ScrollRect _scrollRect;
        [SerializeField] private QuestMenuAnimator _questMenuAnimator;
        [SerializeField] private QuestMenuIncomeSection _incomeSection;
        [SerializeField] private Text _progressionLevelText;
        [SerializeField] private Slider _progressionSlider;
        [SerializeField] private QuestMenuMilestoneMark _themeReachedMark;
        [SerializeField] private Image _currentMayorPhoto;
        [SerializeField] private Image _nextMayorPhoto;

        public readonly Signal OnOpenRequestedSignal = new Signal();
        public readonly Signal<CloseContext> OnCloseRequestedSignal = new Signal<CloseContext>();
        public readonly Signal<BaseQuestMenuItem> PressedQuestButtonSignal = new Signal<BaseQuestMenuItem>();

        private readonly List<BaseQuestMenuItem> _questItems = new List<BaseQuestMenuItem>();
        private readonly List<QuestMenuRegularItem> _regularItems = new List<QuestMenuRegularItem>();

        /// <summary>
        /// Does nothing; the panel's content is set through InitializePanel and InitializeQuestItem
        /// instead.
        /// </summary>
        public void Initialize(object context)
        {
        }

        public void Open(object context)
        {
            OnOpenRequestedSignal.Dispatch();
        }

        public void Close(object context)
        {
            // Because of the as cast, a context of any other type, or null, reaches listeners as
            // null.
            OnCloseRequestedSignal.Dispatch(context as CloseContext);
        }

        public void InitializePanel(IProgressionService progressionService, float incomePercentage, long totalIncome, PopulationMoralType moral, bool isRefresh)
        {
            _incomeSection.Initialize(incomePercentage, totalIncome, moral);
            _progressionLevelText.text = progressionService.ProgressionLevel.ToString();

            var activeQuest = progressionService.ActiveProgressionQuest;
            // With no active quest or a target of zero or less, the bar shows full, which also
            // avoids dividing by zero. Otherwise it shows progress over target, clamped to 0..1:
            // 30 of 120 gives 0.25, and 150 of 120 gives 1.
            _progressionSlider.value = activeQuest == null || activeQuest.TargetProgress <= 0
                ? 1f
                : Mathf.Clamp01((float)progressionService.ProgressInLevel / activeQuest.TargetProgress);
        }

        /// <summary>
        /// Dependency and NewLayout quests get their own prefabs, and any other type gets a regular
        /// item. Passing false parents each item to the holder without keeping its world position.
        /// </summary>
        public void InitializeQuestItem(BaseQuestMenuItem.QuestItemPayload payload)
        {
            BaseQuestMenuItem item;
            switch (payload.UpgradeData.QuestType)
            {
                case QuestType.Dependency:
                    item = Instantiate(_dependencyItemPrefab, _questItemHolder, false);
                    break;
                case QuestType.NewLayout:
                    item = Instantiate(_layoutItemPrefab, _questItemHolder, false);
                    break;
                default:
                    var regularItem = Instantiate(_regularItemPrefab, _questItemHolder, false);
                    // Only regular items are recorded here, so the animator later sees just these.
                    _regularItems.Add(regularItem);
                    item = regularItem;
                    break;
            }

            // Every item shares the view's PressedQuestButtonSignal, so one listener hears presses
            // from all items.
            item.Initialize(payload, PressedQuestButtonSignal);
            _questItems.Add(item);
        }

        public void FinalizeQuestItemsInitialization(bool isRefresh)
        {
            // On a refresh the animator is not given the item list again.
            if (!isRefresh)
            {
                _questMenuAnimator.InitializeQuestItems(_regularItems);
            }
        }

        public void AnimateQuestItems()
        {
            _questMenuAnimator.AnimateItems();
        }

        public IPromise AnimateThemeReached()
        {
            return _themeReachedMark.AnimateMarkReached();
        }

        public void ResetScroll()
        {
            _questMenuAnimator.Reset();
            // 1 is the top of a vertical ScrollRect.
            _scrollRect.verticalNormalizedPosition = 1f;
        }

        public void SetCurrentMayorPhoto(Sprite photo)
        {
            SetPhoto(_currentMayorPhoto, photo);
        }

        public void SetNextMayorPhoto(Sprite photo)
        {
            SetPhoto(_nextMayorPhoto, photo);
        }

        /// <summary>
        /// The regular items are a subset of _questItems, so this destroys every item. Calling it
        /// before rebuilding prevents earlier items from piling up under the holder.
        /// </summary>
        public void CleanUp()
        {
            foreach (var item in _questItems)
            {
                Destroy(item.gameObject);
            }
            _questItems.Clear();
            _regularItems.Clear();
        }

        private void SetPhoto(Image image, Sprite photo)
        {
            image.sprite = photo;
            // A null sprite hides the image object rather than showing an empty image.
            image.gameObject.SetActive(photo != null);
        }
    }
}
