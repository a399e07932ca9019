/*
 * Runs a pick-one-of-several-boxes mini-game. Init spawns one item per configured init point.
 * Activate runs the intro scenario, unlocks input, waits for a pick and its result, then plays the
 * selection scenario. In shuffle mode the winning item is chosen locally before the shuffle
 * animations and sent with the request. Otherwise the communicator's response decides, and on a
 * low result another item is marked high. Scenarios are ordered action items that
 * PlayScenarioSequence runs as animation triggers or as calls to methods of this class matched by
 * name. _selectedItem and flyingObject carry state between scenario steps.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MideRel.Extensions;
using MiniGames;
using UnityEngine;

namespace BoardKings.LayoutGame
{
    public class MiniGameChooseOneManager : MonoBehaviour
    {
        /// <summary>
        /// Init appends to this list and Clean destroys its items and replaces it.
        /// </summary>
        public List<ChooseOneItem> Items;
        public ChooseOneItem ItemBasePrefab;

        private const string TRIGGER_OPEN = "Open";
        private const string TRIGGER_CLOSE = "Close";
        private const string TRIGGER_SHOW = "Show";
        private const string TRIGGER_HIDE = "Hide";
        private const string TRIGGER_SHAKE = "Shake";
        /// <summary>
        /// These option keys are matched as substrings of shuffle clip names in GetShuffleClips.
        /// </summary>
        private const string TRANSITION_OPTION_A = "T1_T1";
        private const string TRANSITION_OPTION_B = "T1_T2";
        private const string TRANSITION_OPTION_C = "T2_T2";
        private const string TRANSITION_OPTION_D = "T2_T1";

        private const string CLIP_NAME_SHAKE_RESET = "Reset";
        private const string ITEM_NAME_FORMAT = "Box_{0}";


        /// <summary>
        /// Set only by the result callback and polled every frame by WaitTillInputSucces.
        /// </summary>
        private bool _isInputSucces;
        private ChooseOneItem _selectedItem;
        private MiniGameDataConnections _connections;
        private ILayoutGameCommunicator _communicator;
        /// <summary>
        /// Set by ThrowSelected and restored to its start parent by ReturnFlyObjectToBox, so the
        /// throw step must come first in a scenario.
        /// </summary>
        private Transform flyingObject;
        private Transform flyingObjectStartParent;
        private ILayoutGameUIDispalyer _ui;

        /// <summary>
        /// Scales both the shuffle animator speed and the waits between clips.
        /// </summary>
        private float _playBackSpeed = 1;
        private float _minSpeed = 1;
        private float _maxSpeed = 1;
        private const float SECONDS_BETWEEN_SHUFFLE_CLIPS = 00.2f;
        private const float PARENT_DISTANCE_THRESHOLD = 0.2f;

        private readonly string[] _currentScenarioOptions = new string[]
            {TRANSITION_OPTION_A, TRANSITION_OPTION_B, TRANSITION_OPTION_C, TRANSITION_OPTION_D};

        private const float SHUFFLE_ANIMATION_BUFFER = 0.05f;

        public float PlaybackSpeed
        {
            get => _playBackSpeed;
            set => _playBackSpeed = value;
        }

        public bool IsHighResult { get; private set; }
        /// <summary>
        /// Reads _connections, so it is only usable between Init and Clean.
        /// </summary>
        private bool _isShuffleGame => _connections.ChooseOneData.IsShuffle;

        public void Init(MiniGameDataConnections connections, ILayoutGameCommunicator communicator,
            ILayoutGameUIDispalyer uiDisplayer)
        {
            // Destroys items left from a previous round before the new ones are spawned.
            Clean();

            _connections = connections;
            _communicator = communicator;
            _ui = uiDisplayer;

            // Without a prefab no items are created, and later steps run over an empty list.
            if (ItemBasePrefab != null)
            {
                for (int i = 0; i < _connections.ChooseOneData.InitPoints.Count; i++)
                {
                    var item = _connections.ChooseOneData.InitPoints[i];
                    GameObject newObj = Instantiate(ItemBasePrefab.gameObject, item.Pos.position,
                        item.Pos.rotation, transform);
                    // Names the spawned objects "Box_0", "Box_1" and so on, by spawn order.
                    newObj.name = string.Format(ITEM_NAME_FORMAT, i);
                    var chooseOneItem = newObj.GetComponent<ChooseOneItem>();
                    chooseOneItem.Init(i, OnSelect, connections.ChooseOneData.BodyPrefab);
                    // Outside shuffle mode every item starts low, and a high item is only set once
                    // the result arrives.
                    if (!_isShuffleGame) chooseOneItem.SetResult(false);
                    Items.Add(chooseOneItem);
                }
            }
        }

        /// <summary>
        /// Shuffle clips are cached per animator, and the map is rebuilt only when a different
        /// animator is used.
        /// </summary>
        private Animator _currentAnimator;
        private Dictionary<string, List<AnimationClip>> _scenarioClipOptionsMap = new Dictionary<string, List<AnimationClip>>();

        public void Clean()
        {
            _connections = null;
            _communicator = null;
            _ui = null;

            if (!Items.IsNullOrEmpty())
            {
                foreach (var item in Items)
                {
                    Destroy(item.gameObject);
                }

                Items = new List<ChooseOneItem>();
            }
        }

        public IEnumerator Activate()
        {
            // Returns an iterator that the caller must run as a coroutine.
            return _isShuffleGame ? ActivateShuffleEngine() : ActivateOldEngine();
        }

        public IEnumerator OnSelectPlayScenario()
        {
            yield return StartCoroutine(PlayScenarioSequence(_connections.ScenarioOnChooseOneSellected));
        }

        public IEnumerator WaitTillInputSucces()
        {
            // The flag is reset first, so a previous round's success cannot end this wait
            // immediately.
            _isInputSucces = false;
            while (!_isInputSucces)
            {
                yield return null;
            }
        }

        public void OnSelect(ChooseOneItem choosenItem)
        {
            // Locks every item at once so no second pick can happen while the request is pending.
            SetItemsInputLock(true);
            _selectedItem = choosenItem;
            // Shuffle mode sends the item's locally decided result; otherwise null is sent so the
            // response decides.
            GetResultFromServer(choosenItem, _isShuffleGame ? (bool?) choosenItem.ResultValue : null);
        }

        private void GetResultFromServer(ChooseOneItem choosenItem, bool? isHigh)
        {
            _communicator.RequestChooseOneOperationResult(choosenItem.Index, isHigh, (ServerResponseLayoutGameOperation response) =>
            {
                // Example: in shuffle mode picking the winning box passes true, so IsHighResult is
                // true whatever response.IsHigh says.
                IsHighResult = isHigh ?? response.IsHigh;
                if (IsHighResult)
                {
                    choosenItem.SetResult(true);
                }
                else if (!_isShuffleGame)
                {
                    // After a low pick outside shuffle mode, another item is marked high so the
                    // reveal shows where the prize was.
                    SetFakeHighItem(choosenItem.Index);
                }

                // Only the callback sets this, so WaitTillInputSucces keeps looping until a
                // response arrives.
                _isInputSucces = true;
            });
        }

        private IEnumerator ActivateShuffleEngine()
        {
            // The winner is set before any animation, so ShakeItemWithHighResult in the intro
            // scenario can point it out.
            SetResultsForShuffle();
            SetItemsInputLock(true);
            yield return StartCoroutine(PlayScenarioSequence(_connections.ScenarioOnChooseOneOnInitItems));
            SetItemsInputLock(false);
            yield return StartCoroutine(WaitTillInputSucces());
            yield return StartCoroutine(PlayScenarioSequence(_connections.ScenarioOnChooseOneSellected));
        }

        private IEnumerator ActivateOldEngine()
        {
            foreach (var item in Items)
            {
                item.SetResult(false);
            }

            SetItemsInputLock(true);

            yield return StartCoroutine(ShowAll());
            // Yields the iterator directly instead of through StartCoroutine; Unity still runs it
            // to completion before continuing.
            yield return PlayScenarioSequence(_connections.ScenarioOnChooseOneOnInitItems);

            SetItemsInputLock(false);
            yield return StartCoroutine(WaitTillInputSucces());
            yield return StartCoroutine(OnSelectPlayScenario());
        }

        private void SetResultsForShuffle()
        {
            int itemsCount = Items.Count;

            if (itemsCount == 0)
            {
                return;
            }

            // The integer Range excludes the upper bound, giving 0 to count-1. It is compared with
            // Index, which Init sets to spawn order.
            int randomHigh = Random.Range(0, itemsCount);
            foreach (var item in Items)
            {
                item.SetResult(item.Index == randomHigh);
            }
        }

        private void SetFakeHighItem(int selectedLowItem)
        {
            // Example: 3 items and a low pick of 1 give randHigh 0 or 1. The loop skips i=1, so
            // randHigh 0 marks Items[0] and randHigh 1 marks Items[2].
            int randHigh = Random.Range(0, Items.Count - 1);
            int lowIndex = 0;

            for (int i = 0; i < Items.Count; i++)
            {
                if (i == selectedLowItem)
                {
                    continue;
                }

                if (lowIndex == randHigh)
                {
                    Items[i].SetResult(true);
                }

                lowIndex++;
            }
        }

        private void SetItemsInputLock(bool isLocked)
        {
            foreach (var item in Items)
            {
                item.SetInputLock(isLocked);
            }
        }

        private IEnumerator PlayScenarioSequence(Scenario scenario)
        {
            foreach (var item in scenario.Items)
            {
                // Animation items run through the helper and move on; Function items fall through
                // to the name dispatch; every other type is skipped.
                switch (item.Type)
                {
                    case ActionItemType.Animation:
                        yield return StartCoroutine(
                            MiniGameHelper.ActivateTrigger(item.Anim, item.Name, item.PlayParalel, item.Value));
                        continue;
                    case ActionItemType.Function:
                        break;
                    default:
                        continue;
                }

                // Names must equal the method names exactly, and unknown names are ignored.
                switch (item.Name)
                {
                    case nameof(OpenSelected):
                        yield return StartCoroutine(OpenSelected(item));
                        break;
                    case nameof(OpenNotSelected):
                        yield return StartCoroutine(OpenNotSelected());
                        break;
                    case nameof(OpenAll):
                        yield return StartCoroutine(OpenAll());
                        break;
                    case nameof(CloseSelected):
                        yield return StartCoroutine(CloseSelected());
                        break;
                    case nameof(CloseNotSelected):
                        yield return StartCoroutine(CloseNotSelected());
                        break;
                    case nameof(CloseAll):
                        yield return StartCoroutine(CloseAll());
                        break;
                    case nameof(ShowAll):
                        yield return StartCoroutine(ShowAll());
                        break;
                    case nameof(HideAll):
                        yield return StartCoroutine(HideAll());
                        break;
                    case nameof(Shuffle):
                        yield return StartCoroutine(Shuffle());
                        break;
                    case nameof(Wait):
                        yield return StartCoroutine(Wait(item));
                        break;
                    case nameof(ThrowSelected):
                        yield return StartCoroutine(ThrowSelected());
                        break;
                    case nameof(ShakeItemWithHighResult):
                        yield return StartCoroutine(ShakeItemWithHighResult());
                        break;
                    case nameof(ReturnFlyObjectToBox):
                        yield return StartCoroutine(ReturnFlyObjectToBox());
                        break;
                    case nameof(HideUi):
                        HideUi();
                        break;
                    case nameof(ShowUi):
                        ShowUi();
                        break;
                }
            }

            yield return null;
        }

        private void HideUi()
        {
            _ui.SetVisibility(false);
        }

        private void ShowUi()
        {
            _ui.SetVisibility(true);
        }

        private IEnumerator ShowAll()
        {
            foreach (var item in Items)
            {
                StartCoroutine(item.ActivateTrigger(TRIGGER_SHOW));
                // Each item's trigger runs as its own coroutine, staggered by 0.1s, so this
                // returns after the last one starts, not after the animations finish.
                yield return new WaitForSeconds(0.1f);
            }
        }

        private IEnumerator HideAll()
        {
            foreach (var item in Items)
            {
                StartCoroutine(item.ActivateTrigger(TRIGGER_HIDE));
                yield return new WaitForSeconds(0.1f);
            }
        }

        private IEnumerator OpenSelected(ActionItem actionItem)
        {
            yield return StartCoroutine(_selectedItem.ActivateTrigger(TRIGGER_OPEN, actionItem.PlayParalel, actionItem.Value));
        }

        private IEnumerator OpenNotSelected()
        {
            var notSelected = new List<ChooseOneItem>(Items);
            // Removal is by reference; with no selection yet the list stays whole.
            notSelected.Remove(_selectedItem);

            foreach (var item in notSelected)
            {
                StartCoroutine(item.ActivateTrigger(TRIGGER_OPEN));
                yield return new WaitForSeconds(0.1f);
            }
        }

        private IEnumerator OpenAll()
        {
            foreach (var item in Items)
            {
                StartCoroutine(item.ActivateTrigger(TRIGGER_OPEN));
                yield return new WaitForSeconds(0.1f);
            }
        }

        private IEnumerator CloseSelected()
        {
            yield return StartCoroutine(_selectedItem.ActivateTrigger(TRIGGER_CLOSE));
        }

        private IEnumerator CloseNotSelected()
        {
            var notSelected = new List<ChooseOneItem>(Items);
            notSelected.Remove(_selectedItem);

            foreach (var item in notSelected)
            {
                StartCoroutine(item.ActivateTrigger(TRIGGER_CLOSE));
                yield return new WaitForSeconds(0.1f);
            }
        }

        private IEnumerator CloseAll()
        {
            foreach (var item in Items)
            {
                StartCoroutine(item.ActivateTrigger(TRIGGER_CLOSE));
                yield return new WaitForSeconds(0.1f);
            }
        }

        private IEnumerator Shuffle()
        {
            // Shuffling only happens in shuffle mode and only when a shuffle animator is
            // configured.
            if (!_isShuffleGame)
            {
                yield break;
            }
            
            Animator animator = _connections.ChooseOneData.ShuffleAnim;

            if (animator == null)
            {
                yield break;
            }

            GetShuffleClips(animator);
            var scenario = GetShuffleRandomScenario();

            for (int i = 0; i < scenario.Count; i++)
            {
                var clip = scenario[i];
                // Items are detached so they are not moved while the new clip takes its first
                // frame.
                SetParentNull();
                animator.speed = _playBackSpeed;
                animator.Play(clip.name);
                yield return new WaitForEndOfFrame();
                // After one frame of the clip, each item is attached to the init point now within
                // PARENT_DISTANCE_THRESHOLD of it, and follows that point from then on.
                Reparent();
                // The wait is scaled by speed. Example: a 1.0s clip at speed 2 waits (1.0 + 0.05)
                // / 2 = 0.525s.
                yield return new WaitForSeconds((clip.length + SHUFFLE_ANIMATION_BUFFER) / _playBackSpeed);
                animator.Play(CLIP_NAME_SHAKE_RESET);
                yield return new WaitForSeconds(SECONDS_BETWEEN_SHUFFLE_CLIPS);
            }

            yield return null;
        }

        private IEnumerator Wait(ActionItem item)
        {
            yield return new WaitForSeconds(item.Value);
        }

        private IEnumerator ThrowSelected()
        {
            var innerObject = _selectedItem.TryGetInnerObject();
            // The throw is skipped when the selected item has no inner object, the fly data cannot
            // fly, or it has no target.
            flyingObject = innerObject != null ? innerObject.transform : null;
            MiniGameFlyData flyData = _connections.ChooseOneData.FlyData;
            if (flyData.CanFly && flyData.Target != null && flyingObject != null)
            {
                flyingObjectStartParent = flyingObject.parent;
                // The object is detached so the curves below move it in world space.
                flyingObject.parent = null;

                var startPos = flyingObject.position;
                var startRot = flyingObject.rotation;
                var startScale = flyingObject.localScale;

                yield return StartCoroutine(ToolAnimations.EvalueteValue(flyData.Duration,
                    (progress) =>
                    {
                        float progressEased = flyData.CurveProgressionEase.Evaluate(progress);
                        float heightEased = flyData.CurveHieght.Evaluate(progressEased);
                        float rotationEased = flyData.CurveRotation.Evaluate(progressEased);
                        float sideRotationEased = flyData.CurveSideRotation.Evaluate(progressEased);
                        float scaleEased = flyData.CurveScale.Evaluate(progressEased);
                        // Position moves along a straight line to the target with a curve-driven
                        // height offset added. Rotation blends toward the target with extra yaw
                        // and pitch from their curves, and scale is the start scale times the
                        // scale curve.
                        flyingObject.position = Vector3.LerpUnclamped(startPos, flyData.Target.position,
                                                (progressEased)) + Vector3.up * heightEased;
                        flyingObject.rotation = Quaternion.LerpUnclamped(startRot, flyData.Target.rotation,
                                                (progressEased)) * Quaternion.Euler(Vector3.up * rotationEased) * Quaternion.Euler(Vector3.right * sideRotationEased);
                        flyingObject.localScale = startScale * scaleEased;
                    }
                ));
            }
        }

        private IEnumerator ReturnFlyObjectToBox()
        {
            // Puts a thrown object back under its start parent with its local transform reset;
            // this does nothing if nothing was thrown.
            if (flyingObject != null)
            {
                flyingObject.localScale = Vector3.zero;
                flyingObject.parent = flyingObjectStartParent;
                flyingObject.localPosition = Vector3.zero;
                flyingObject.localRotation = Quaternion.identity;
                flyingObject.localScale = Vector3.one;
            }
            yield return null;
        }

        private IEnumerator ShakeItemWithHighResult()
        {
            // Shakes the first item marked high, if there is one.
            ChooseOneItem highResultItem = Items.Find(x => x.ResultValue);
            if (highResultItem != null)
            {
                yield return StartCoroutine(highResultItem.ActivateTrigger(TRIGGER_SHAKE));
            }
        }

        private void GetShuffleClips(Animator animator)
        {
            if (animator == null)
                return;

            if (_currentAnimator != null && _currentAnimator == animator)
            {
                return;
            }
            _scenarioClipOptionsMap.Clear();

            _currentAnimator = animator;
            var clips = animator.runtimeAnimatorController.animationClips.ToList();

            foreach (var option in _currentScenarioOptions)
            {
                // Each option key maps to every controller clip whose name contains it. Example: a
                // clip named with "T1_T2" goes into option B's group.
                _scenarioClipOptionsMap.Add(option, clips.FindAll(x => x.name.Contains(option)));
            }
        }

        private List<AnimationClip> GetShuffleRandomScenario()
        {
            // The sequence always has five steps: two option A clips, then one each from options
            // B, C and D, each picked at random from its group.
            return new List<AnimationClip>
            {
                RandomClip(_scenarioClipOptionsMap[TRANSITION_OPTION_A]),
                RandomClip(_scenarioClipOptionsMap[TRANSITION_OPTION_A]),
                RandomClip(_scenarioClipOptionsMap[TRANSITION_OPTION_B]),
                RandomClip(_scenarioClipOptionsMap[TRANSITION_OPTION_C]),
                RandomClip(_scenarioClipOptionsMap[TRANSITION_OPTION_D])
            };
        }

        AnimationClip RandomClip(List<AnimationClip> clips)
        {
            return clips.GetRandom();
        }

        private void Reparent()
        {
            foreach (var item in Items)
            {
                // Takes the first init point within 0.2 units of the item's current world
                // position.
                Transform newParent = _connections.ChooseOneData.InitPoints
                    .Find(x => Vector3.Distance(item.transform.position, x.Pos.position) < PARENT_DISTANCE_THRESHOLD).Pos;
                item.transform.SetParent(newParent);
                item.transform.localPosition = Vector3.zero;
                item.transform.localRotation = Quaternion.identity;
                item.transform.localScale = Vector3.one;
            }
        }

        private void SetParentNull()
        {
            foreach (var item in Items)
            {
                item.transform.parent = null;
            }
        }
    }
}
