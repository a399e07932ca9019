/*
 * Mediates the sticker set completion panel. On open it stores the context as both rewards and
 * exit promise, sets up sounds, activates the view and announces the panel as opened; when the
 * context names a set it asks the view to load that set's album assets. On close it announces the
 * panel closed and publishes a set-complete exit event. Resource updates always reach the base
 * with deltaUpdate true.
 */
using BoardKings.Types;
using BoardKings.Utils.GUI;
using MideRel.Extensions;
using RSG;
using Object = System.Object;

namespace BoardKings.StickerSystem
{
    public class StickerSetCompletionMediator : BaseStickerCompletionMediator<StickerSetCompletionView, StickerSetCompleteUIContext>
    {

        [Inject]
        public IStickerBookAssetProvider StickerBookAssetProvider{ get; private set; }

        protected override void OnOpenRequested(StickerSetCompleteUIContext context)
        {
            base.OnOpenRequested(context);
            _rewards = context;
            _exitPromise = context.ExitPromise;
            MediatedView.InitializeSounds(SFXManager);
            MediatedView.SetActiveState(true);
            UIPanelOpenedSignal.Dispatch(UIPanelType.StickerSetCompletedUI);
            // With no set id the panel opens without loading set assets.
            if (context.SetId.IsNullOrEmpty())
            {
                return;
            }
            MediatedView.LoadAssets(StickerBookAssetProvider.GetAlbumSetSpecific(context.SetId));
        }

        public override void OnCloseRequested()
        {
            base.OnCloseRequested();
            UIPanelClosedSignal.Dispatch(UIPanelType.StickerSetCompletedUI);
            BKEventService.PublishEvent(BKEventType.StickerSetCompleteExit);
        }

        protected override void NotifyResourceUpdate(BoardKings.Economy.BKResource prize, bool deltaUpdate = false)
        {
            // The caller's deltaUpdate is ignored; every update is passed on as a delta.
            base.NotifyResourceUpdate(prize, true);
        }

    }
}
