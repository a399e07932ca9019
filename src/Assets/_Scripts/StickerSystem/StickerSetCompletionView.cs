/*
 * Shows a sticker set's logo once its bundle promise resolves, keeping the loader visible and the
 * logo hidden until then.
 */
using BoardKings.Utils;
using MideRel.Extensions;
using RSG;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.StickerSystem
{
    public class StickerSetCompletionView : BaseStickerCompletionView<StickerSetCompleteUIContext>
    {

        [SerializeField]
        private Image _setLogo;

        [SerializeField]
        private GameObject _loader;

        public void LoadAssets(IPromise<StickerSetBundle> bundlePromise)
        {
            _loader.SafeSetActive(true);
            _setLogo.enabled = false;
            bundlePromise.Then(SetVisuals);
        }

        private void SetVisuals(StickerSetBundle bundle)
        {
            // A null bundle or missing logo returns early, leaving the loader showing and the logo
            // hidden.
            if (bundle == null || bundle.SetLogo.IsNull())
            {
                return;
            }
            _setLogo.sprite = bundle.SetLogo;
            _setLogo.enabled = true;
            _loader.SafeSetActive(false);
        }

    }
}
