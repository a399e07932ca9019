/*
 * Serializable scene references that a mini game needs. They include transforms for the reward,
 * camera, UI anchors and damage, the camera itself, an optional collectable object, the low/high
 * switchable pair, and the scenarios MiniGameManager plays. In a round the order is
 * ScenarioOnStart, then ScenarioOnInputResulRecived, then ScenarioOnHighResalt or
 * ScenarioOnLowResalt. After that comes either ScenarioOnFatalHit followed by
 * ScenarioOnGameTargetReached, or ScenarioOnNonFatalHit. ScenarioOnFinalReward plays after the
 * zoom-out when there is a reward.
 */
using System;
using BoardKings;
using BoardKings.GameCamera;
using UnityEngine;

namespace MiniGames
{

    [Serializable]
    public class MiniGameDataConnections
    {
        public Transform Reward_AtoB_Point;
        public MiniGameUiChooseOneData ChooseOneData;
        public Camera Camera;
        public Transform TransitionLookAtPoint;
        /// <summary>
        /// When this is null, MiniGameManager adds no collectable and skips the collect step and
        /// ScenarioOnCollect.
        /// </summary>
        public GameObject CollectableReward;
        /// <summary>
        /// The progress UI is initialised only when this is set.
        /// </summary>
        public Transform UiPointProgress;
        public Transform UiPointTimer;
        public Transform DamageIndicationPoint;
        public Transform RewardCameraPoint;
        public Transform IdleObjectPoint;
        public MiniGameSwitchableObjectData SwitchableObjectData;

        [Tooltip("This scenario is when the minigame is instantiated, Train travel/Login")]
        public Scenario ScenarioOnCreation;
        
        [Tooltip("This scenario is when the minigame timer is complete")]
        public Scenario ScenarioOnTimerComplete;
        
        [Tooltip("This scenario is when the minigame started, after camera zoomed in")]
        public Scenario ScenarioOnStart;
        
        [Tooltip("This scenario is when the client interaction has been engaged")]
        public Scenario ScenarioOnInputResulRecived;
        
        [Tooltip("This scenario is when the client interaction has activated the Low result")]
        public Scenario ScenarioOnLowResalt;
        
        [Tooltip("This scenario is when the client interaction has activated the High result")]
        public Scenario ScenarioOnHighResalt;
        
        /// <summary>
        /// MiniGameManager still plays this right before ScenarioOnGameTargetReached, so any items
        /// left here run on every win.
        /// </summary>
        [Tooltip("DEPRECATED, please use ScenarioOnGameTargetReached instead")]
        [Obsolete("please use ScenarioOnGameTargetReached instead")]
        [HideInInspector] public Scenario ScenarioOnFatalHit;
        
        [Tooltip("This scenario is when the client interaction has NOT finished the game")]
        public Scenario ScenarioOnNonFatalHit;
        
        [Tooltip("This scenario is when the client interaction has finished the game")]
        public Scenario ScenarioOnGameTargetReached;
        
        public Scenario ScenarioOnCollect;
        
        public Scenario ScenarioOnChooseOneOnInitItems;
        public Scenario ScenarioOnChooseOneSellected;
        public Scenario ScenarioOnChooseOneOnStart;
        /// <summary>
        /// Played when a won, replayable game is started again, before the next round begins.
        /// </summary>
        public Scenario ScenarioOnStartNextIterationInReplayableGame;

        [Tooltip("This scenario is when the a reward is produced at the end, after camera zoom out")]
        public Scenario ScenarioOnFinalReward;
    }

}
