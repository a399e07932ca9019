/*
 * Runs a choose-one mini game: spawns selectable items, marks one at random as the high result,
 * waits for the player's pick, then plays a scripted scenario over the items. Init must run before
 * Activate, because it stores the data, the follow-up scenario and the items. Activate assigns
 * results, unlocks input and shows the items. It then polls a flag that the items' selection
 * callback sets. PlayScenarioSequence interprets each scenario step either as an animator trigger
 * or as a named function. The named functions share the chosen item and, for throws, the detached
 * flying object, so ThrowSelected must run before ReturnFlyObjectToBox.
 */
using MiniGames;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MiniGameChooseOneManager : MonoBehaviour
{
    /// <summary>
    /// Init appends one spawned item per init point, so items already assigned in the inspector
    /// stay in the list as well.
    /// </summary>
    public List<ChooseOneItem> Items;
    public ChooseOneItem ItemBasePrefab;

    private float _result;
    /// <summary>
    /// Set by OnSellect and polled every frame by Activate and WaitTillInputSucces; both reset it
    /// to false before they start waiting.
    /// </summary>
    private bool _isInputSucces = false;
    private ChooseOneBoxData _bodyPrefab;
    private ChooseOneItem _selectedItem;
    private MiniGameUiChooseOneData _data;
    private Scenario _scenarioOnChooseOneSellected;

    /// <summary>
    /// Animator trigger names passed to each item's ActivateTrigger.
    /// </summary>
    private string TRIGGER_OPEN = "Open";
    private string TRIGGER_CLOSE = "Close";

    private string TRIGGER_SHOW = "Show";
    private string TRIGGER_HIDE = "Hide";
    private string TRIGGER_SHAKE = "Shake";





    /// <summary>
    /// Stores the data and the scenario to play after a choice. Only when ItemBasePrefab is set
    /// does it instantiate one item per init point, at that point's position and rotation and
    /// parented to this object, registering OnSellect as the item's selection callback.
    /// </summary>
    public void Init(MiniGameUiChooseOneData data, Scenario ScenarioOnChooseOneSellected)
    {
        print("MiniGameChooseOneController Init");

        _data = data;
        _scenarioOnChooseOneSellected = ScenarioOnChooseOneSellected;
        _bodyPrefab = data.BodyPrefab;

        if (ItemBasePrefab != null)
        {
            foreach (var point in data.InitPoints)
            {
                GameObject instanceGO = Instantiate(ItemBasePrefab.gameObject as GameObject, point.Pos.position, point.Pos.rotation, transform) as GameObject;


                ChooseOneItem instanceReference = instanceGO.GetComponent<ChooseOneItem>();
                instanceReference.Init(OnSellect, _bodyPrefab);
                Items.Add(instanceReference);
            }
        }
    }

    /// <summary>
    /// Picks the high-result item, unlocks input and shows all items. It then yields every frame
    /// until OnSellect fires and finally plays the post-selection scenario, so a caller yielding on
    /// it resumes only after that scenario ends.
    /// </summary>
    public IEnumerator Activate()
    {

        ShuffleResalts();
        _isInputSucces = false;
        SetItemsInputLock(false);
        yield return StartCoroutine(ShowAll());

        while (_isInputSucces == false)
        {
            yield return null;
        }

        yield return StartCoroutine(OnSelectPlayScenario());


    }
    /// <summary>
    /// Gives one random item result 1 and every other item 0. Random.Range with int bounds excludes
    /// the upper bound, so with 3 items the picked index is 0, 1 or 2; with an empty list the
    /// indexing throws.
    /// </summary>
    void ShuffleResalts(Action<ChooseOneItem> onSelect = null)
    {
        var selected = Items[UnityEngine.Random.Range(0, Items.Count)];

        List<ChooseOneItem> notSelected = new List<ChooseOneItem>(Items);
        notSelected.Remove(selected);

        selected.SetResalt(1);

        foreach (var item in notSelected)
        {
            item.SetResalt(0);
        }
    }
    public IEnumerator OnSelectPlayScenario()
    {
        yield return StartCoroutine(PlayScenarioSequence(_scenarioOnChooseOneSellected));
    }
    /// <summary>
    /// Callback handed to every item in Init: it locks input on all items, records the choice used
    /// by GetResalt and the Open, Close and Throw steps, and releases the wait in Activate.
    /// </summary>
    public void OnSellect(ChooseOneItem choosenItem)
    {
        print("Choosen " + choosenItem.name);
        SetItemsInputLock(true);
        _selectedItem = choosenItem;

        _isInputSucces = true;
    }

  

    void SetItemsInputLock(bool isLocked)
    {
        foreach (var item in Items)
        {
            item.SetInputLock(isLocked);
        }
    }


    /// <summary>
    /// Returns the chosen item's ResultValue, which ShuffleResalts set to 1 or 0, or returns 0
    /// before any choice.
    /// </summary>
    public float GetResalt()
    {
        if (_selectedItem != null)
        {

            return _selectedItem.ResultValue;
        }
        return 0;
    }

    /// <summary>
    /// Clears the flag first, so only a selection made after this call ends the wait.
    /// </summary>
    public IEnumerator WaitTillInputSucces()
    {
        _isInputSucces = false;

        while (_isInputSucces == false)
        {
            yield return null;
        }
    }
    /// <summary>
    /// Runs the scenario steps in order, waiting for each one. Animation steps fire a trigger
    /// through MiniGameHelper, and function steps are dispatched by Name; a name with no matching
    /// case is skipped without error.
    /// </summary>
    IEnumerator PlayScenarioSequence(Scenario scenario)
    {

        print("PlayScenarioSequence " + scenario.Items.Count);
        foreach (var item in scenario.Items)
        {
            switch (item.Type)
            {
                case ActionItemType.Animation:


                    yield return StartCoroutine(MiniGameHelper.ActivateTrigger(item.Anim, item.Name, item.PlayParalel));


                    break;
                case ActionItemType.Function:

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


                         
                    }
                    break;

            }
        }
        yield return null;


        
    }

    /// <summary>
    /// Starts each item's trigger without waiting for it to finish, spacing the starts 0.1 s apart.
    /// With 4 items this ends after about 0.4 s while later animations may still run; the Hide,
    /// Open and Close group methods work the same way.
    /// </summary>
    IEnumerator ShowAll()
    {
        foreach (var item in Items)
        {
            StartCoroutine(item.ActivateTrigger(TRIGGER_SHOW));
            yield return new WaitForSeconds(0.1f);
        }
    }

    IEnumerator HideAll()
    {
        foreach (var item in Items)
        {
            StartCoroutine(item.ActivateTrigger(TRIGGER_HIDE));
            yield return new WaitForSeconds(0.1f);
        }
    }
    /// <summary>
    /// Requires OnSellect to have run. Unlike the staggered group methods, it waits for the chosen
    /// item's trigger coroutine to end.
    /// </summary>
    IEnumerator OpenSelected()
    {
        print("IEnumerator Open Selected");
        yield return StartCoroutine(_selectedItem.ActivateTrigger(TRIGGER_OPEN));
    }
    /// <summary>
    /// Works on a copy of Items with the chosen item removed; if nothing was chosen, Remove finds
    /// no match and every item opens.
    /// </summary>
    IEnumerator OpenNotSelected()
    {
        List<ChooseOneItem> notSelected = new List<ChooseOneItem>(Items);
        notSelected.Remove(_selectedItem);
        foreach (var item in notSelected)
        {
            StartCoroutine(item.ActivateTrigger(TRIGGER_OPEN));
            yield return new WaitForSeconds(0.1f);
        }
    }
    IEnumerator OpenAll()
    {
        foreach (var item in Items)
        {
            StartCoroutine(item.ActivateTrigger(TRIGGER_OPEN));
            yield return new WaitForSeconds(0.1f);
        }
    }
    IEnumerator CloseSelected()
    {
        yield return StartCoroutine(_selectedItem.ActivateTrigger(TRIGGER_CLOSE));
    }
    IEnumerator CloseNotSelected()
    {
        List<ChooseOneItem> notSelected = new List<ChooseOneItem>(Items);
        notSelected.Remove(_selectedItem);
        foreach (var item in notSelected)
        {
            StartCoroutine(item.ActivateTrigger(TRIGGER_CLOSE));
            yield return new WaitForSeconds(0.1f);
        }
    }
    IEnumerator CloseAll()
    {
        foreach (var item in Items)
        {
            StartCoroutine(item.ActivateTrigger(TRIGGER_CLOSE));
            yield return new WaitForSeconds(0.1f);
        }
    }
    IEnumerator Shuffle()
    {


        yield return null;
    }

    /// <summary>
    /// Pauses for item.Value seconds of scaled game time.
    /// </summary>
    IEnumerator Wait(ActionItem item)
    {
        yield return new WaitForSeconds(item.Value);
    }

    /// <summary>
    /// Shared by ThrowSelected and ReturnFlyObjectToBox: the detached inner object and the parent
    /// it is restored to.
    /// </summary>
    Transform flyingObject;
    Transform flyingObjectStartParent;
    /// <summary>
    /// Flies the chosen item's inner object only when flying is enabled, a target is set and the
    /// item has an inner object; otherwise it returns at once.
    /// </summary>
    IEnumerator ThrowSelected()
    {
        var innerObject = _selectedItem.TryGetInnerObject();
        flyingObject = innerObject != null ? innerObject.transform : null;
       var flyData = _data.FlyData;

        print("Throw Selected");
        print("flyData.CanFly = " + flyData.CanFly);
        print("flyData.Target = " + (flyData.Target != null ? flyData.Target.name : "null"));
        print("flyingObject = " + (flyingObject != null ? flyingObject.name : "null"));
        if (flyData.CanFly && flyData.Target != null && flyingObject != null)
        {
            print("Throw Selected");

            flyingObjectStartParent = flyingObject.parent;
            // Without a parent, localScale acts as world scale and the parent's transform no
            // longer moves the object during the flight.
            flyingObject.parent = null;

            Vector3 startPos = flyingObject.position;
            Quaternion startRot = flyingObject.rotation;
            Vector3 startScale = flyingObject.localScale;

            // The ease curve remaps progress, and that eased value drives the height, rotation and
            // scale curves. For an eased value of 0.5, the object sits midway to the target,
            // raised CurveHieght(0.5) units, turned an extra CurveRotation(0.5) degrees about its
            // own up axis, and scaled by CurveScale(0.5); the unclamped lerps let curve values
            // outside 0 to 1 overshoot the target.
            yield return StartCoroutine(ToolAnimations.EvalueteValue(flyData.Duration, (progress) =>
            {
                var progressionValue = flyData.CurveProgressionEase.Evaluate(progress);
                var hieghtValue = flyData.CurveHieght.Evaluate(progressionValue);
                float rotationValue = flyData.CurveRotation.Evaluate(progressionValue);

                float scaleValue = flyData.CurveScale.Evaluate(progressionValue);


                flyingObject.position = Vector3.LerpUnclamped(startPos, flyData.Target.position, progressionValue) + Vector3.up * hieghtValue;
                flyingObject.rotation = Quaternion.LerpUnclamped(startRot, flyData.Target.rotation, progressionValue) * Quaternion.Euler(Vector3.up * rotationValue);
                flyingObject.localScale = startScale * scaleValue;

            }));

        }
    }

    /// <summary>
    /// Reattaches the thrown object to its saved parent at local origin, with identity rotation and
    /// unit scale; it does nothing when ThrowSelected found no inner object.
    /// </summary>
    IEnumerator ReturnFlyObjectToBox()
    {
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

    IEnumerator ShakeItemWithHighResult()
    {
       // Finds the item that ShuffleResalts marked with 1, whether or not the player chose it.
       var highResultItem = Items.Find(x => x.ResultValue == 1);
        if (highResultItem != null)
        {
            yield return StartCoroutine(highResultItem.ActivateTrigger(TRIGGER_SHAKE));

        }
    }

}
