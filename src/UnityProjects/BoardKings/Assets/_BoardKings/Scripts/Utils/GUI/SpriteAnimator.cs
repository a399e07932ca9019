/*
 * While enabled, cycles an Image through a sprite sequence at a fixed interval, resizing the image
 * to each sprite's native size.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.UI
{
    public class SpriteAnimator : MonoBehaviour
    {
        [SerializeField]
        private Image _image;

        private int _index;
        
        [SerializeField]
        private Sprite[] _spriteSequence = new Sprite[2];
        [SerializeField]
        private float _flipTime = 1f;
        
        private void OnEnable()
        {
            StartCoroutine(FlipEmRoutine());
        }

        private IEnumerator FlipEmRoutine()
        {
            // The interval is read once when the routine starts, so a change to _flipTime applies
            // from the next OnEnable.
            WaitForSeconds waiter = new WaitForSeconds(_flipTime);

            while (true)
            {
                yield return waiter;

                Flip();
            }
        }

        private void Flip()
        {
            // The modulo wraps the index, so with two sprites it alternates 0, 1, 0.
            int nextId = (_index + 1) % _spriteSequence.Length;

            // At an empty slot the index does not advance, so later ticks keep landing on the same
            // slot and the sprite stays unchanged.
            if (_spriteSequence[nextId] == null)
            {
                return;
            }
            
            _image.sprite = _spriteSequence[nextId];
            _image.SetNativeSize();
            _index = nextId;
        }
    }
}
