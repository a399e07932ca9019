/*
 * Hands the render camera, touch image and its holder to other code through the
 * IStickerScratchCamera interface.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Stickerbook.UI
{
    /// <summary>
    /// The camera and touchImage for drawning touch in scratch UI.
    /// </summary>
    public class StickerScratchCamera : MonoBehaviour, IStickerScratchCamera
    {
        /// <summary>
        /// Nothing here assigns these fields, so their values come from the inspector, and the
        /// properties only read them.
        /// </summary>
        [SerializeField] private Camera _rtCamera;
        [SerializeField] private Image _touchImage;
        [SerializeField] private RectTransform _touchImageHolder;

        public Camera RtCamera
        {
            get { return _rtCamera; }
        }

        public Image TouchImage
        {
            get { return _touchImage; }
        }

        public RectTransform TouchImageHolder
        {
            get { return _touchImageHolder; }
        }
    }
}
