/*
 * Plays pre-recorded dice rolls. Awake deserializes every JSON text asset in the Recorded
 * Animations resources folder. ThrowDice picks a recording that fits the result count, prepares
 * the dice under the container, drives each die's Animator with its recorded controller and turns
 * its model so the requested face shows. Update counts the recording's length down, reports
 * progress on the returned promise and, at zero, dispatches the dice's land positions.
 */
using System;
using System.Collections.Generic;
using BoardKings.Themes.Data;
using BoardKings.Utils;
using UnityEngine;
using Newtonsoft.Json;
using strange.extensions.mediation.impl;
using strange.extensions.promise.impl;
using MideRel.Logs;
using Object = UnityEngine.Object;

namespace BoardKings.Dice
{
    public class DiceAnimationView : View
    {
        [SerializeField]
        private GameObject _dicePrefab;

        [SerializeField]
        private Transform _diceContainer;

        private List<RecordedAnimationData> _animations;

        /// <summary>
        /// Speeds up Animator playback and shortens the timeout by the same factor, so 2 plays a 3
        /// s recording in 1.5 s.
        /// </summary>
        [SerializeField]
        private float _diceAnimationSpeedMultiplier = 1f;

        /// <summary>
        /// The timeout counts down while it is positive, and the duration keeps its starting value
        /// so progress can be a fraction.
        /// </summary>
        private float _diceRollTimeout;
        private float _diceRollDuration;

        private IDiceSkinAssets _currentDiceSkin = null;
        private string _skinDiceName;

        private int _currentDiceCount;
        private Promise <DiceLandData> _diceRollAnimationPromise;
        private IJellyLogger _logger;

        protected override void Awake()
        {
            base.Awake();
            SetupAnimationsBank();
        }

        public void Initialize(IJellyLogger logger)
        {
            _logger = logger;
        }

        private void SetupAnimationsBank()
        {
            var textFiles = Resources.LoadAll<TextAsset>("Recorded Animations");
            _animations = new List<RecordedAnimationData>(textFiles.Length);

            foreach (var textAsset in textFiles)
            {
                _animations.Add(
                                JsonConvert.DeserializeObject<RecordedAnimationData>(textAsset.text)
                               );
            }
        }

        /// <summary>
        /// A null prefab is ignored. Existing container children are reused, so only dice
        /// instantiated later use the new prefab.
        /// </summary>
        public void ChangeDicePrefab(GameObject newDice)
        {
            if (newDice != null)
            {
                _dicePrefab = newDice;
            }
        }

        /// <summary>
        /// Order matters: CreateDice names and parents the dice, HideAllDice deactivates every
        /// child including leftovers from larger throws, then SetupDice reactivates the first
        /// results.Count. Calling this again before a throw ends replaces the promise, and the
        /// earlier one is never dispatched.
        /// </summary>
        public Promise <DiceLandData> ThrowDice(IList<byte> results)
        {
            var data = ChooseRandomAnimation(results.Count);

            _diceRollAnimationPromise = new Promise<DiceLandData>();

            CreateDice(data, results.Count);
            HideAllDice();
            SetupDice(results, data);

            _diceRollDuration =
            _diceRollTimeout = data.animationDuration / _diceAnimationSpeedMultiplier;

            return _diceRollAnimationPromise;
        }

	    /// <summary>
	    /// Uses recordings with exactly the requested count, and also two-die recordings when one
	    /// die is requested. It then picks one uniformly, since the int Range excludes its upper
	    /// bound. With no match, indexing the empty list throws.
	    /// </summary>
	    private RecordedAnimationData ChooseRandomAnimation(int amountOfDiceRequested)
	    {
            var potentialAnimationsForRequest = new List <RecordedAnimationData>();

            foreach (var recordedAnimation in _animations)
            {
                //perfect match
                if (amountOfDiceRequested == recordedAnimation.RecordedDiceCount)
                {
                    potentialAnimationsForRequest.Add(recordedAnimation);
                }

                //requested 1, but a two dice recording can be used as well
                else if(amountOfDiceRequested == 1 &&  recordedAnimation.RecordedDiceCount == 2)
                {
                    potentialAnimationsForRequest.Add(recordedAnimation);
                }
            }

            return potentialAnimationsForRequest[UnityEngine.Random.Range(0, potentialAnimationsForRequest.Count)];
	    }

	    /// <summary>
	    /// Draws the indices 0 to numDice-1 in random order without repeats, so with two dice, die
	    /// 0 may take recorded name 1. Children are reused by position, and extra dice are
	    /// instantiated. If the recording has too few names, it logs and stops, leaving the rest
	    /// unnamed.
	    /// </summary>
	    private void CreateDice(RecordedAnimationData data, int numDice)
        {
            var availableIndices = new List<int>();
            for (int i = 0; i < numDice; i++)
            {
                availableIndices.Add(i);
            }

            _currentDiceCount = numDice;

            int index = 0;
            while (availableIndices.Count > 0)
            {
                int r = UnityEngine.Random.Range(0, availableIndices.Count);
                int val = availableIndices[r];
                availableIndices.RemoveAt(r);

                Transform die;
                if (index >= _diceContainer.childCount)
                {
                    die = ((GameObject)Instantiate(_dicePrefab)).transform;
                }
                else
                {
                    die = _diceContainer.GetChild(index);
                }

                if (data.animatedObjectName.Length <= val)
                {
                    _logger.Log(
                    "No animated dice object for animationId " + val
                  , LogLevelType.Error);
                    return;
                }

                die.name = data.animatedObjectName[val];
                die.SetParent(_diceContainer);

                RemoveDicePhysicsComponents(die);
                index++;
            }
        }

