/*
 * Manages the on-screen population: it spawns PopulationItem objects onto the navigation graph,
 * removes or destroys them, and broadcasts settings to every item in Bunnies. AddBunnies creates
 * each item through AddBunny and then calls SetMood, so every item, old or new, gets the current
 * Mood's motion data and timer multiplier. Timer, prize, emotion and scale calls simply loop over
 * Bunnies. The SetBehavior overloads turn game events into calls on the scenario manager in
 * Connections, and ClearPopulation stops those scenarios before destroying the items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Economy;
using BoardKings.LoginSettings;
using BoardKings.PopulationMoral;
using UnityEngine;

namespace BoardKings.Population.MaxScripts
{
    public class PopulationManager : Connected
    {
        /// <summary>
        /// Items are kept in creation order, so RemoveBunies always takes the oldest ones first;
        /// AddBunny also uses the current count to build each name.
        /// </summary>
        public List<PopulationItem> Bunnies;

        /// <summary>
        /// Current population mood; AddBunny reads it for new items and SetMood overwrites it
        /// before pushing it to all items.
        /// </summary>
        public PopulationMoralType Mood;
        public Transform PopulationHolder;

        /// <summary>
        /// визуализация объектов популяции
        /// </summary>
        [SerializeField]
        private GameObject _bannyBase;

        /// <summary>
        /// Наборы различий для отдельных объектов
        /// </summary>
        [SerializeField]
        private List<PopulationItemBody> _bodies;

        /// <summary>
        /// добавить объектов в популяцию.
        /// </summary>
        /// <param name="count">количество.</param>
        public void AddBunnies(int count, Action<BKResource, Vector3> clameCallBack,
            Action<BKResource> appearCallBack, bool ignorBorn)
        {
            // A count of zero or less adds nothing, but SetMood below still runs and re-applies
            // the mood to the existing items.
            for (int i = 0; i < count; i++)
            {
                PopulationItem pi = AddBunny(clameCallBack, appearCallBack, ignorBorn);
                // The item is added only after AddBunny returns, so each call in the loop sees a
                // count one higher than the last.
                Bunnies.Add(pi);
            }

            // Re-applying the stored mood with updateMood false gives the new items the same
            // motion parameters, mood index and timer multiplier as the rest.
            SetMood(Mood, false);
        }

        /// <summary>
        /// добавляется один объект.
        /// </summary>
        /// <returns>The popultion item.</returns>
        private PopulationItem AddBunny(Action<BKResource, Vector3> clameCallBack, Action<BKResource> appearCallBack,
            bool ignorBorn)
        {
            // A random point from the navigation object is snapped to the nearest point on its
            // graph, so spawns land on walkable area.
            Vector3 pos = Connections.NavigationNew.GetNearestPointOnGraph(Connections.NavigationNew
                .GetRandomDestinationPoint());

            // Random yaw only; the float overload of Random.Range can return anything from 0 to
            // 360 inclusive.
            Quaternion rot = Quaternion.Euler(0, UnityEngine.Random.Range(0f, 360), 0);

            GameObject go = Instantiate(_bannyBase, pos, rot);
            go.transform.parent = PopulationHolder;
            // The index is the count before this item joins the list; with 3 items already
            // present, adding two gives Bunny_3 and then Bunny_4.
            go.name = "Bunny_" + Bunnies.Count;
            // The integer overload of Random.Range excludes its upper bound, so every body in
            // _bodies can be chosen; an empty _bodies list makes this index throw.
            PopulationItemBody popBody = _bodies[UnityEngine.Random.Range(0, _bodies.Count)];

            PopulationItem popItem = go.GetComponent<PopulationItem>();
            // New items share the pool's current timer data; SetTimerData does the same for items
            // that already exist.
            popItem.ItemResources.TimerData = Connections.Pool.TimerData;

            // List.Find returns null when no entry matches Mood, and that null is passed to the
            // item.
            popItem.ItemAnimations.MotionParameters = Connections.Moods.MoodsData.MoodsBasic
                .Find(x => x.Mood == Mood);

            // The item gets this manager as its owner plus both resource callbacks; ignorBorn is
            // handed through unchanged.
            popItem.Init(popBody, this, clameCallBack, appearCallBack, ignorBorn);

            return popItem;
        }

        /// <summary>
        /// удалить объекты из популяции
        /// </summary>
        /// <param name="count">количество.</param>
        public void RemoveBunies(int count)
        {
            // The count is clamped to the list size, so asking for more than exist removes them
            // all. A negative count stays negative, and the array allocation below then throws
            // OverflowException.
            count = Mathf.Min(Bunnies.Count, count);
            PopulationItem[] itemsToRemove = new PopulationItem[count];

            // The first items are copied out before any are removed, because removing while
            // reading by index would shift later items forward.
            for (int i = 0; i < count; i++)
            {
                itemsToRemove[i] = Bunnies[i];
            }

            for (int i = 0; i < count; i++)
            {
                // Each item leaves the list before RemoveBunny runs, so nothing the item triggers
                // during removal sees it in Bunnies.
                Bunnies.Remove(itemsToRemove[i]);
                itemsToRemove[i].RemoveBunny();
            }
        }

        /// <summary>
        /// убрать всю популяцию
        /// </summary>
        public void ClearPopulation()
        {
            // Scenarios are stopped first so none of them goes on driving items that are about to
            // be destroyed.
            Connections.ScenarioManager.StopAllCoroutines();
            // A snapshot is taken and Bunnies is emptied up front, so the list is already empty
            // while the items are torn down.
            var items = Bunnies.ToArray();
            Bunnies.Clear();
            for (int i = 0; i < items.Length; i++)
            {
                var item = items[i];
                // The item's coroutines are cleared before Destroy, which Unity carries out only
                // at the end of the frame.
                item.ClearCoroutinesBeforDestroy();
                Destroy(item.gameObject);
            }
        }

        public void StopAllTimers()
        {
            foreach (PopulationItem popI in this.Bunnies)
            {
                popI.ItemResources.StopTimer();
            }
        }

        public void ClearPrizes()
        {
            foreach (PopulationItem popI in this.Bunnies)
            {
                popI.ItemResources.ClearPrize();
            }
        }

        public void StartTimers()
        {
            foreach (PopulationItem popI in this.Bunnies)
            {
                popI.ItemResources.StartTimer();
            }
        }

        /// <summary>
        /// Re-points every existing item at the pool's current timer data. Items spawned later get
        /// it in AddBunny.
        /// </summary>
        public void SetTimerData()
        {
            foreach (PopulationItem popI in this.Bunnies)
            {
                popI.ItemResources.TimerData = Connections.Pool.TimerData;
            }
        }

        public Scenario GetScenarioOfType(PopulationBodyType bodyType)
        {
            // Returns the scenario manager's basic scenario whatever bodyType is passed.
            return Connections.ScenarioManager.GetScenarioBasic();
        }

        //Только для поведения популяции
        public void SetBehavior(PopulationEventTransformType eventType, Transform trans)
        {
            // Only the two transform-based events are handled; any other value does nothing.
            switch (eventType)
            {
                case PopulationEventTransformType.PlayerLogIn:
                    Connections.ScenarioManager.SetSenarioLogIn(trans);
                    break;
                case PopulationEventTransformType.ChangeIdol:
                    Connections.ScenarioManager.SetSenarioChangeIdol(trans);
                    break;
            }
        }

        /// <summary>
        /// Устанавливает который в данный момент играют для всей популяции
        /// </summary>
        /// <param name="point">world точка на карте, где популяция начнёт играть экшн</param>
        /// <param name="eventType">тип события в игре, определяет, какой экшн будет играть популяция</param>
        public void SetBehavior(PopulationEventType eventType, Vector3 point, Sprite sprite = null)
        {
            // Each event type picks one scenario setter on the scenario manager, which makes the
            // population act at the world point. Values with no case do nothing.
            switch (eventType)
            {
                case PopulationEventType.BuildingUpgrade:
                    Connections.ScenarioManager.SetSenarioBuildingUpgrade(point);
                    break;
                case PopulationEventType.DependencyUpgrade:
                    Connections.ScenarioManager.SetSenarioDependencyUpgrade(point);
                    break;
                case PopulationEventType.LandmarkPlace:
                    Connections.ScenarioManager.SetSenarioLandmarkPlace(point);
                    break;
                case PopulationEventType.IdleLandmark:
                    Connections.ScenarioManager.SetSenarioIdleLandmark(point);
                    break;
                case PopulationEventType.ReleaseOccupy:
                    Connections.ScenarioManager.SetSenarioReleaseOccupy(point);
                    break;
                case PopulationEventType.JailedDefault:
                    Connections.ScenarioManager.SetJailedDefault(point);
                    break;
                case PopulationEventType.JailedAfterAction:
                    Connections.ScenarioManager.SetJailedAfterAction(point);
                    break;
                case PopulationEventType.OutOfJail:
                    Connections.ScenarioManager.SetOutOfJailed(point);
                    break;
                case PopulationEventType.BoardExpanded:
                    Connections.ScenarioManager.SetBoardExpanded(point);
                    break;
                case PopulationEventType.FixedBuilding:
                    Connections.ScenarioManager.SetSenarioFixedBuilding(point);
                    break;
                case PopulationEventType.MayorSpeech:
                    Connections.ScenarioManager.SetSenarioMayorSpeech(point);
                    break;
                // Damage, Occupy and Destroy share one scenario.
                case PopulationEventType.Damage:
                case PopulationEventType.Occupy:
                case PopulationEventType.Destroy:
                    Connections.ScenarioManager.SetSenarioDamagedDestroyOcucpy(point);
                    break;
                case PopulationEventType.LandOnCard:
                    Connections.ScenarioManager.SetSenarioLandOnCard(point);
                    break;
                case PopulationEventType.LandOnGo:
                    Connections.ScenarioManager.SetSenarioLandOnGo(point);
                    break;
                case PopulationEventType.LandOnSteal:
                    Connections.ScenarioManager.SetSenarioLandOnGo(point);
                    break;
                case PopulationEventType.LandOnTrain:
                    Connections.ScenarioManager.SetSenarioLandOnTrain(point);
                    break;
                case PopulationEventType.VendingEnter:
                    Connections.ScenarioManager.SetScenarioVendingEnter(point);
                    break;
                case PopulationEventType.VendingExit:
                    Connections.ScenarioManager.SetScenarioVendingExit(point);
                    break;
                case PopulationEventType.VendingExitAfterPurchase:
                    Connections.ScenarioManager.SetScenarioVendingExitAfterPurchase(point);
                    break;
                case PopulationEventType.MinglePlayerGotIntoJail:
                    Connections.ScenarioManager.SetSenarioMinglePlayerGotIntoJail(point);
                    break;
                case PopulationEventType.StoleFromMe:
                    Connections.ScenarioManager.SetSenarioStoleFromMe(point);
                    break;
                case PopulationEventType.EnterMingleBoard:
                    Connections.ScenarioManager.SetSenarioEnterMingleBoard(point);
                    break;
                case PopulationEventType.StealSuccess:
                    Connections.ScenarioManager.SetSenarioStealSuccess(point);
                    break;
                case PopulationEventType.EnterOwnBoard:
                    Connections.ScenarioManager.SetSenarioEnterBoard(point);
                    break;
                case PopulationEventType.ThrowDouble:
                    Connections.ScenarioManager.SetSenarioThrowDouble(point);
                    break;
                case PopulationEventType.BuyFromPremiumShop:
                    // This scenario takes no position, so point is ignored for this event.
                    Connections.ScenarioManager.SetSenarioBuyFromPremiumShop();
                    break;
                case PopulationEventType.OutOfRolls:
                    Connections.ScenarioManager.SetScenarioOutOfRolls(point);
                    break;
                case PopulationEventType.ChangeDice:
                    Connections.ScenarioManager.SetSenarioChangeDice(point);
                    break;
                case PopulationEventType.ChangeTheme:
                    // This is the only case that uses the optional sprite; with the default null,
                    // null is passed on.
                    Connections.ScenarioManager.SetSenarioChangeTheme(point, sprite);
                    break;
                case PopulationEventType.Party:
                    Connections.ScenarioManager.SetSenarioParty(point);
                    break;
                case PopulationEventType.DoNothing:
                    // DoNothing does not start a new scenario; it stops the other scenario
                    // instead.
                    Connections.ScenarioManager.StopOtherScenario();
                    break;
            }
        }

        /// <summary>
        /// Устанавливает задержанную эмоцию для всей популяции
        /// </summary>
        /// <param name="_type">тип эмоции</param>
        public void SetEmotion(PopulationEmotionType _type)
        {
            foreach (PopulationItem popI in this.Bunnies)
            {
                // Every item gets the same emotion with a fixed 5.0 argument; an empty population
                // does nothing.
                popI.ItemEmotions.SetEmotion(_type, 5.0f);
            }
        }

        /// <summary>
        /// устанавливает постоянную эмоцию для всей популяции
        /// </summary>
        /// <param name="mood">эмоция</param>
        public void SetMood(PopulationMoralType mood, bool updateMood)
        {
            // Stored first because the lookups below and later AddBunny calls read Mood.
            Mood = mood;

            // FirstOrDefault yields null when the mood data has no entry for this mood, and items
            // then receive null motion parameters.
            PopulationMotionParameters motionP =
                Connections.Moods.MoodsData.MoodsBasic.FirstOrDefault(x => x.Mood == Mood);

            // Defaults to 1.0 when the pool has no multiplier list or no entry for this mood. For
            // example, an entry of 1.5 for Upset makes Upset items get 1.5.
            float multiplier = 1.0f;
            if (Connections.Pool.MoodTimerMultiplier != null)
            {
                var moodMult = Connections.Pool.MoodTimerMultiplier.Find(x => x.MoralType == mood);
                if (moodMult != null)
                {
                    multiplier = moodMult.Multiplier;
                }
            }

            // Maps the six named moods to indices 0 to 5 in order from Angry to Overjoyed; any
            // other value keeps 0, the same index as Angry.
            int mIndex = 0;
            switch (Mood)
            {
                case PopulationMoralType.Angry:
                    mIndex = 0;
                    break;
                case PopulationMoralType.Upset:
                    mIndex = 1;
                    break;
                case PopulationMoralType.Worried:
                    mIndex = 2;
                    break;
                case PopulationMoralType.Apathetic:
                    mIndex = 3;
                    break;
                case PopulationMoralType.Satisfied:
                    mIndex = 4;
                    break;
                case PopulationMoralType.Overjoyed:
                    mIndex = 5;
                    break;
            }

            foreach (PopulationItem popI in this.Bunnies)
            {
                // The same parameters, index and multiplier go to every item, and updateMood is
                // passed through unchanged.
                popI.SetMood(motionP, mIndex, updateMood, multiplier);
            }
        }

        public void SetResourcesScale(Vector3 scale)
        {
            foreach (PopulationItem popI in this.Bunnies)
            {
                // Applies one scale to each item's resource display; ResetResourcesScale below
                // undoes it per item.
                popI.ItemResources.SetScale(scale);
            }
        }

        public void ResetResourcesScale()
        {
            foreach (PopulationItem popI in this.Bunnies)
            {
                popI.ItemResources.ResetScale();
            }
        }
    }
}
