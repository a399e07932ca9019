using BoardKings.FeatureBunnies;
using BoardKings.GameCamera;
using BoardKings.GameCamera.Data;
using BoardKings.GUI.MainPanel.Signals;
using BoardKings.GUI.StickerBook.AnalyticsHelpers;
using BoardKings.Stickerbook.Signals;
using BoardKings.Utils.DelayDispatch;
using BoardKings.Utils.GUI;
using RSG;
using strange.extensions.command.impl;
using BoardKings.Game.DisplayManager;
using BoardKings.QuestBunnies;
using System.Linq;
using BoardKings.StickerSystem;
using System.Collections.Generic;
using BoardKings.Police.Signals;
using BoardKings.Economy;
using BoardKings.GUI.StickerBook.Signals;
using BoardKings.Audio.SFX;
using BoardKings.GUI.StickerBook.Model;
using BoardKings.StickerSystem.Services;
using BoardKings.Services;
using MideRel.Extensions;

namespace BoardKings.Stickerbook.Commands
{
    public class StickerAlbumsViewCommand : Command, IDisplayBorrower
    {
        private const float CAMERA_DEFAULT_DELAY = 1.5f;

        private IFeatureBunny _storytellerBunny;

        [Inject]
        public IDisplayManager DisplayManager { get; private set; }

        [Inject]
        public IGameCameraService CameraService { get; private set; }

        [Inject]
        public IPlayerEngagementService PlayerEngagementService { get; private set; }

        [Inject]
        public IDelayedDispatcher DelayedDispatcher { get; private set; }

        [Inject]
        public IStickerBookService StickerBookService { get; private set; }

        [Inject]
        public IStickerBookAssetProvider StickerBookAssetProvider { get; private set;}

        [Inject]
        public IStickerBookModel StickerBookModel {get;set;}

        [Inject]
        public ISFXManager SFXManager { get; private set; }

        [Inject]
        public OpenUIPanelSignal OpenUIPanelSignal { get; private set; }

        [Inject]
        public StickerAlbumSelectionClosedSignal StickerAlbumSelectionClosed { get; private set; }

        [Inject]
        public SetMainUIVisibilitySignal SetMainUIVisibilitySignal { get; private set; }

        [Inject]
        public StickerAlbumViewRequestContext ParamStickerAlbumViewRequestContext { get; private set; }

        [Inject]
        public DispatchMultiplePoliceToTilesSignal DispatchMultiplePoliceToTiles { get; private set; }

        [Inject]
        public GainRewardFromStoryTellerSignal GainRewardFromStoryTeller { get; private set; }

        public override void Execute()
        {
            if (PlayerEngagementService.IsPlayerEngaged || StickerBookService.IsStickerBookHidden)
            {
                return;
            }

            DisplayManager.UseDisplayer<IQuestBunniesDisplayer>(this, displayer =>
            {
                _storytellerBunny = displayer.GetFeatureBunny(QuestBunnyType.Storyteller);
            });

            PreLoadAlbumCoverAssets();

            SetMainUIVisibilitySignal.Dispatch(new SetMainUIVisibilitySignalContext(false, false, false));

            if (_storytellerBunny != null && _storytellerBunny.IsBunnyVisible)
            {
                bool isImmediate = ParamStickerAlbumViewRequestContext.ShowImmediate;

                CameraService.MoveCameraToPosition.Dispatch(new MoveCameraData()
                {
                    Rotation = _storytellerBunny.DefaultCameraRotation,
                    WorldPosition = _storytellerBunny.DefaultCameraPosition,
#if UNITY_EDITOR
                    Immediate = ParamStickerAlbumViewRequestContext.ShowImmediate,
#else
                    Immediate = isImmediate
#endif
                });

                if (isImmediate)
                {
                    SFXManager.Play("StickerBookOpenBag", 1.0f);
                    OpenStorytellerBag();
                    CameraService.ForceInteractionDisabled.Dispatch();
                }
                else
                {
                    SFXManager.Play("StickerBookOpenBag");
                    CameraService.MoveCameraFinished.AddOnce(OpenStorytellerBag);
                }
            }
            else
            {
                _storytellerBunny = null;
                BringUpStorybookUI();
            }
        }

        private void PreLoadAlbumCoverAssets()
        {
            StickerBookModel.Map.VisibleAlbums.ForEach(album => {
                StickerBookAssetProvider.PrewarmAlbumBundle(album.Definition.AlbumId);
            });
        }

        private void OpenStorytellerBag()
        {
            _storytellerBunny.BunnyActivated += BringUpStorybookUI;

            _storytellerBunny.Activate();
        }

