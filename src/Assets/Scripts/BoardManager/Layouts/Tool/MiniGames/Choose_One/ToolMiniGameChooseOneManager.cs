/*
 * Runs a pick-one-of-several-boxes mini game. Init spawns one item per configured point and wires
 * each to OnSellect. Activate then drives a round: it assigns results from the server, plays the
 * init scenario with input locked, waits for a pick and plays the post-selection scenario.
 * Scenario steps run strictly one after another, and Function steps name routines defined here,
 * such as staggered open, close, show and hide, a random shuffle, a throw of the chosen item's
 * inner object and its return, and a shake of the winner. Steps that touch the selected item read
 * a field filled by OnSellect, so they depend on the pick having happened.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BoardKings.Layouts.Tool.MiniGames
{
    public class ToolMiniGameChooseOneManager : MonoBehaviour
    {
        //hodlers
        public List<global::MiniGames.ChooseOneItem> Items;
        /// <summary>
        /// Copied once per init point in Init; when null, Init spawns nothing and Items keeps only
        /// what it already held.
        /// </summary>
        public global::MiniGames.ChooseOneItem ItemBasePrefab;

        //privates
        private global::MiniGames.ChooseOneItem _selectedItem;
        private ToolMiniGameServer _server;
        private global::MiniGames.MiniGameDataConnections _connections;
        /// <summary>
        /// Shared by ThrowSelected, which detaches and moves it, and ReturnFlyObjectToBox, which
        /// needs the parent saved in the next field, so the throw must come first.
        /// </summary>
        private Transform _flyingObject;
        private Transform _flyingObjectStartParent;
        /// <summary>
        /// Raised by OnSellect and cleared at the start of WaitTillInputSucces, which polls it
        /// every frame.
        /// </summary>
        private bool _isInputSucces = false;
        private float _playBackSpeed = 1.0f;
        /// <summary>
        /// Bounds for the shuffle playback speed; with both at 1 every shuffle clip plays at normal
        /// speed.
        /// </summary>
        private float _minSpeed = 1.0f;
        private float _maxSpeed = 1.0f;
        private const string TRIGGER_OPEN = "Open";
        private const string TRIGGER_CLOSE = "Close";
        private const string TRIGGER_SHOW = "Show";
        private const string TRIGGER_HIDE = "Hide";
        private const string TRIGGER_SHAKE = "Shake";
        private const string CLIP_NAME_SHAKE_RESET = "Reset";
        private const float _shuffleNextClipDelay = 0.2f;

        //Shuffle 
        List<AnimationClip> clips_T1_T1;
        /// <summary>
        /// Filled by GetShuffleClips; GetShuffleRandomScenario treats each list as a move from the
        /// first named state to the second, so A_B clips leave state A and end in state B.
        /// </summary>
        List<AnimationClip> clips_T1_T2;
        List<AnimationClip> clips_T2_T2;
        List<AnimationClip> clips_T2_T1;
        /// <summary>
        /// Cache key: the clip lists are rebuilt only when Shuffle passes a different animator.
        /// </summary>
        Animator _lastAnimator;
        const string T1_T1 = "T1_T1";
        const string T1_T2 = "T1_T2";
        const string T2_T2 = "T2_T2";
        const string T2_T1 = "T2_T1";

        public void Init(global::MiniGames.MiniGameDataConnections connections)
        {
            // The server supplies the per-item results and the low/high outcome used later in
            // SetResults and OnSellect.
            _server = FindObjectOfType<ToolMiniGameServer>();
            _connections = connections;
            if (ItemBasePrefab != null)
            {
                int iteration = 0;
                // One item per init point, so with three points Items gains three entries named
                // Box_0 to Box_2, in init-point order.
                foreach (global::MiniGames.ChooseOnePos box in _connections.ChooseOneData.InitPoints)
                {
                    // Clears whatever is already under the point before parenting the new copy to
                    // it.
                    global::MiniGames.MiniGameHelper.ClearChilds(box.Pos);

                    GameObject newBox = Instantiate(ItemBasePrefab.gameObject, box.Pos.position, box.Pos.rotation, box.Pos);
                    newBox.name = "Box_" + iteration;
                    global::MiniGames.ChooseOneItem item = newBox.GetComponent<global::MiniGames.ChooseOneItem>();
                    // Each item reports its pick back through OnSellect.
                    item.Init(0, OnSellect, _connections.ChooseOneData.BodyPrefab);
                    Items.Add(item);
                    iteration++;
                }
            }

        }

        /// <summary>
        /// Must run after Init, since it uses the server and connections set there and the Items
        /// list it built.
        /// </summary>
        public IEnumerator Activate()
        {

            SetResults();
            SetItemsInputLock(true);
            // Input stays locked while the intro plays, so a pick cannot be made before the boxes
            // are ready.
            yield return StartCoroutine(PlayScenarioSequence(_connections.ScenarioOnChooseOneOnInitItems));
            SetItemsInputLock(false);
            // Ends only when OnSellect fires, and OnSellect locks input again, so the final
            // scenario runs without further picks.
            yield return StartCoroutine(WaitTillInputSucces());
            yield return StartCoroutine(PlayScenarioSequence(_connections.ScenarioOnChooseOneSellected));
        }

        private void SetResults()
        {
            // The returned list needs at least one entry per item, because it is indexed in step
            // with Items.
            List<bool> results = _server.GetResultsForChooseOne(Items.Count);
            for (int i = 0; i < Items.Count; i++)
            {
                Items[i].SetResult(results[i]);
            }
        }

        /// <summary>
        /// Leaves exactly one winning item: the chosen one on a high result, otherwise one of the
        /// others picked at random. Example with three boxes: on a low result for box 1, one of
        /// boxes 0 and 2 is set true and the other two are set false.
        /// </summary>
        private void SetInnerVisualObjectsLowOrHigh(global::MiniGames.ChooseOneItem choosenItem, bool isHighResult)
        {
            choosenItem.SetResult(isHighResult);

            List<global::MiniGames.ChooseOneItem> notSelected = new List<global::MiniGames.ChooseOneItem>(Items);
            notSelected.Remove(choosenItem);

            if (isHighResult)
            {
                foreach (global::MiniGames.ChooseOneItem item in notSelected)
                {
                    item.SetResult(false);
                }
            }
            else
            {
                // The low case needs at least one other item, since the random index is taken from
                // the list without the chosen item.
                global::MiniGames.ChooseOneItem highResultItem = notSelected[UnityEngine.Random.Range(0, notSelected.Count)];
                highResultItem.SetResult(true);
                notSelected.Remove(highResultItem);

                foreach (global::MiniGames.ChooseOneItem item in notSelected)
                {
                    item.SetResult(false);
                }
            }
        }

        /// <summary>
        /// Callback handed to every item in Init.
        /// </summary>
        public void OnSellect(global::MiniGames.ChooseOneItem choosenItem)
        {
            SetItemsInputLock(true);
            _selectedItem = choosenItem;
            // Only without shuffling does the pick rewrite all results from the server's low/high
            // answer; with shuffling, the results set in SetResults stand.
            if (!_connections.ChooseOneData.IsShuffle) SetInnerVisualObjectsLowOrHigh(_selectedItem, _server.GetResultChooseOneLowOrHigh());
            _isInputSucces = true;
        }

        private void SetItemsInputLock(bool isLocked)
        {
            foreach (global::MiniGames.ChooseOneItem item in Items)
            {
                item.SetInputLock(isLocked);
            }
        }

        /// <summary>
        /// Result of the picked item, or false when nothing has been picked yet.
        /// </summary>
        public bool GetResalt()
        {
            if (_selectedItem != null)
            {
                return _selectedItem.ResultValue;
            }
            else
            {
                return false;
            }
        }

        public IEnumerator WaitTillInputSucces()
        {
            // Clearing first means only a pick made after this starts can end the wait.
            _isInputSucces = false;
            while (!_isInputSucces)
            {
                yield return null;
            }
        }

        /// <summary>
        /// A null scenario finishes at once. Each step is awaited before the next one starts, so
        /// step order in the scenario data is the play order.
        /// </summary>
        private IEnumerator PlayScenarioSequence(global::MiniGames.Scenario scenario)
        {
            if (scenario == null)
            {
                yield break;
            }

            foreach (global::MiniGames.ActionItem item in scenario.Items)
            {
                switch (item.Type)
                {
                    case global::MiniGames.ActionItemType.Trigger:
                        print(item.Anim.name + " ----- " + item.Name);
                        // Trigger steps pass the step's animator, trigger name, parallel flag and
                        // value straight to the shared helper.
                        yield return StartCoroutine(global::MiniGames.MiniGameHelper.ActivateTrigger(item.Anim, item.Name, item.PlayParalel, item.Value));
                        break;
                    case global::MiniGames.ActionItemType.Function:
                        // Function steps are matched by exact name; an unknown name is skipped
                        // without error.
                        switch (item.Name)
                        {
                            case "OpenSelected":
                                yield return StartCoroutine(OpenSelected());
                                break;
                            case "OpenNotSelected":
                                yield return StartCoroutine(OpenNotSelected());
                                break;
                            case "OpenAll":
                                yield return StartCoroutine(OpenAll());
                                break;
                            case "CloseSelected":
                                yield return StartCoroutine(CloseSelected());
                                break;
                            case "CloseNotSelected":
                                yield return StartCoroutine(CloseNotSelected());
                                break;
                            case "CloseAll":
                                yield return StartCoroutine(CloseAll());
                                break;
                            case "ShowAll":
                                yield return StartCoroutine(ShowAll());
                                break;
                            case "HideAll":
                                yield return StartCoroutine(HideAll());
                                break;
                            case "Shuffle":
                                yield return StartCoroutine(Shuffle());
                                break;
                            case "Wait":
                                yield return StartCoroutine(Wait(item));
                                break;
                            case "ThrowSelected":
                                yield return StartCoroutine(ThrowSelected());
                                break;
                            case "ShakeItemWithHighResult":
                                yield return StartCoroutine(ShakeItemWithHighResult());
                                break;
                            case "ReturnFlyObjectToBox":
                                yield return StartCoroutine(ReturnFlyObjectToBox());
                                break;

                            default:
                                break;
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        private IEnumerator ShowAll()
        {
            foreach (global::MiniGames.ChooseOneItem item in Items)
            {
                // Item triggers are started but not awaited; only the 0.1 second stagger is, so
                // with four items this returns after about 0.4 seconds, possibly before the
                // animations end.
                StartCoroutine(item.ActivateTrigger(TRIGGER_SHOW, false, 0f));
                yield return new WaitForSeconds(0.1f);
            }
        }

        private IEnumerator HideAll()
        {
            foreach (global::MiniGames.ChooseOneItem item in Items)
            {
                StartCoroutine(item.ActivateTrigger(TRIGGER_HIDE, false, 0f));
                yield return new WaitForSeconds(0.1f);
            }
        }

        #region Open

        /// <summary>
        /// Unlike the group variants, this waits for the selected item's trigger to finish, and it
        /// needs a pick to have been made.
        /// </summary>
        private IEnumerator OpenSelected()
        {
            print("IEnumerator Open Selected");
            yield return StartCoroutine(_selectedItem.ActivateTrigger(TRIGGER_OPEN, false, 0f));
        }

        private IEnumerator OpenNotSelected()
        {
            List<global::MiniGames.ChooseOneItem> notSelected = new List<global::MiniGames.ChooseOneItem>(Items);
            // Copy of Items without the pick; while nothing is picked, the removal finds nothing
            // and every item opens.
            notSelected.Remove(_selectedItem);

            foreach (global::MiniGames.ChooseOneItem item in notSelected)
            {
                StartCoroutine(item.ActivateTrigger(TRIGGER_OPEN, false, 0f));
                yield return new WaitForSeconds(0.1f);
            }
        }

        private IEnumerator OpenAll()
        {
            foreach (global::MiniGames.ChooseOneItem item in Items)
            {
                StartCoroutine(item.ActivateTrigger(TRIGGER_OPEN, false, 0f));
                yield return new WaitForSeconds(0.1f);
            }
        }

        #endregion

        #region Close

        /// <summary>
        /// Waits for the selected item's trigger, like OpenSelected.
        /// </summary>
        private IEnumerator CloseSelected()
        {
            yield return StartCoroutine(_selectedItem.ActivateTrigger(TRIGGER_CLOSE, false, 0f));
        }

        private IEnumerator CloseNotSelected()
        {
            List<global::MiniGames.ChooseOneItem> notSelected = new List<global::MiniGames.ChooseOneItem>(Items);
            notSelected.Remove(_selectedItem);

            foreach (global::MiniGames.ChooseOneItem item in notSelected)
            {
                StartCoroutine(item.ActivateTrigger(TRIGGER_CLOSE, false, 0f));
                yield return new WaitForSeconds(0.1f);
            }
        }

        private IEnumerator CloseAll()
        {
            foreach (global::MiniGames.ChooseOneItem item in Items)
            {
                StartCoroutine(item.ActivateTrigger(TRIGGER_CLOSE, false, 0f));
                yield return new WaitForSeconds(0.1f);
            }
        }

        #endregion

        #region Shuffle

        private void GetShuffleClips(Animator anim)
        {
            // Clips are matched by substring on their names, so a clip whose name contains several
            // of the keys lands in several lists.
            if (_lastAnimator == null || _lastAnimator != anim)
            {
                List<AnimationClip> clips = anim.runtimeAnimatorController.animationClips.ToList();
                clips_T1_T1 = clips.FindAll(x => x.name.Contains(T1_T1));
                clips_T1_T2 = clips.FindAll(x => x.name.Contains(T1_T2));
                clips_T2_T2 = clips.FindAll(x => x.name.Contains(T2_T2));
                clips_T2_T1 = clips.FindAll(x => x.name.Contains(T2_T1));
                _lastAnimator = anim;
            }
        }

        /// <summary>
        /// Builds count moves that start in state T1 and always end back in T1. From T1 the last
        /// move is forced to T1_T1; from T2 it is forced to T2_T1. Example for count 3: T1_T2, then
        /// T2_T2 or T2_T1 at random, then the closing move back to T1. A count of 0 gives an empty
        /// list.
        /// </summary>
        private List<AnimationClip> GetShuffleRandomScenario(Animator anim, int count)
        {
            List<AnimationClip> result = new List<AnimationClip>();

            if (count == 1)
            {
                result.Add(RandomClip(clips_T1_T1));
            }
            else
            {
                int previousKind = 0;

                //construct scenario
                for (int i = 0; i < count; i++)
                {
                    //at T1
                    if (previousKind == 0)
                    {
                        // Roughly even odds of staying in T1 or moving to T2, except on the last
                        // move.
                        if (Random.Range(0f, 1f) > 0.5f || i == count - 1)
                        {                            
                            result.Add(RandomClip(clips_T1_T1));
                            previousKind = 0;
                        }
                        else
                        {
                            result.Add(RandomClip(clips_T1_T2));
                            previousKind = 1;
                        }
                    }
                    //at T2 
                    else
                    {
                        // In T2 the last move must return to T1.
                        if (i == count - 1)
                        {
                            result.Add(RandomClip(clips_T2_T1));
                            previousKind = 0;
                        }
                        else
                        {
                            if (Random.Range(0f, 1f) > 0.5f)
                            {
                                result.Add(RandomClip(clips_T2_T2));
                                previousKind = 1;
                            }
                            else
                            {
                                result.Add(RandomClip(clips_T2_T1));
                                previousKind = 0;
                            }
                        }
                    }
                }
            }


            return result;
        }

        private IEnumerator Shuffle()
        {
            // Without a shuffle animator the step is skipped entirely.
            Animator anim = _connections.ChooseOneData.ShuffleAnim;
            if (anim != null)
            {
                //prepare lists
                GetShuffleClips(anim);
           
                int scenarioLength = _connections.ChooseOneData.shuffleCount;
                List<AnimationClip> scenario = GetShuffleRandomScenario(anim, scenarioLength);

                int currentScenarioPart = 0;

                while (currentScenarioPart < scenario.Count)
                {
                    string currentScenarioName = scenario[currentScenarioPart].name;

                    Debug.Log("Shuffle " + currentScenarioName + " Started");

                    foreach (global::MiniGames.ChooseOneItem item in Items)
                    {
                        // Items are detached, keeping their world position, so the clip's first
                        // frame can move the points without dragging the items along.
                        item.transform.parent = null;
                    }

                    // Speed runs from _minSpeed toward _maxSpeed by progress through the scenario;
                    // with min 1, max 2 and four clips, the third clip (index 2) plays at 1.5.
                    float playbackSpeed = Mathf.Lerp(_minSpeed, _maxSpeed, (float)currentScenarioPart / scenarioLength);
                    anim.speed = playbackSpeed;
                    anim.Play(scenario[currentScenarioPart].name);
                    // Waiting a frame lets the clip apply its first pose before items are matched
                    // to points.
                    yield return new WaitForEndOfFrame();
                    // Each item then follows the point it was snapped to for the rest of the clip.
                    Reparent();

                    // Waits while normalizedTime is below 1 and no transition is running, then one
                    // more frame before the reset clip plays.
                    yield return new WaitForPredicate(() => anim.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f && !anim.IsInTransition(0));
                    yield return null;

                    anim.Play(CLIP_NAME_SHAKE_RESET);

                    // Short pause between clips.
                    yield return new WaitForSeconds(_shuffleNextClipDelay);
                    currentScenarioPart++;
                }
            }
            yield return null;
        }

        /// <summary>
        /// The list must be non-empty, since an empty one gives index 0 of nothing.
        /// </summary>
        private AnimationClip RandomClip(List<AnimationClip> clips)
        {
            return clips[Random.Range(0, clips.Count)];
        }

        public class WaitForPredicate : CustomYieldInstruction
        {
            private readonly System.Func<bool> _predicate;

            public WaitForPredicate(System.Func<bool> predicate) => _predicate = predicate;

            /// <summary>
            /// Unity keeps the coroutine suspended while this returns true.
            /// </summary>
            public override bool keepWaiting => _predicate();
        }

        #region Reparent

        /// <summary>
        /// Snaps each item onto its nearest init point by world distance and makes the item its
        /// child at zero local offset. Items are matched one by one, and on equal distances the
        /// earlier point wins because only a strictly smaller distance replaces the best.
        /// </summary>
        private void Reparent()
        {
            foreach (global::MiniGames.ChooseOneItem item in Items)
            {
                // Items without data are logged and left where they are instead of stopping the
                // loop.
                if (item == null || _connections == null || _connections.ChooseOneData == null)
                {
                    Debug.Log("Reparent item failed, ", item);
                    continue;
                }
                float minDist = float.MaxValue;
                // With no init points, index 0 stays selected and the lookup below has nothing to
                // read.
                int bestIndex = 0;
                for (int i = 0; i < _connections.ChooseOneData.InitPoints.Count; i++)
                {
                    float dist = Vector3.Distance(item.transform.position, _connections.ChooseOneData.InitPoints[i].Pos.position);
                    if (dist < minDist)
                    {
                        minDist = dist;
                        bestIndex = i;
                    }
                }

                Transform inPos = _connections.ChooseOneData.InitPoints[bestIndex].Pos;
                item.transform.parent = inPos;
                item.transform.localPosition = Vector3.zero;
            }
        }

        #endregion

        #endregion

        #region Throw

        /// <summary>
        /// Pauses for the number of seconds stored in the step's Value.
        /// </summary>
        private IEnumerator Wait(global::MiniGames.ActionItem item)
        {
            yield return new WaitForSeconds(item.Value);
        }

        private IEnumerator ThrowSelected()
        {
            var innerObject = _selectedItem.TryGetInnerObject();
            // Nothing flies when the selected item has no inner object.
            _flyingObject = innerObject != null ? innerObject.transform : null;
            global::MiniGames.MiniGameFlyData flyData = _connections.ChooseOneData.FlyData;
            print("Throw Selected");
            print("flyData.CanFly = " + flyData.CanFly);
            print("flyData.Target = " + (flyData.Target != null ? flyData.Target.name : "null"));
            print("flyingObject = " + (_flyingObject != null ? _flyingObject.name : "null"));
            if (flyData.CanFly && flyData.Target != null && _flyingObject != null)
            {
                print("Throw Selected");
                // The original parent is kept so ReturnFlyObjectToBox can put the object back.
                _flyingObjectStartParent = _flyingObject.parent;
                _flyingObject.parent = null;

                Vector3 startPos = _flyingObject.position;
                Quaternion startRot = _flyingObject.rotation;
                Vector3 startScale = _flyingObject.localScale;

                // Each progress value is first reshaped by the ease curve, and that eased value
                // drives every other curve, so all of them share one timeline.
                yield return StartCoroutine(ToolAnimations.EvalueteValue(flyData.Duration,
                    (progress) =>
                    {
                        float evaluatedProgress = flyData.CurveProgressionEase.Evaluate(progress);
                        float hight = flyData.CurveHieght.Evaluate(evaluatedProgress);
                        float rotateY = flyData.CurveRotation.Evaluate(evaluatedProgress);
                        float rotateX = flyData.CurveSideRotation.Evaluate(evaluatedProgress);
                        float scale = flyData.CurveScale.Evaluate(evaluatedProgress);
                        // Straight-line travel to the target plus a vertical offset from the
                        // height curve; for example, an eased value of 0.5 with a height of 2 puts
                        // it halfway along and 2 units up. Unclamped lerp lets ease values outside
                        // 0 to 1 overshoot.
                        _flyingObject.position = Vector3.LerpUnclamped(startPos, flyData.Target.position, evaluatedProgress) + Vector3.up * hight;
                        // The blended rotation toward the target gets an extra spin about Y and
                        // then a tilt about X, both read from curves.
                        _flyingObject.rotation = Quaternion.LerpUnclamped(startRot, flyData.Target.rotation, evaluatedProgress) * Quaternion.Euler(Vector3.up * rotateY) * Quaternion.Euler(Vector3.right * rotateX);
                        // Scale is the curve value times the scale the object had before the
                        // flight.
                        _flyingObject.localScale = startScale * scale;
                    }, null));
            }
        }


        private IEnumerator ReturnFlyObjectToBox()
        {
            if (_flyingObject != null)
            {
                // Hidden at zero scale while it is reparented and reset, then shown again at scale
                // one, whatever its scale was before the flight.
                _flyingObject.localScale = Vector3.zero;
                _flyingObject.parent = _flyingObjectStartParent;
                _flyingObject.localPosition = Vector3.zero;
                _flyingObject.localRotation = Quaternion.identity;
                _flyingObject.localScale = Vector3.one;
            }
            yield return null;
        }

        #endregion

        #region Shake

        private IEnumerator ShakeItemWithHighResult()
        {
            // The first item whose result is true; when none is true, nothing shakes.
            global::MiniGames.ChooseOneItem highResultItem = Items.Find(x => x.ResultValue == true);
            if (highResultItem != null)
            {
                yield return StartCoroutine(highResultItem.ActivateTrigger(TRIGGER_SHAKE, false, 0f));
            }
        }

        #endregion
    }
}
