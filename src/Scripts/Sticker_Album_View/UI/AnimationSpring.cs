/*
 * Plays short Y-scale squash tweens on two transforms with DOTween and keeps their scales
 * restorable: OnEnable records both local scales and OnDisable restores them through ResetSize.
 */
using DG.Tweening;
using UnityEngine;

namespace BoardKings.Stickerbook.UI
{
    public class AnimationSpring : MonoBehaviour
    {
        [SerializeField]
        private Transform startAnimationObject;
        [SerializeField]
        private Transform endAnimationObject;

        private Vector3 scaleStartObject;
        private Vector3 scaleEndObject;

        public void StartAnimation(object id)
        {
            Animate(startAnimationObject, 0.65f, 0.1f, id);
        }

        public void EndAnimation(object id)
        {
            Animate(endAnimationObject, 0.5f, 0.1f, id);
        }

        private void Animate(Transform obj, float value, float time, object id)
        {
            // Two Yoyo loops go to the target and back, 0.2 seconds in total; the id lets callers
            // find or kill the tween.
            obj.DOScaleY(value, time).SetLoops(2, LoopType.Yoyo).SetId(id);
        }

        private void OnEnable()
        {
			scaleStartObject = startAnimationObject.localScale;
			scaleEndObject = endAnimationObject.localScale;
        }

        private void OnDisable()
        {
            ResetSize();
        }

        public void ResetSize()
        {
			// Uses the scales stored by OnEnable; called before the first enable, both are zero
			// vectors.
			startAnimationObject.localScale = scaleStartObject;
			endAnimationObject.localScale = scaleEndObject;
        }
    }
}
