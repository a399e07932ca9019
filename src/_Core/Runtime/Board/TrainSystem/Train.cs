/*
 * Drives the train model: visibility through its GameObject's active flag, position through the
 * cached transform, and the smoke and animator state for moving forward, moving in reverse or
 * standing idle.
 */
using UnityEngine;

namespace BoardKings.TrainSystem
{
    public class Train : CachedTransformMonoBehaviour
    {
        [SerializeField]
        private ParticleSystem _trainSmokeFront;

        [SerializeField]
        private ParticleSystem _trainSmokeRear;

        [SerializeField]
        private Animator _animator;

        public bool IsVisible
        {
            get
            {
                return gameObject.activeSelf;
            }
            set
            {
                gameObject.SetActive(value);
            }
        }

        public Vector3 WorldPosition
        {
            get
            {
                return CachedTransform.position;
            }
            set
            {
                CachedTransform.position = value;
            }
        }

        /// <summary>
        /// Only the smoke object at the leading end stays active, and the other emitter is stopped
        /// before this one plays, so one smoke trail shows at a time.
        /// </summary>
        public void PlayForwardAnimation()
        {
            _trainSmokeFront.gameObject.SetActive(true);
            _trainSmokeRear.gameObject.SetActive(false);
            _animator.enabled = true;
            _trainSmokeRear.Stop();
            _trainSmokeFront.Play();
        }

        public void PlayReverseAnimation()
        {
            _trainSmokeFront.gameObject.SetActive(false);
            _trainSmokeRear.gameObject.SetActive(true);
            _animator.enabled = true;
            _trainSmokeFront.Stop();
            _trainSmokeRear.Play();
        }

        /// <summary>
        /// Stops the animator and both emitters, but leaves the smoke objects' active flags as the
        /// last Play call set them.
        /// </summary>
        public void Idle()
        {
            _animator.enabled = false;
            _trainSmokeRear.Stop();
            _trainSmokeFront.Stop();
        }
    }
}
