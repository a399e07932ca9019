/*
 * Each public method returns a new Scenario: an ordered task list with one priority, assembled
 * from the small task helpers at the end. Most event scenarios go through GatherAndReact, which
 * runs to a random navigable point near the event, turns to face it and then plays the given
 * reactions; others react in place, and the routines run to a random destination. Paths come from
 * Connections.NavigationNew, and every random value is drawn when the scenario is built, not when
 * it runs.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BoardKings.Population.MaxScripts.Scripts.UI
{
    // Builds the scenarios (lists of tasks) that the scenario manager hands to the bunnies.
    // Routines run without priority, so any event scenario interrupts them.
    public class PopulationScenarioCreator : Connected
    {
        /// <summary>
        /// Routine_0 draws its pause uniformly from SHORT_WAIT to LONG_WAIT, i.e. somewhere between
        /// 0.5 and 3.
        /// </summary>
        private const float SHORT_WAIT = 0.5f;
        private const float MIDDLE_WAIT = 1.5f;
        private const float LONG_WAIT = 3f;
        private const float FOLLOW_DURATION = 5f;
        /// <summary>
        /// PartyAtPlace repeats its effect and animation pair this many times, giving six tasks.
        /// </summary>
        private const int PARTY_SHOTS = 3;

        /// <summary>
        /// A single idle animation at Height priority, the level the vending, board-expanded,
        /// mayor, premium-shop and party scenarios use as well.
        /// </summary>
        public Scenario StopOtherScenario()
        {
            return Create(PopulationTaskPriorityType.Height, Animation(PopulationAnimationType.Idle));
        }

        /// <summary>
        /// Routines 0 to 2 all begin by running to a random destination and stopping a random short
        /// distance away; they differ only in what follows: a random pause, a rest animation, or
        /// turning plus a random talk bubble.
        /// </summary>
        public Scenario Routine_0()
        {
            return Create(PopulationTaskPriorityType.NoPriority, RunTo(Connections.NavigationNew.GetRandomDestinationPoint(), PopulationStopDistance.GetRandomShortDistance()), Wait(Random.Range(SHORT_WAIT, LONG_WAIT)));
        }

        public Scenario Routine_1()
        {
            return Create(PopulationTaskPriorityType.NoPriority, RunTo(Connections.NavigationNew.GetRandomDestinationPoint(), PopulationStopDistance.GetRandomShortDistance()), Animation(PopulationAnimationType.Rest));
        }

        public Scenario Routine_2()
        {
            return Create(PopulationTaskPriorityType.NoPriority, RunTo(Connections.NavigationNew.GetRandomDestinationPoint(), PopulationStopDistance.GetRandomShortDistance()), new TaskRotateTowardsParallel(), Buble(PopulationBubleType.RandomTolk, PopulationBubleAnimationType.BubleTolk));
        }

        /// <summary>
        /// A zero stop distance sends the bunny exactly to position, and it then faces direction,
        /// so each member of a group can be given its own spot and facing.
        /// </summary>
        public Scenario RoutineForGroup_1(Vector3 position, Vector3 direction)
        {
            return Create(PopulationTaskPriorityType.NoPriority, RunTo(position, PopulationStopDistance.Zero), Rotate(direction), Buble(PopulationBubleType.Gibrish, PopulationBubleAnimationType.BubleTolk), Wait(MIDDLE_WAIT));
        }

        /// <summary>
        /// Reacts in place: turns to direction, shows a hi bubble and plays the happy animation.
        /// </summary>
        public Scenario ScenarioLogIn(Transform idol, Vector3 direction)
        {
            return Create(PopulationTaskPriorityType.Middle, Rotate(direction), Buble(PopulationBubleType.Hi, PopulationBubleAnimationType.BubleReaction), Animation(PopulationAnimationType.Happy));
        }

        public Scenario ScenarioChangeIdol(Transform idol, Vector3 direction)
        {
            return Create(PopulationTaskPriorityType.Middle, Rotate(direction), Buble(PopulationBubleType.Wow, PopulationBubleAnimationType.BubleReaction), Animation(PopulationAnimationType.Happy));
        }

        /// <summary>
        /// The facing is point minus audiencePosition: e.g. point (2,0,5) and audience spot (2,0,1)
        /// give (0,0,4), so the bunny faces +z toward point.
        /// </summary>
        public Scenario ScenarioVendingEnter(Vector3 audiencePosition, Vector3 point, float stopDistance)
        {
            return Create(PopulationTaskPriorityType.Height, RunTo(audiencePosition, stopDistance), Rotate(point - audiencePosition), Wait(LONG_WAIT));
        }

        public Scenario ScenarioVendingExit(Vector3 point)
        {
            return Create(PopulationTaskPriorityType.Height, Buble(PopulationBubleType.Bye, PopulationBubleAnimationType.BubleReaction));
        }

        public Scenario ScenarioVendingExitAfterPurchase(Vector3 point)
        {
            return Create(PopulationTaskPriorityType.Height, Buble(PopulationBubleType.Wow, PopulationBubleAnimationType.BubleReaction), Animation(PopulationAnimationType.JumpAndRotate));
        }

        /// <summary>
        /// Upgrade, fixed-building and release-occupy scenarios share the same shape: gather near
        /// point at Middle priority, face it, play happy.
        /// </summary>
        public Scenario ScenarioBuildingUpgrade(Vector3 point)
        {
            return GatherAndReact(PopulationTaskPriorityType.Middle, point, Animation(PopulationAnimationType.Happy));
        }

        /// <summary>
        /// bunnyPosition is a random spot around point rather than the bunny's own position, so the
        /// flight direction is random around the danger; the run covers the long stop distance with
        /// a scare emotion first.
        /// </summary>
        public Scenario ScenarioDamagedDestroyOcucpy(Vector3 point)
        {
            return ScenarioRunAwayFromPoint(point, RandomPointAround(point), PopulationStopDistance.Long, 0f, PopulationEmotionType.Scare);
        }

        public Scenario ScenarioDependencyUpgrade(Vector3 point)
        {
            return GatherAndReact(PopulationTaskPriorityType.Middle, point, Buble(PopulationBubleType.Wow, PopulationBubleAnimationType.BubleReaction), Animation(PopulationAnimationType.Happy));
        }

        public Scenario ScenarioLandMarkPlace(Vector3 point)
        {
            return GatherAndReact(PopulationTaskPriorityType.Middle, point, Buble(PopulationBubleType.Wow, PopulationBubleAnimationType.BubleReaction), Fx(PopulationFxType.Stars, PopulationFxDuration.Short));
        }

        /// <summary>
        /// No movement: turns, waits MIDDLE_WAIT, then plays happy, at Low priority.
        /// </summary>
        public Scenario ScenarioIdleLandmark(Vector3 point, Vector3 direction)
        {
            return Create(PopulationTaskPriorityType.Low, Rotate(direction), Wait(MIDDLE_WAIT), Animation(PopulationAnimationType.Happy));
        }

        public Scenario SenarioReleaseOccupy(Vector3 point)
        {
            return GatherAndReact(PopulationTaskPriorityType.Middle, point, Animation(PopulationAnimationType.Happy));
        }

        public Scenario ScenarioJailedDefault(Vector3 point)
        {
            return GatherAndReact(PopulationTaskPriorityType.Low, point, Buble(PopulationBubleType.Jail, PopulationBubleAnimationType.BubleReaction));
        }

        public Scenario ScenarioOutOfJailed(Vector3 point)
        {
            return Create(PopulationTaskPriorityType.Middle, Buble(PopulationBubleType.Bye, PopulationBubleAnimationType.BubleReaction));
        }

        public Scenario ScenarioJailedAfterAction(Vector3 point)
        {
            return GatherAndReact(PopulationTaskPriorityType.Middle, point, Buble(PopulationBubleType.Cop, PopulationBubleAnimationType.BubleReaction));
        }

        /// <summary>
        /// Height priority with a confetti effect and the party animation.
        /// </summary>
        public Scenario ScenarioBoardExpanded(Vector3 point)
        {
            return GatherAndReact(PopulationTaskPriorityType.Height, point, Fx(PopulationFxType.Confety, PopulationFxDuration.Short), Animation(PopulationAnimationType.PartyShootConfety));
        }

        public Scenario SenarioFixedBuilding(Vector3 point)
        {
            return GatherAndReact(PopulationTaskPriorityType.Middle, point, Animation(PopulationAnimationType.Happy));
        }

        public Scenario SenarioMayorSpeech(Vector3 point)
        {
            return GatherAndReact(PopulationTaskPriorityType.Height, point, Wait(LONG_WAIT), Animation(PopulationAnimationType.Happy));
        }

        /// <summary>
        /// Dice, theme, double, steal, card and similar scenarios react in place with one bubble
        /// and at most one animation or emotion.
        /// </summary>
        public Scenario ScenarioChangeDice(Vector3 point)
        {
            return Create(PopulationTaskPriorityType.Middle, Buble(PopulationBubleType.ChangeDice, PopulationBubleAnimationType.BubleReaction));
        }

        public Scenario ScenarioChangeTheme(Vector3 point, Sprite sprite)
        {
            return Create(PopulationTaskPriorityType.Middle, Buble(PopulationBubleType.ChangeTheme, PopulationBubleAnimationType.BubleReaction, sprite));
        }

        public Scenario ScenarioThrowDouble(Vector3 point)
        {
            return Create(PopulationTaskPriorityType.Middle, Buble(PopulationBubleType.Double, PopulationBubleAnimationType.BubleReaction), Animation(PopulationAnimationType.JumpAndRotate));
        }

        public Scenario SenarioStealSuccess(Vector3 point)
        {
            return Create(PopulationTaskPriorityType.Middle, Buble(PopulationBubleType.StealSuccess, PopulationBubleAnimationType.BubleReaction), Animation(PopulationAnimationType.Happy));
        }

        public Scenario SenarioEnterBoard(Vector3 point)
        {
            return GatherAndReact(PopulationTaskPriorityType.Middle, point, Buble(PopulationBubleType.Hi, PopulationBubleAnimationType.BubleReaction));
        }

        public Scenario SenarioEnterMingleBoard(Vector3 point)
        {
            return Create(PopulationTaskPriorityType.Middle, Buble(PopulationBubleType.What, PopulationBubleAnimationType.BubleReaction));
        }

        public Scenario SenarioStoleFromMe(Vector3 point)
        {
            return Create(PopulationTaskPriorityType.Middle, Buble(PopulationBubleType.Panic, PopulationBubleAnimationType.BubleReaction), Emotion(PopulationEmotionType.Scare, PopulationEmotionDuration.Middle));
        }

        public Scenario ScenarioLandOnCard(Vector3 point)
        {
            return Create(PopulationTaskPriorityType.Middle, Buble(PopulationBubleType.Card, PopulationBubleAnimationType.BubleReaction));
        }

        public Scenario ScenarioGatherAtPoint_Default(Vector3 point)
        {
            return GatherAndReact(PopulationTaskPriorityType.Low, point, Wait(MIDDLE_WAIT));
        }

        public Scenario ScenarioOutOfRolls(Vector3 point)
        {
            return Create(PopulationTaskPriorityType.Low, Buble(PopulationBubleType.KeepRolling, PopulationBubleAnimationType.BubleTolk));
        }

        public Scenario ScenarioLandOnTrain(Vector3 point)
        {
            return GatherAndReact(PopulationTaskPriorityType.Middle, point, Buble(PopulationBubleType.Bye, PopulationBubleAnimationType.BubleReaction));
        }

        public Scenario ScenarioBuyFromPremiumShop()
        {
            return Create(PopulationTaskPriorityType.Height, Animation(PopulationAnimationType.JumpAndRotate), Buble(PopulationBubleType.Love, PopulationBubleAnimationType.BubleReaction));
        }

        /// <summary>
        /// Follows idol at a random long distance for FOLLOW_DURATION, at Low priority.
        /// </summary>
        public Scenario TaskFollowTransformForTime(Transform idol)
        {
            var follow = new TaskFollowTransformForTime { Params = new TaskData { FollowTransformForTime = new DataFollowForTime(idol, PopulationStopDistance.GetRandomLongDistance(), FOLLOW_DURATION, null, false) } };
            return Create(PopulationTaskPriorityType.Low, follow);
        }

        public Scenario Revenge(Vector3 point)
        {
            return GatherAndReact(PopulationTaskPriorityType.Middle, point, Buble(PopulationBubleType.Warning, PopulationBubleAnimationType.BubleReaction), Animation(PopulationAnimationType.Shoot));
        }

        /// <summary>
        /// Tasks in order: a wait only when delay &gt; 0, an emotion only when emotion is not
        /// Default, then the run. The direction is bunnyPosition minus dangerPoint flattened onto
        /// the ground and normalized: danger (0,0,0) and bunny (3,2,4) give (0.6,0,0.8), and
        /// runDistance 10 targets (9,2,12), snapped to the nearest graph point. When the two
        /// positions match horizontally the direction is zero and the target is the bunny's own
        /// spot. Priority is always Middle.
        /// </summary>
        public Scenario ScenarioRunAwayFromPoint(Vector3 dangerPoint, Vector3 bunnyPosition, float runDistance, float delay = 0f, PopulationEmotionType emotion = PopulationEmotionType.Default)
        {
            var tasks = new List<PopulationScenarioTask>();
            if (delay > 0f)
            {
                tasks.Add(Wait(delay));
            }
            if (emotion != PopulationEmotionType.Default)
            {
                tasks.Add(Emotion(emotion, PopulationEmotionDuration.Short));
            }
            var away = Vector3.ProjectOnPlane(bunnyPosition - dangerPoint, Vector3.up).normalized;
            tasks.Add(RunTo(Connections.NavigationNew.GetNearestPointOnGraph(bunnyPosition + away * runDistance), PopulationStopDistance.Short));
            return new Scenario(tasks, PopulationTaskPriorityType.Middle);
        }

        /// <summary>
        /// No movement: three rounds of a confetti effect followed by the party animation.
        /// </summary>
        public Scenario PartyAtPlace()
        {
            var tasks = new List<PopulationScenarioTask>();
            for (var i = 0; i < PARTY_SHOTS; i++)
            {
                tasks.Add(Fx(PopulationFxType.Confety, PopulationFxDuration.Short));
                tasks.Add(Animation(PopulationAnimationType.PartyShootConfety));
            }
            return new Scenario(tasks, PopulationTaskPriorityType.Middle);
        }

        public Scenario ScenarioParty(Vector3 point)
        {
            return GatherAndReact(PopulationTaskPriorityType.Height, point, Fx(PopulationFxType.Confety, PopulationFxDuration.Short), Animation(PopulationAnimationType.PartyShootConfety), Animation(PopulationAnimationType.JumpAndRotate));
        }

        // Runs to a point near the event, faces it, then reacts.
        private Scenario GatherAndReact(PopulationTaskPriorityType priority, Vector3 point, params PopulationScenarioTask[] reactions)
        {
            // A random point around the event may lie off the navigation graph, so it is snapped
            // to the nearest graph point before running there.
            var target = Connections.NavigationNew.GetNearestPointOnGraph(RandomPointAround(point));
            // The facing points from the snapped target to the event, flattened: event (0,1,0) and
            // target (3,0,4) give (-3,0,-4).
            var tasks = new List<PopulationScenarioTask> { RunTo(target, PopulationStopDistance.GetRandomMiddleDistance()), Rotate(Vector3.ProjectOnPlane(point - target, Vector3.up)) };
            tasks.AddRange(reactions);
            return new Scenario(tasks, priority);
        }

        private static Vector3 RandomPointAround(Vector3 point)
        {
            // The normalized circle point is a unit direction, scaled by a random distance, and
            // its y becomes z so the offset lies in the ground plane; e.g. direction (0.6,0.8) and
            // distance 5 give offset (3,0,4).
            var offset = Random.insideUnitCircle.normalized * PopulationStopDistance.GetRandomDistanceAround();
            return point + new Vector3(offset.x, 0f, offset.y);
        }

        private static Scenario Create(PopulationTaskPriorityType priority, params PopulationScenarioTask[] tasks)
        {
            // The params array is copied into a new list that the scenario holds.
            return new Scenario(new List<PopulationScenarioTask>(tasks), priority);
        }

        private RunToPoint RunTo(Vector3 point, float stopDistance)
        {
            // Not static, unlike the other helpers, because the run needs
            // Connections.NavigationNew as its path builder.
            var data = new DataRunToPoint(point, stopDistance, null) { PathBuilder = Connections.NavigationNew };
            return new RunToPoint { Params = new TaskData { RunToPoint = data } };
        }

        /// <summary>
        /// Each helper wraps one task type with a TaskData whose matching data member is set.
        /// </summary>
        private static WaitForTime Wait(float duration)
        {
            return new WaitForTime { Params = new TaskData { WaitForTime = new DataWaitForTime(duration) } };
        }

        private static TaskPlayAnimation Animation(PopulationAnimationType type)
        {
            return new TaskPlayAnimation { Params = new TaskData { PlayAnimation = new DataPlayAnimation(type) } };
        }

        private static TaskPlayBuble Buble(PopulationBubleType type, PopulationBubleAnimationType animationType, Sprite sprite = null)
        {
            return new TaskPlayBuble { Params = new TaskData { PlayBuble = new DataPlayBuble(type, animationType, sprite) } };
        }

        private static TaskRotateTawords Rotate(Vector3 direction)
        {
            return new TaskRotateTawords { Params = new TaskData { RotateTowards = new DataRotateTowards(direction) } };
        }

        private static TaskActivateFX Fx(PopulationFxType type, float duration)
        {
            return new TaskActivateFX { Params = new TaskData { ActivateFx = new DataActivateFx(type, duration) } };
        }

        private static TaskSetEmotion Emotion(PopulationEmotionType type, float duration)
        {
            return new TaskSetEmotion { Params = new TaskData { SetEmotion = new DataSetEmotion(type, duration) } };
        }
    }
}
