/*
 * Exposes the render camera, touch image and its holder for sticker scratching.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Stickerbook.UI
{
    public interface IStickerScratchCamera
    {
        Camera RtCamera { get;}
        Image TouchImage { get;}
        RectTransform TouchImageHolder { get; }
    }
}