	    private void HideAllDice()
	    {
	        foreach (var die in _diceContainer)
	        {
	            ((Transform) die).gameObject.SetActive(false);
	        }
	    }

        private void SetupDice(IList<byte> results, RecordedAnimationData data)
        {
            // Bounded by both counts; extra container children stay hidden.
            for (int i = 0; i < results.Count && i < _diceContainer.childCount; i++)
            {
                Transform dieTransform = _diceContainer.GetChild(i);
                dieTransform.gameObject.SetActive(true);

                Animator animator = dieTransform.gameObject.GetComponent<Animator>();
                if (animator == null)
                {
                    animator = dieTransform.gameObject.AddComponent<Animator>();
                }

                // Resources.Load takes paths without extension, so ".controller" is stripped; the
                // controller is chosen by the die's position i.
                var animationControllerObject =  Resources.Load("Recorded Animations/" + data.animationControllerPath[i].Replace(".controller", string.Empty));
                animator.runtimeAnimatorController = (RuntimeAnimatorController)animationControllerObject;
                animator.speed = _diceAnimationSpeedMultiplier;
                // Normalized time 0 starts every throw from the beginning of the recording.
                animator.Play(string.Empty, -1, 0f);

                // Replaces the face the recording lands on with results[i].
                SetupFaceOffset(dieTransform.gameObject, data.animationFaceResult[i], results[i]);
            }

            _diceContainer.transform.position = data.recordingCameraPosition;
            _diceContainer.transform.rotation = data.recordingCameraRotation;

            ApplyCurrentThemeToDice();
        }

        private static void RemoveDicePhysicsComponents(Transform die)
        {
            Rigidbody rigidbody = die.GetComponent<Rigidbody>();
            if (rigidbody != null)
            {
                Destroy(rigidbody);
            }

            Collider collider = die.GetComponent<Collider>();
            if (collider != null)
            {
                Destroy(collider);
            }
        }

        public void Update()
        {
            // Between throws the timeout is zero or below, so no progress is reported.
            if (_diceRollTimeout > 0)
            {
                UpdateDiceRollTimeout();
            }
        }

        private void UpdateDiceRollTimeout()
        {
            _diceRollTimeout -= Time.deltaTime;
            
            // Duration 2 s with 0.5 s left gives 0.75. The last frame can overshoot past zero, so
            // the value can exceed 1. This only runs with a positive duration, so there is no
            // division by zero.
            var progessPercentage = ((_diceRollDuration - _diceRollTimeout) / _diceRollDuration);

            if(_diceRollAnimationPromise != null)
            {
                _diceRollAnimationPromise.ReportProgress(progessPercentage);

                if (_diceRollTimeout <= 0)
                {
                    // Reads the first _currentDiceCount children in the same order SetupDice
                    // matched them to results.
                    var landPositions = new List<Vector3>();
                    for (int j = 0; j < _currentDiceCount; j++)
                    {
                        var die = _diceContainer.GetChild(j);
                        landPositions.Add(die.position);
                    }

                    var diceLandData = new DiceLandData
                    {
                        LandPositions = landPositions
                    };

                    _diceRollAnimationPromise.Dispatch(diceLandData);
                    _diceRollAnimationPromise = null;
                }
            }
        }

        /// <summary>
        /// Multiplies the rotation from the recorded face's negated Euler angles by the rotation
        /// for the requested face, and sets the product as the first child's local rotation. The
        /// die needs a DieFaceMapper in its children.
        /// </summary>
        public static void SetupFaceOffset(GameObject currDie, int oldDieFace, int newDieFace)
        {
            DieFaceMapper mapper = currDie.GetComponentInChildren<DieFaceMapper>();

            Quaternion offset = mapper.GetFaceOffset(oldDieFace, true);
            offset *= mapper.GetFaceOffset(newDieFace);

            var model = currDie.transform.GetChild(0);
            if (model != null)
            {
                model.transform.localRotation = offset;
            }
        }

        public void ApplyDiceSkin (IDiceSkinAssets diceSkin, string diceName)
        {
            _currentDiceSkin = diceSkin;
            _skinDiceName = diceName;
            ApplyCurrentThemeToDice();
        }

        private void ApplyCurrentThemeToDice()
        {
            if (_diceContainer == null)
            {
                return;
            }

            ThemeUtils.ChangeDiceSkin(_diceContainer.gameObject, _currentDiceSkin, _skinDiceName);
        }

        /// <summary>
        /// Keeps _skinDiceName, so a later ApplyCurrentThemeToDice passes a null skin with the old
        /// name.
        /// </summary>
        public void ClearPlayerSkin ()
        {
            _currentDiceSkin = null;
            if (_diceContainer == null)
            {
                return;
            }

            ThemeUtils.CleanDiceSkin(_diceContainer.gameObject, _skinDiceName);
        }
    }
}
