/*
 * Acts as the single entry point through which the rest of the game drives the board's bunny
 * population, forwarding each call to the navigation, population, pool and scenario objects
 * reached through Connections. Init must run first: it stores the claim and appear callbacks that
 * later PopulationAdd and DebugPopulationInit calls hand to new bunnies, loads the nav mesh, sets
 * the mood and resource ranges, and spawns the starting bunnies. Avoid targets live in the
 * scenario manager's shared list, and every edit to that list is bracketed by stopping and
 * restarting the radius check. Reset and ClearPopulationResources tear state down to different
 * depths.
 */
using BoardKings.Economy;
using BoardKings.LoginSettings;
using BoardKings.PopulationMoral;
using DG.Tweening;
using Facebook.Unity;
using MiniGames;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BoardKings.Population.MaxScripts
{
    public class PopulationFacade : Connected
    {
        //Appear/claim callbacks
        private Action<BKResource, Vector3> _clameCallBack;
        private Action<BKResource> _appearCallBack;

        private bool _isOwnBoard;

        /// <summary>
        /// Set-up runs in a fixed order: navigation mesh, mood, resource ranges, then the initial
        /// bunnies, so the bunnies are created after the pool ranges are already in place.
        /// </summary>
        public void Init(
            Action<BKResource, Vector3> clameCallBack,
            bool isOwnBoard,
            Mesh navMesh,
            PopulationMoralType mood,
            int bunnyCount,
            BunniesVisualSettings ranges,
            Action<BKResource> appearCallBack
        )
        {
            // The callbacks are kept so that later spawns reuse the same claim and appear
            // handlers; before Init runs, both are null.
            _appearCallBack = appearCallBack;
            _clameCallBack = clameCallBack;
            _isOwnBoard = isOwnBoard;

            //Init nav map
            Connections.NavigationNew.Init(navMesh);

            //Playing animation population
            Connections.Population.Mood = mood;

            //Set Pool
            Connections.Pool.SetResourcesRanges(ranges);

            //Set bunnu
            Connections.Population.AddBunnies(bunnyCount, _clameCallBack, _appearCallBack, true);
        }

        public void SetBunniesVisibility(bool show)
        {
            // Hides or shows the population root object and everything beneath it in one call.
            Connections.Population.gameObject.SetActive(show);
        }

        public void Reset()
        {
            // This is a full teardown: it removes the bunnies, empties the prize pool and drops
            // every avoid target, whereas ClearPopulationResources keeps the bunnies.
            Connections.Population.ClearPopulation();

            Connections.Pool.Clear();

            Connections.ScenarioManager.ClearAllAviodTargets();
        }

        //SERVICE METHODS ______________________________________
        public void PopulationSetMood(PopulationMoralType mood)
        {
            Connections.Population.SetMood(mood, true);
        }

        public void DebugPopulationInit(int bunnyCount)
        {
            Connections.Population.AddBunnies(bunnyCount, _clameCallBack, _appearCallBack, true);
        }

        public void PopulationAdd(int count)
        {
            // Passes false for the final flag, where Init and DebugPopulationInit pass true, so
            // runtime additions are set up differently from the initial batch.
            Connections.Population.AddBunnies(count, _clameCallBack, _appearCallBack, false);
        }
        public void PopulationRemove(int count)
        {
            Connections.Population.RemoveBunies(count);
        }

        public void AddEvent(PopulationEventType eventType, Vector3 point, Sprite sprite = null)
        {
            Connections.Population.SetBehavior(eventType, point, sprite);
        }

        public string AddEvent(PopulationEventTransformType eventType, Transform trans)
        {
            Connections.Population.SetBehavior(eventType, trans);
            return "token";
        }

        public string AddAvoidTarget(PopulationAvoidType avoidType, Transform avoidTransform)
        {

            // Radius checking is halted while the shared avoid list is edited and restarted
            // afterwards, so the new target is included.
            Connections.ScenarioManager.StopCheckRadiuses();

            Connections.ScenarioManager.AvoidTargets.Add(new PopulationAvoidTarget(avoidTransform, avoidType));

            Connections.ScenarioManager.StartCheckTargetRadiusesForBunnies();

            return "token";
        }

        public string RemoveAvoidTarget(PopulationAvoidType avoidType, Transform avoidTransform)
        {
            Connections.ScenarioManager.StopCheckRadiuses();

            // Matching is done on the transform alone; if the same transform was added twice, each
            // call removes only the first entry.
            var avoidTargetToRemove = Connections.ScenarioManager.AvoidTargets.Find((x) => x.AvoidTransform == avoidTransform);

            if(avoidTargetToRemove != null)
            {
                Connections.ScenarioManager.AvoidTargets.Remove(avoidTargetToRemove);
            }

            // Checking is restarted only while targets remain, so an emptied list leaves it
            // stopped.
            if(Connections.ScenarioManager.AvoidTargets.Count > 0)
            {
                Connections.ScenarioManager.StartCheckTargetRadiusesForBunnies();
            }
            

            return "token";
        }

        public void PopulationAddResources(BKResource resources)
        {
            Connections.Pool.AddData(resources);
        }

        public void SetResourcesRanges(BunniesVisualSettings ranges)
        {
            Connections.Pool.SetResourcesRanges(ranges);
            // Also applies the shuffle flag, which Init does not set.
            Connections.Pool.SetShuffle(ranges.IsNeedShuffle);
        }

        public void OnRoll()
        {
            Connections.Pool.StartTimerOnRoll();
        }
        public void Pool_Set_Ranges()
        {

        }
        public void Clear_Pool()
        {
            Connections.Pool.Clear();
        }

        public void DebugAddResources()
        {
            Connections.Pool.DebugAddData();
        }

        public void SetResourcesScale(Vector3 scale)
        {
            Connections.Population.SetResourcesScale(scale);
        }

        public void ClearPopulationResources()
        {
            // Removes resource state while leaving the bunnies in place: timers stop first, then
            // held prizes and scale are reset, and finally the pool is emptied.
            Connections.Population.StopAllTimers();
            Connections.Population.ClearPrizes();
            Connections.Population.ResetResourcesScale();
            Connections.Pool.Clear();
        }
    }
}
