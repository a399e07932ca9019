using BoardKings.Utils;
using BoardKings.Utils.GUI;
using MideRel.Extensions;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using UnityEngine;

namespace BoardKings.StickerSystem
{
    /// <summary>
    /// The panel of a won sticker pack (UIPanelType.StickerRewardUI, opened by StickerPacksRewardCommand with a StickerPackRewardContext):
    /// a tap on the closed pack opens it and shows its stickers, a tap on the collect button closes the panel.
    /// </summary>
    public class StickerRewardUIView : View, IUIPanel
    {
        [SerializeField]
        private GameObject _pack;

        [SerializeField]
        private GameObject _collectButton;

        [SerializeField]
        private Transform _stickersHolder;

        [SerializeField]
        private PackRewardStickerController _stickerPrefab;

        public readonly Signal<StickerPackRewardContext> OnOpenSignal = new Signal<StickerPackRewardContext>();
        public readonly Signal OnPackOpenedSignal = new Signal();
        public readonly Signal OnCloseSignal = new Signal();

        public void Open(object context)
        {
            gameObject.SafeSetActive(true);
            _pack.SafeSetActive(true);
            _collectButton.SafeSetActive(false);
            _stickersHolder.ClearChildren();
            OnOpenSignal.Dispatch(context as StickerPackRewardContext);
        }

        public void Close(object context)
        {
            OnCloseSignal.Dispatch();
        }

        // the closed pack's button
        public void OnPackClicked()
        {
            _pack.SafeSetActive(false);
            OnPackOpenedSignal.Dispatch();
            _collectButton.SafeSetActive(true);
        }

        // the collect button
        public void OnCollectClicked()
        {
            Close(null);
        }

        public PackRewardStickerController AddSticker(string stickerId)
        {
            PackRewardStickerController sticker = Instantiate(_stickerPrefab, _stickersHolder, false);
            sticker.name = stickerId;
            return sticker;
        }
    }
}
