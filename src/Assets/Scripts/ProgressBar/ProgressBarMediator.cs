/*
 * Keeps the progress bar view in step with progression, population mood and sticker book state by
 * listening to service signals. All listeners are added in OnRegister and removed in OnRemove.
 * Level-ups run in two steps: the pre-level-up signal prepares the view for the new level, and the
 * level-up panel opening finishes it and refreshes the progression display. Sticker pack skins are
 * loaded asynchronously once the sticker book service finishes setting up.
 */
using BoardKings.GUI.LevelUp.Signals;
using BoardKings.LevelUp.Signals;
using BoardKings.PopulationMoral;
using BoardKings.Progression;
using BoardKings.StickerSystem;
using BoardKings.StickerSystem.Services;
using BoardKings.Utils.StrangeIOC;
using UnityEngine;

namespace BoardKings.ProgressBar
{
    public class ProgressBarMediator : BaseMediator<ProgressBarView>
    {
        [Inject] public IProgressionService ProgressionService { get; private set; }
        [Inject] public IPopulationMoralService PopulationMoralService { get; private set; }
        [Inject] public IStickerBookAssetProvider StickerBookAssetProvider { get; private set; }
        [Inject] public IStickerBookService StickerBookService { get; private set; }
        [Inject] public PreLevelUpSignal PreLevelUpSignal { get; private set; }
        [Inject] public LevelUpPanelOpenedSignal LevelUpPanelOpenedSignal { get; private set; }

        public override void OnRegister()
        {
            ProgressionService.ProgressionChangedSignal.AddListener(OnProgressionChanged);
            PopulationMoralService.OnMoralChangedSignal.AddListener(OnMoralChanged);

            PreLevelUpSignal.AddListener(OnPlayerLeveledUp);
            LevelUpPanelOpenedSignal.AddListener(FinishLevelUp);
            StickerBookService.SetUpComplete.AddListener(OnStickerServiceSetup);
            StickerBookService.OnStickerBookAvailabilityChanged.AddListener(UpdatePlayerProgression);

            base.OnRegister();
        }

        private void OnStickerServiceSetup()
        {
            // Skins are loaded only for a sticker book that is active and not hidden.
            bool isInvalid = !StickerBookService.IsStickerBookActive || StickerBookService.IsStickerBookHidden;
            if (isInvalid)
            {
                return;
            }

            // The view is updated in the callback, whenever the album pack assets arrive.
            StickerBookAssetProvider.GetAlbumPackAssets(StickerBookService.ActiveAlbumId).Then(bundle =>
            {
                MediatedView.SetStickerRewardSprites(bundle.PackSkins);
            });
        }

        private void OnProgressionChanged(bool dataInitalized)
        {
            // The flag is ignored, so every progression change triggers a full refresh.
            UpdatePlayerProgression();
        }

        private void UpdatePlayerProgression()
        {
            // A quest counts as special only when one is active and its type is NewLayout.
            var isSpecialQuest = ProgressionService.ActiveProgressionQuest != null &&
                                 ProgressionService.ActiveProgressionQuest.QuestType == Building.QuestType.NewLayout;

            // The next level pack style is passed only while the sticker book is interactable;
            // otherwise null is passed.
            MediatedView.UpdatePlayerProgression(
                ProgressionService.ProgressInLevel,
                ProgressionService.ProgressionLevel,
                isSpecialQuest,
                StickerBookService.IsInteractable ? ProgressionService.NextLevelPackStyle : null,
                ProgressionService.ActiveProgressionType);
        }

        private void OnMoralChanged()
        {
            // The icon is loaded by mood name, so a missing sprite reaches the view as null.
            Sprite bunnyIcon = PopulationMoralService.PopulationMoral.GetIcon();
            MediatedView.UpdateMoral(bunnyIcon);
        }

        private void OnPlayerLeveledUp()
        {
            var newLevel = ProgressionService.ProgressionLevel;

            // Prepares only for a level above the one the view already shows, so a repeated signal
            // for the same level does nothing.
            if (newLevel > MediatedView.CurrentPlayerLevel)
            {
                MediatedView.PrepareLevelUp(newLevel);
            }
        }

        private void FinishLevelUp()
        {
            MediatedView.FinishLevelUp();
            // Refreshes after finishing so the bar shows progress within the new level.
            UpdatePlayerProgression();
        }

        public override void OnRemove()
        {
            ProgressionService.ProgressionChangedSignal.RemoveListener(OnProgressionChanged);
            PopulationMoralService.OnMoralChangedSignal.RemoveListener(OnMoralChanged);
 
            LevelUpPanelOpenedSignal.RemoveListener(FinishLevelUp);
            PreLevelUpSignal.RemoveListener(OnPlayerLeveledUp);
            StickerBookService.SetUpComplete.RemoveListener(OnStickerServiceSetup);
            StickerBookService.OnStickerBookAvailabilityChanged.RemoveListener(UpdatePlayerProgression);

            base.OnRemove();
        }
    }
}
