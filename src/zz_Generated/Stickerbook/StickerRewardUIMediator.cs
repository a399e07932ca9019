/*
 * The context from the open signal is kept and used by the next two signals, so the view must open
 * before the pack opens or the panel closes; closing clears it. Opening the pack adds one sticker
 * view per id, filled from the book model, with the image set once its asset promise resolves.
 * Closing hides the view, reports the panel closed, and then resolves the context's exit promise.
 */
using BoardKings.GUI.StickerBook.Model;
using BoardKings.StickerSystem.Services;
using BoardKings.Utils.GUI;
using BoardKings.Utils.StrangeIOC;

namespace BoardKings.StickerSystem
{
    /// <summary>
    /// The won pack's panel: the opened pack shows its stickers as the book holds them (the response's packs are in the book already:
    /// StickerResponseHandler), the collect marks them seen in the pack and ends the panel's step of StickerPacksRewardCommand.
    /// </summary>
    public class StickerRewardUIMediator : BaseMediator<StickerRewardUIView>
    {
        [Inject] public IStickerBookModel StickerBookModel { get; private set; }
        [Inject] public IStickerBookUpdater StickerBookUpdater { get; private set; }
        [Inject] public IStickerBookAssetProvider StickerBookAssetProvider { get; private set; }
        [Inject] public UIPanelOpenedSignal UIPanelOpenedSignal { get; private set; }
        [Inject] public UIPanelClosedSignal UIPanelClosedSignal { get; private set; }

        private StickerPackRewardContext _context;

        public override void OnRegister()
        {
            base.OnRegister();
            MediatedView.OnOpenSignal.AddListener(OnOpenRequested);
            MediatedView.OnPackOpenedSignal.AddListener(OnPackOpened);
            MediatedView.OnCloseSignal.AddListener(OnCloseRequested);
        }

        public override void OnRemove()
        {
            MediatedView.OnOpenSignal.RemoveListener(OnOpenRequested);
            MediatedView.OnPackOpenedSignal.RemoveListener(OnPackOpened);
            MediatedView.OnCloseSignal.RemoveListener(OnCloseRequested);
            base.OnRemove();
        }

        private void OnOpenRequested(StickerPackRewardContext context)
        {
            _context = context;
            UIPanelOpenedSignal.Dispatch(UIPanelType.StickerRewardUI);
        }

        private void OnPackOpened()
        {
            foreach (string stickerId in _context.StickerPack.StickerIds)
            {
                StickerViewModel sticker = StickerBookModel.Map.GetStickerById(stickerId);
                PackRewardStickerController view = MediatedView.AddSticker(stickerId);
                view.SetRarity(sticker.Definition.Rarity);
                view.SetIsNew(sticker.IsNew);
                // The image arrives asynchronously. Rarity and the new flag are set first, so a
                // sticker shows without its image until the promise resolves.
                StickerBookAssetProvider.GetStickerFlat(stickerId).Then(flat => view.SetImage(flat.FlatImage));
            }
        }

        private void OnCloseRequested()
        {
            // The stickers are marked viewed before the exit promise resolves and the reward flow
            // moves on.
            StickerBookUpdater.MarkStickersViewedInPack(_context.StickerPack.StickerIds);
            MediatedView.gameObject.SetActive(false);
            UIPanelClosedSignal.Dispatch(UIPanelType.StickerRewardUI);
            _context.ExitPromise.Resolve();
            _context = null;
        }
    }
}
