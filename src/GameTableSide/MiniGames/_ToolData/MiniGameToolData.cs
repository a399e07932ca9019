/*
 * Serializable bundle that groups the scene references and settings describing one mini-game in
 * the layout tool. It holds anchor transforms for rewards, UI, camera and damage, the camera and
 * holder objects, the currently selected main, choose-one and timer event types, the tunable
 * values, and three scenario lists.
 */
using MiniGames;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MiniGameToolData {
    public string Name;
    public Transform Reward_AtoB_Point;
    public MiniGameUiChooseOneData ChooseOneData;
    public Camera Camera;
    public Transform TransitionLookAtPoint;
    public GameObject Holder;
    public GameObject CollectableReward;
    public Transform UiPointProgress;
    public Transform UiPointTimer;
    public MiniGameSwitchableObjectData SwitchableObjectData;
    public Transform RewardCameraPoint;
    public Transform IdleObjectPoint;
    public Transform DamageIndicationPoint;
    public MiniGameMainEventType currEventType;
    public MiniGameChooseOneEventType currInputEventType;
    public MiniGameTimerEventType currTimerEventType;
    public GameObject NotAvailableStateGameObjectReference;
    /// <summary>
    /// Created inline, like the three lists below, so a newly constructed instance has an empty
    /// values object and empty lists rather than null.
    /// </summary>
    public MiniGameDataValues Values = new MiniGameDataValues();
    public List<BoardKings.Layouts.Tool.MiniGames.ScenarioTool> ScenariosMain = new List<BoardKings.Layouts.Tool.MiniGames.ScenarioTool>();
    public List<BoardKings.Layouts.Tool.MiniGames.ScenarioTool> ScenariosChooseOne = new List<BoardKings.Layouts.Tool.MiniGames.ScenarioTool>();
    public List<BoardKings.Layouts.Tool.MiniGames.ScenarioTool> ScenariosTimer = new List<BoardKings.Layouts.Tool.MiniGames.ScenarioTool>();
}
