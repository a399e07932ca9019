/*
 * Shows a photo slot with a loader until its sprite promise resolves. A non-null sprite hides the
 * loader and shows the image, while a null sprite leaves the loader visible.
 */
using RSG;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.QuestMenuPanel
{
    public class QuestMenuPhotoItem : MonoBehaviour
    {
        [SerializeField] private Image _photoImage;
        [SerializeField] private GameObject _photoLoader;

        /// <summary>
        /// Setting Sprite directly bypasses the loader and does not activate the image object.
        /// </summary>
        public Sprite Sprite
        {
            get { return _photoImage.sprite; }
            set { _photoImage.sprite = value; }
        }

        public void Initialize(IPromise<Sprite> spritePromise)
        {
            _photoLoader.SetActive(true);
            SetupSpritePromise(spritePromise, _photoLoader, _photoImage);
        }

        private void SetupSpritePromise(IPromise<Sprite> spritePromise, GameObject loader, Image image)
        {
            spritePromise.Then(sprite =>
            {
                if (sprite == null)
                {
                    return;
                }

                loader.SetActive(false);
                image.sprite = sprite;
                image.gameObject.SetActive(true);
            });
        }
    }
}
