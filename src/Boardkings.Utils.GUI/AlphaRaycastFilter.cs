/*
 * Limits UI raycast hits to the opaque pixels of an Image's sprite texture. Unity calls
 * IsRaycastLocationValid for each hit, and a point counts only where the texture's alpha at that
 * spot is above zero.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Utils.GUI
{
    public class AlphaRaycastFilter : MonoBehaviour, ICanvasRaycastFilter
    {
        #pragma warning disable 0649
        
        [SerializeField]
        private RectTransform _rectTransform;

        [SerializeField]
        private Image _image;

        public bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
        {
            Vector2 localCursor;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(_rectTransform, screenPoint, eventCamera, out localCursor);
            // Shifting by rect.min and dividing by the rect's size maps the rect to 0..1. A
            // 200x100 rect hit at (50, 25) from its corner maps to (0.25, 0.25), which is texel
            // (128, 64) on a 512x256 texture.
            localCursor -= _rectTransform.rect.min;
            localCursor[0] /= _rectTransform.rect.width;
            localCursor[1] /= _rectTransform.rect.height;

            var texture = _image.sprite.texture;
            var pixelWidth  = (int)(localCursor.x * texture.width);
            var pixelHeight = (int)(localCursor.y * texture.height); 
            var pixelIsOutOfTexture = (pixelWidth >= texture.width) || (pixelHeight >= texture.height) || (pixelWidth < 0) || (pixelHeight < 0);
            
            if (pixelIsOutOfTexture)
            {
                return false;
            }
            // GetPixel requires the texture to be readable.
            var pixel = texture.GetPixel(pixelWidth, pixelHeight);

            return pixel.a > 0.0f;
        }
    }
}
