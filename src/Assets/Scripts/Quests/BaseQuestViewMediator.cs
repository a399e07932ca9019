/*
 * Connects a quest bubble view to the rest of the game through signals. After injection it gives
 * the view the UI canvas. It relays view opens so other quest bubbles close, closes the bubble on
 * a back-panel click, and resyncs the bubble's position whenever the game camera moves. Subclasses
 * supply the concrete view and may react to buy clicks. Because the mediator is reused through a
 * fast pool, listeners are added and removed on instantiate and destroy, and the view is reset on
 * its way back.
 */
using BoardKings.Audio.SFX;
using BoardKings.GameCamera;
using BoardKings.GUI.Signals;
using BoardKings.GUI.UICanvas;
using BoardKings.Quests.Signals;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace BoardKings.Quests
{
    public abstract class BaseQuestViewMediator : Mediator, IFastPoolItem
    {
        [Inject]
        public IMainUICanvas MainUiCanvas { get; private set; }

        [Inject]
        public ISFXManager SFXManager { get; set; }

        [Inject]
        public IGameCameraService GameCameraService { get; private set; }

        [Inject]
        public QuestViewOpenedSignal QuestViewOpenedSignal { get; set; }
        [Inject]
        public BackPanelViewClickSignal BackPanelViewClickSignal { get; set; }

        protected abstract BaseQuestView MediatedBaseQuestView { get; }

        /// <summary>
        /// Runs after injection, so MainUiCanvas is set before the view syncs its first position.
        /// Subclasses extend it through InternalInitialize.
        /// </summary>
        [PostConstruct]
        public void Initalize()
        {
            MediatedBaseQuestView.Initialize(MainUiCanvas);
            InternalInitialize();
        }

        /// <summary>
        /// Every listener added here has a matching RemoveListener in OnRemove; keep the two lists
        /// in step.
        /// </summary>
        public override void OnRegister()
        {
            MediatedBaseQuestView.QuestBuyClickSignal.AddListener(OnRequestQuestBuyClick);
            MediatedBaseQuestView.OnQuestViewOpen.AddListener(OnViewOpened);
            QuestViewOpenedSignal.AddListener(CloseViewOnOtherViewOpened);
            BackPanelViewClickSignal.AddListener(CloseView);
            GameCameraService.CameraPositionUpdated.AddListener(SyncViewPosition);
        }

        private void SyncViewPosition()
        {
            MediatedBaseQuestView.SyncQuestCanvasPosition();
        }

        private void OnViewOpened()
        {
            // Broadcast to all quest mediators. Each one that receives another mediator's view
            // closes its own bubble, so only the newest stays open.
            QuestViewOpenedSignal.Dispatch(MediatedBaseQuestView);
            SFXManager.Play("OpenQuest", false);
        }

        private void CloseViewOnOtherViewOpened(BaseQuestView openedView)
        {
            // Reference check so the view that just opened is not closed by its own broadcast.
            if (openedView == MediatedBaseQuestView)
            {
                return;
            }

            MediatedBaseQuestView.CloseBubble();
        }

        /// <summary>
        /// The click position is unused. The early return keeps the close sound from playing when
        /// nothing is open.
        /// </summary>
        private void CloseView(Vector2 position)
        {
            if (!MediatedBaseQuestView.IsOpen)
            {
                return;
            }
            SFXManager.Play("CloseQuest", false);

            MediatedBaseQuestView.CloseBubble();
        }

        protected virtual void OnRequestQuestBuyClick()
        {
        }

        protected virtual void InternalInitialize()
        {

        }

        public override void OnRemove()
        {
            MediatedBaseQuestView.QuestBuyClickSignal.RemoveListener(OnRequestQuestBuyClick);
            MediatedBaseQuestView.OnQuestViewOpen.RemoveListener(OnViewOpened);
            QuestViewOpenedSignal.RemoveListener(CloseViewOnOtherViewOpened);
            BackPanelViewClickSignal.RemoveListener(CloseView);
            GameCameraService.CameraPositionUpdated.RemoveListener(SyncViewPosition);
        }

        /// <summary>
        /// Pool hooks: on take, listeners are re-added and the bubble is snapped closed; on return,
        /// listeners are removed before the view is reset.
        /// </summary>
        public virtual void OnFastInstantiate()
        {
            OnRegister();
            MediatedBaseQuestView.OnInstatiate();
        }

        public virtual void OnFastDestroy()
        {
            OnRemove();
            MediatedBaseQuestView.Reset();
        }
    }
}
