/*
 * Bridges the layout mini game view to the rest of the game. It registers itself with the display
 * manager as the ILayoutGameDisplayer and forwards initialization, not-available setup, disposal
 * and the reward signals to LayoutGameView. It also wraps a single play in a promise. While a play
 * runs it moves the UI and 3D effects cameras onto the alternative UI layer, disables input on the
 * main canvas, hides the dice and turns shadow recording on; the view's completion callback
 * reverses these steps and then resolves the promise.
 */
using UnityEngine;
using BoardKings.Game.DisplayManager;
using BoardKings.Utils.StrangeIOC;
using BoardKings.GUI.UICanvas;
using BoardKings.GameCamera;
using BoardKings.ResourcesIndication;
using BoardKings.LayoutGame.Signals;
using BoardKings.EffectCamera;
using MiniGames;
using BoardKings.Dice;
using RSG;
using strange.extensions.signal.impl;

namespace BoardKings.LayoutGame
{
    public class LayoutGameMediator : BaseMediator<LayoutGameView>, ILayoutGameDisplayer, IDisplayBorrower
    {
        /// <summary>
        /// These hold bit masks from LayerMask.GetMask, not layer indices. They are static, so
        /// every mediator shares them, and they stay zero until OnRegister has run, which SwitchUI
        /// relies on.
        /// </summary>
        private static int AlternativeUILayer;

        private static int UILayer;
        private static int EffectsLayer;

        #region Injections

        [Inject]
        public IDisplayManager DisplayManager { get; private set; }

        [Inject]
        public IRootCameraController CameraController { get; private set; }

        [Inject]
        public IResourcesIndicationService ResourcesIndicationService { get; private set; }

        [Inject]
        public IMainUICanvas MainUICanvas { get; private set; }

        [Inject]
        public LayoutGameOperationDoneSignal LayoutGameOperationDoneSignal { get; private set; }

        [Inject]
        public ShadowRecordSignal ShadowRecordSignal { get; private set; }

        #endregion //Injections

        #region ILayoutGameDisplayer implementaion
        /// <summary>
        /// These pass straight through to the view's flow manager, so listeners the service adds
        /// attach directly to the mini game's own signals.
        /// </summary>
        public Signal<Transform> OnPrepareForReward => MediatedView.OnPrepareForReward;
        public Signal<Transform> OnGameFinishedReward => MediatedView.OnGameFinishedReward;

        #endregion //ILayoutGameDisplayer implementaion

        /// <summary>
        /// Registering here is what lets services reach this mediator through
        /// DisplayManager.UseDisplayer&lt;ILayoutGameDisplayer&gt;.
        /// </summary>
        public override void OnRegister()
        {
            DisplayManager.RegisterDisplayer<ILayoutGameDisplayer>(this);

            AlternativeUILayer = LayerMask.GetMask("AlternativeUI");
            UILayer = LayerMask.GetMask("UI");
            EffectsLayer = LayerMask.GetMask("Inventory3DItem");
        }

        #region Public Methods

        public void Dispose()
        {
            MediatedView.Dispose();
        }

        public MiniGameDataValues Initialize(LayoutGameData data, MiniGameExportData layoutGameAsset, ILayoutGameUIDispalyer ui, bool ownBoard)
        {
            return MediatedView.Initialize(data, layoutGameAsset, CameraController, ui, ownBoard);
        }

        public void SetUpNotAvailableState(MiniGameExportData layoutGameAsset)
        {
            MediatedView.SetUpNotAvailableState(layoutGameAsset.NotAvailableState);
        }

        /// <summary>
        /// Returns a promise that resolves only when the view reports the mini game finished.
        /// Shadow recording is switched on with float.MaxValue before the play and off with 0
        /// afterwards. The done signal and the promise resolution both come before that final
        /// shadow dispatch.
        /// </summary>
        public IPromise StartGameOperation()
        {
            var donePromise = new Promise();

            ShadowRecordSignal.Dispatch(true, float.MaxValue);

            DisplayManager.UseDisplayer<ILayoutGameUIDispalyer>(this, (ILayoutGameUIDispalyer ui) =>
            {
                SwitchUI(ui, true);
            });

            DisplayManager.UseDisplayer<IDiceDisplayer>(this, (IDiceDisplayer ui) =>
            {
                ui.HideAllDice();
            });

            MediatedView.StartGameOperation(() =>
            {
                DisplayManager.UseDisplayer<ILayoutGameUIDispalyer>(this, (ILayoutGameUIDispalyer ui) =>
                {
                    SwitchUI(ui, false);
                });

                LayoutGameOperationDoneSignal.Dispatch();

                donePromise.Resolve();

                ShadowRecordSignal.Dispatch(false, 0);
            });

            return donePromise;
        }

        #endregion //Public Methods

        #region Private methods

        /// <summary>
        /// With state true, both cameras render only the AlternativeUI mask, the resource indicator
        /// moves to its alternative layer, bubbles stop being interactable and every
        /// GraphicRaycaster on the main canvas is disabled so the regular UI ignores input. With
        /// state false, the UI camera gets the UI mask back, the effects camera gets the
        /// Inventory3DItem mask, and the raycasters are re-enabled.
        /// </summary>
        private void SwitchUI(ILayoutGameUIDispalyer ui, bool state)
        {
            ui.SetUILayer(state);
            ui.SetBubbleInteractable(!state);
            ResourcesIndicationService.SetAlternativeLayerSignal.Dispatch(state);

               
            CameraController.MainUICamera.cullingMask = state ? AlternativeUILayer : UILayer;
            CameraController.Camera3DEffects.cullingMask = state ? AlternativeUILayer : EffectsLayer;

            for (int i = 0; i < MainUICanvas.GraphicRaycasters.Length; i++)
            {
                MainUICanvas.GraphicRaycasters[i].enabled = !state;
            }
        }

        #endregion //Private methods
    }
}