        private void BringUpStorybookUI()
        {
            if (_storytellerBunny != null)
            {
                _storytellerBunny.BunnyActivated -= BringUpStorybookUI;
            }

            StickerAlbumSelectionClosed.AddListener(StorybookUIClosed);

            string showAlbumId = ParamStickerAlbumViewRequestContext.ShowAlbumId;
            string indicateAlbumId = ParamStickerAlbumViewRequestContext.IndicateAlbumId;

            StickerBookOpenAlbumContext albumContext = null;
            bool isDirectOpenAlbumMode = false;
            string ftueFirstAppearanceAlbumId = string.Empty;

            if (showAlbumId.IsNullOrEmpty() == false)
            {
                // We specifically requested to show a certain album
                isDirectOpenAlbumMode = true;
                albumContext = new StickerBookOpenAlbumContext(showAlbumId, ParamStickerAlbumViewRequestContext.StickerBookOpenAlbumTriggerType);
            }
            else if (indicateAlbumId.IsNullOrEmpty() == false)
            {
                // We specifically requested to indicate a certain album
                ftueFirstAppearanceAlbumId = indicateAlbumId;
            }
            else if (StickerBookService.IsFTUE)
            {
                // If ftue is on, indicate an album
                ftueFirstAppearanceAlbumId = StickerBookService.ActiveAlbumId;
            }
            else
            {
                // We just opened the album selection normally

                // if there are more than one visible albums, we don't want to directly open the last active album
                // instead we indicate the last active album and open the last opened album available
                bool isHasActiveAlbum = StickerBookService.ActiveAlbumId.IsNullOrEmpty() == false;

                if (StickerBookModel.Map.VisibleAlbumsCount > 1 || isHasActiveAlbum == false)
                {
                    indicateAlbumId  = isHasActiveAlbum ? 
                        StickerBookService.ActiveAlbumId :
                        StickerBookModel.Map.VisibleAlbums.Last().Definition.AlbumId;
                }
                else
                {
                    showAlbumId = StickerBookService.ActiveAlbumId;
                }
                
                if (showAlbumId.IsNullOrEmpty() == false)
                {
                    isDirectOpenAlbumMode = true;
                    albumContext = new StickerBookOpenAlbumContext(showAlbumId, ParamStickerAlbumViewRequestContext.StickerBookOpenAlbumTriggerType);
                }
                else if (indicateAlbumId.IsNullOrEmpty() == false)
                {
                    ftueFirstAppearanceAlbumId = indicateAlbumId;
                }
            }

            if (isDirectOpenAlbumMode && albumContext != null)
            {
                // Directly open an album
                StickerBookAssetProvider.GetAlbumBookAssets(showAlbumId).Then(albumAsset => {
                    OpenUIPanelSignal.Dispatch(UIPanelType.StickerAlbumUI, albumContext);
                }).Catch(ex => {
                    OpenUIPanelSignal.Dispatch(UIPanelType.StickerInventoryUI, null);
                });
            } 
            else 
            {
                // Open album selection
                OpenUIPanelSignal.Dispatch(UIPanelType.StickerInventoryUI, ftueFirstAppearanceAlbumId);
            }
        }

        private void StorybookUIClosed(bool immediate)
        {
            if (_storytellerBunny != null)
            {
                _storytellerBunny.Deactivate(immediate);

                if (immediate)
                {
                    ResetCamera(true);
                    GetWinningResources();
                }
                else
                {
                    DelayedDispatcher.Dispatch(
                        () => {
                            ResetCamera();
                            GetWinningResources();
                        },
                        CAMERA_DEFAULT_DELAY);
                }

                StickerAlbumSelectionClosed.RemoveListener(StorybookUIClosed);
            }
            else
            {
                ResetUIVisibility();
                GetWinningResources();

                StickerAlbumSelectionClosed.RemoveListener(StorybookUIClosed);
            }
        }

        private void GetWinningResources(){
            CheckNewCops();
            if(!BKResource.IsNullOrZero (StickerBookModel.GainedResource)){
                GainRewardFromStoryTeller.Dispatch(StickerBookModel.GainedResource);
                StickerBookModel.GainedResource = BKResource.Zero;
            }
        }

        private void CheckNewCops(){
            if(!StickerBookModel.CopsPositions.IsNullOrEmpty()){
                var copsPositions = new List<byte>( StickerBookModel.CopsPositions );
                DispatchMultiplePoliceToTiles.Dispatch( copsPositions);                        
                StickerBookModel.CopsPositions.Clear();               
            }
        }

        private void ResetCamera(bool immediate = false)
        {
            if (immediate)
            {
                CameraService.ResetCameraToDefaultPositionImmediate.Dispatch();
                CameraService.ForceInteractionEnabled.Dispatch();
                ResetUIVisibility();
            }
            else
            {
                CameraService.ResetCameraToDefaultFinished.AddOnce(ResetUIVisibility);
                CameraService.ResetCameraToDefaultPositionAndFOV.Dispatch();
            }
        }

        private void ResetUIVisibility()
        {
            SetMainUIVisibilitySignal.Dispatch(new SetMainUIVisibilitySignalContext(true, true, true));
        }
    }
}
