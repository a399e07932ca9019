/*
 * Moves the avatar along a row of tiles by setting local x to the tile index, one tile per jump
 * step. SetUpDefinition must run first, because it creates the model and the Animator that
 * SetSpeed and jumps use. Initialize supplies the starting tile, the step notifier and the SFX
 * manager. Jump runs a coroutine that, for each step, triggers the jump animation, notifies the
 * progress updator, and eases x from the previous tile to the next along the definition's move
 * curve. The finished-walking signal fires after all steps are done.
 */
using System.Collections;
using BoardKings.Audio.SFX;
using BoardKings.MissonQuest.Service;
using RSG;
using UnityEngine;

namespace BoardKings.Platformer
{
    public class PlatformerAvatar : MonoBehaviour
    {
        private static readonly int JumpHash = Animator.StringToHash("Jump");

        [SerializeField] private Transform _avatarPivot;
        [SerializeField] private Transform _indicationPivot;

        private PlatformerWorldAvatarDefinition _avatarDefinition;
        private Animator _animator;
        private bool _jump;
        private float _speed = 1;
        private Promise _walkPromise;
        private strange.extensions.signal.impl.Signal _finishedWalking = new strange.extensions.signal.impl.Signal();
        private IMissionVisualProgressUpdator _progressUpdator;
        private int _currentTileIndex;
        private ISFXManager _sfxManager;

        public Transform Pivot => _avatarPivot;

        public Transform IndicationPivot => _indicationPivot;

        /// <summary>
        /// World-space x distance between the avatar pivot and this root.
        /// </summary>
        public float PivotOffset => _avatarPivot.position.x - transform.position.x;
        public int CurrentTileIndex => _currentTileIndex;

        public strange.extensions.signal.impl.Signal OnFinishedWalking => _finishedWalking;
        
        /// <summary>
        /// Scaled by speed: a 0.5 s definition at speed 2 gives 0.25 s per step.
        /// </summary>
        private float StepDuration
        {
            get
            {
                return _avatarDefinition.StepDuration / _speed;
            }
        }

        public void SetUpDefinition(PlatformerWorldAvatarDefinition avatarDefinition)
        {
            _avatarDefinition = avatarDefinition;

            GameObject avatarObject = Instantiate(avatarDefinition.AvatarPrefab.gameObject, transform);

            _animator = avatarObject.GetComponent<Animator>();
        }
        
        public void Initialize(int tileIndex, IMissionVisualProgressUpdator progressUpdator, ISFXManager sfxManager)
        {
            _currentTileIndex = tileIndex;
            _progressUpdator = progressUpdator;
            _sfxManager = sfxManager;
        }

        public IPromise Jump(int steps)
        {
            // The returned promise resolves when the final step begins. With zero steps it never
            // resolves, yet the finished-walking signal still fires.
            var movePromise = new Promise();
            StartCoroutine(JumpRoutine(steps, movePromise));
            return movePromise;
        }

        public void SetSpeed(float speed)
        {
            _speed = speed;
            _animator.speed = speed;
        }

        private IEnumerator JumpRoutine(int steps, Promise movePromise)
        {
            for (int step = 0; step < steps; step++)
            {
                _animator.SetTrigger(JumpHash);
                NotifyStep();
                float previousTile = _currentTileIndex;
                _currentTileIndex++;
                // Resolved while the last step is still moving; OnFinishedWalking marks the real
                // end.
                if (step == steps - 1)
                {
                    movePromise.Resolve();
                }
                // Local x equals the tile index, one unit per tile. This snap is overwritten on
                // the next frames by the curve-driven position.
                MatchTilePosition(_currentTileIndex);
                _sfxManager.Play("ResourcesAdded1");
                float timePassed = 0;

                while (timePassed < StepDuration)
                {
                    var newValue = _avatarDefinition.MoveCurve.Evaluate (timePassed / StepDuration);
                    MatchTilePosition (previousTile + newValue);
                    timePassed += Time.deltaTime;
                    // Unity treats a yielded float as a one-frame wait; the value is not a delay.
                    yield return Time.deltaTime;
                }
                
                // Snaps onto the exact tile to remove curve and frame-time leftovers.
                MatchTilePosition(_currentTileIndex);
            }
            _finishedWalking.Dispatch();
        }

        private void MatchTilePosition(float tilePosition)
        {
            transform.localPosition = new Vector3(tilePosition, transform.localPosition.y, transform.localPosition.z);
        }

        /// <summary>
        /// Silently skips when there is no updator or it exposes no step signal.
        /// </summary>
        private void NotifyStep()
        {
            if (_progressUpdator == null || _progressUpdator.OnTileStepped == null)
            {
                return;
            }
            
            _progressUpdator.OnTileStepped.Dispatch();
        }
    }
}
