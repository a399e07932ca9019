/*
 * Controls one background section built from several sprite renderers. It tints every renderer at
 * once and pushes the whole section back in depth. It also switches the two side renderers, at
 * indexes 1 and 2, between a fade sprite and a solid sprite. The left fade is mirrored by flipping
 * its x scale.
 */
using UnityEngine;

namespace BoardKings.Platformer.Progression
{
    public class PlatformerBGSection : MonoBehaviour
    {
        [SerializeField] private SpriteRenderer[] _sprites;

        [SerializeField] private Sprite _fadeSprite;
        [SerializeField] private Sprite _solidSprite;

        [SerializeField] private Vector2 _fadeImageScale;
        [SerializeField] private Vector2 _solidImageScale;

        private const float ORDER_MULTIPLIER = 0.5f;
        private const int LEFT_FADE_BG_INDEX = 1;
        private const int RIGHT_FADE_BG_INDEX = 2;

        public void SetColor(Color color)
        {
            foreach (var sprite in _sprites)
            {
                sprite.color = color;
            }
        }

        public void SetOrder(int index)
        {
            // Adds to the current z instead of setting it, so repeated calls stack; index 4 moves
            // the section 2 units deeper.
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, transform.localPosition.z + index * ORDER_MULTIPLIER);
        }

        /// <summary>
        /// A null value, or an array whose length is not exactly three, gives fades on both sides.
        /// True makes the left side solid, and false makes the right side solid.
        /// </summary>
        public void SetEnabled(bool? isFirst)
        {
            if (!isFirst.HasValue || _sprites.Length != 3)
            {
                SetToFadeImage(_sprites[LEFT_FADE_BG_INDEX], -1);
                SetToFadeImage(_sprites[RIGHT_FADE_BG_INDEX], 1);
            }
            else if (isFirst.Value)
            {
                SetToSolidImage(_sprites[LEFT_FADE_BG_INDEX]);
                SetToFadeImage(_sprites[RIGHT_FADE_BG_INDEX], 1);
            }
            else
            {
                SetToFadeImage(_sprites[LEFT_FADE_BG_INDEX], -1);
                SetToSolidImage(_sprites[RIGHT_FADE_BG_INDEX]);
            }
        }

        private void SetToFadeImage(SpriteRenderer spriteRenderer, int sideMultiplier)
        {
            spriteRenderer.sprite = _fadeSprite;
            // A multiplier of -1 negates the x scale, mirroring the fade so it points the other
            // way. The existing z scale is kept.
            spriteRenderer.transform.localScale = new Vector3(_fadeImageScale.x * sideMultiplier, _fadeImageScale.y, spriteRenderer.transform.localScale.z);
        }

        private void SetToSolidImage(SpriteRenderer spriteRenderer)
        {
            spriteRenderer.sprite = _solidSprite;
            spriteRenderer.transform.localScale = new Vector3(_solidImageScale.x, _solidImageScale.y, spriteRenderer.transform.localScale.z);
        }
    }
}
