/*
 * Renders an object through a dedicated camera into an offscreen render texture and turns the
 * middle of that image into a Sprite. CreateAvatar moves the object onto the pivot, enables the
 * camera only around one manual Render call, copies the area inside the margins into a new
 * Texture2D, then clears the camera target and disables it again. The render texture is built on
 * the first call and kept in a field, so its size follows the serialized values at that moment.
 */
using UnityEngine;

namespace BoardKings.Utils.SpritePhotoBooth
{
    public class SpritePhotoBooth : MonoBehaviour, ISpritePhotoBooth
    {
        [Tooltip("Margin to crop from the taken photo, when creating the sprite")]
        [SerializeField]
        private int _verticalMargin;

        [Tooltip("Camera that is used to create the avatars")]
        [SerializeField]
        private Camera _avatarCamera;
        
        [Tooltip("Pivot to place the object we photo at")]
        [SerializeField]
        private Transform _photographedObjectPivot;
        
        private RenderTexture _renderTexture;
        
        [SerializeField]
        private TextureFormat TextureFormat = TextureFormat.RGBAFloat;

        [SerializeField]
        private int _avatarBitDepth = 24;
        
        [SerializeField]
        private int _avatarWidth = 400;

        [SerializeField]
        private int _avatarHeight = 400;

        [Tooltip("Margin to crop from the taken photo, when creating the sprite")]
        [SerializeField]
        private int _horizontalMargin = 10;

        public Sprite CreateAvatar(Transform objectTransform)
        {
            _avatarCamera.enabled = true;
            
            // With the defaults (400 wide, horizontal margin 10, vertical margin 0), the texture
            // is 420 by 400 pixels.
            int renderTextureWidth = _avatarWidth + _horizontalMargin * 2;
            int renderTextureHeight = _avatarHeight + _verticalMargin * 2;
            
            // Starting the read at the margins crops that border off, and ReadPixels writes the
            // area at the new texture's origin.
            Rect rectReadPicture = new Rect(_horizontalMargin, _verticalMargin, _avatarWidth, _avatarHeight);
            
            Rect rectCreateSprite = new Rect(0, 0, _avatarWidth, _avatarHeight);

            // Made only once, so changing width, height or margins after the first avatar does not
            // resize it.
            if (_renderTexture == null)
            {
                _renderTexture = new RenderTexture(renderTextureWidth, renderTextureHeight, _avatarBitDepth);

                _renderTexture.antiAliasing = 1;
            }

            // Overwrites the object's own position and rotation with the pivot's so it sits where
            // the camera frames it.
            objectTransform.position = _photographedObjectPivot.position;
            objectTransform.rotation = _photographedObjectPivot.rotation;

            // Render the image
            _avatarCamera.targetTexture = _renderTexture;
            _avatarCamera.Render();

            Texture2D avatar = new Texture2D(_avatarWidth, _avatarHeight, TextureFormat, false);

            RenderTexture.active = _renderTexture;

            // Read pixels will read from the currently active render texture
            avatar.ReadPixels(rectReadPicture, 0, 0);
            avatar.Apply();

            // Clearing both leaves later reads and this camera's rendering off the avatar texture.
            RenderTexture.active = null;
            _avatarCamera.targetTexture = null;

            _renderTexture.Release();

            // Form a sprite from the Texture
            Sprite avatarSprite =  Sprite.Create(avatar,
                                            rectCreateSprite,
                                            Vector2.down);

            _avatarCamera.enabled = false;

            return avatarSprite;
        }
        
        /// <summary>
        /// Keeps the camera from rendering every frame, so it draws only through CreateAvatar's
        /// manual Render.
        /// </summary>
        private void Awake()
        {
            _avatarCamera.enabled = false;
        }
    }
}
