/*
 * Turns game events into crowd behaviour. Most public methods pick bunnies from
 * Connections.Population.Bunnies: all of them, a random share, or those near a point. Each chosen
 * bunny gets a Scenario built by Connections.ScenarioCreator through ExecuteScenario. Selection
 * runs through ExecuteScenarioOnPercentage, GetRandomGroup with PersentageToCount, and
 * GetBunniesAtRadius, which follows list order. Some methods also place bunnies in a ring or a
 * fan, or set emotions directly. A separate coroutine, started and stopped by its own methods,
 * polls AvoidTargets every 0.1 seconds and sends nearby bunnies running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
namespace BoardKings.Population.MaxScripts
{
    public class PopulationScenarioManager : Connected
    {
        /// <summary>
        /// Percent shares of the population used for random groups. SMALE (30) is also reused below
        /// as a 30-in-100 emotion chance and as a base angle in degrees.
        /// </summary>
        private const float RANDOM_GROUP_PERSENTAGE_SMALE = 30;
        private const float RANDOM_GROUP_PERSENTAGE_MIDDLE = 50;

        /// <summary>
        /// Vending formation: the centre sits 1.05 units past the nearest graph point, and each
        /// bunny stands 1.25 units from that centre, spread over a 120-degree arc.
        /// </summary>
        private const float VENDING_MACHINE_STOPPING_DISTANCE_FACTOR = 1.05f;
        private const float VENDING_MACHINE_STOPPING_DISTANCE = 1.25f;
        private const float VENDING_MACHINE_AUDIENCE_ANGLE = 120;
        
        /// <summary>
        /// Handle of the avoid-target polling coroutine. Only the handle from the most recent start
        /// is kept, so StopCheckRadiuses stops only that coroutine.
        /// </summary>
        private Coroutine coroutineCheckRadiuses;

        /// <summary>
        /// Targets read by CheckTargetRadiusesForBunnies on each tick; ClearAllAviodTargets empties
        /// the list.
        /// </summary>
        public List<PopulationAvoidTarget> AvoidTargets = new List<PopulationAvoidTarget>();

        /// <summary>
        /// Calls the creator's StopOtherScenario once per bunny across the whole population and
        /// hands each result to that bunny.
        /// </summary>
        public void StopOtherScenario()
        {
            ExecuteScenarioOnPercentage(100, () => 
                Connections.ScenarioCreator.StopOtherScenario());
        }


        /// <summary>
        /// Returns a routine Scenario from the creator without assigning it to anyone. Only cases 3
        /// and 4 have a side effect: they also send a random group through SetGroupRoutine before
        /// returning.
        /// </summary>
        public Scenario GetScenarioBasic()
        {
            int randomNum = UnityEngine.Random.Range(0, 0);
            switch (randomNum)
            {
                case 0: return Connections.ScenarioCreator.Routine_0();
                case 1: return Connections.ScenarioCreator.Routine_1();
                case 2: return Connections.ScenarioCreator.Routine_2();
                case 3:
                    SetGroupRoutine(RANDOM_GROUP_PERSENTAGE_MIDDLE);
                    return Connections.ScenarioCreator.Routine_0();
                case 4:
                    SetGroupRoutine(RANDOM_GROUP_PERSENTAGE_MIDDLE);
                    return Connections.ScenarioCreator.Routine_0();
                default: return Connections.ScenarioCreator.Routine_0();
            }

        }

        /// <summary>
        /// Sends a random group to stand in a ring around one random navigation destination, each
        /// member facing the centre. Group size comes from the 30 percent share, with at least 1;
        /// for example, 20 bunnies gives floor(6) = 6.
        /// </summary>
        public void SetGroupRoutine(float populationPersentageToTask)
        {
            List<PopulationItem> group = GetRandomGroup(PersentageToCount(RANDOM_GROUP_PERSENTAGE_SMALE));
            // Every member shares this destination as the ring centre.
            Vector3 destinationPoint = Connections.NavigationNew.GetRandomDestinationPoint();
            int currentIndex = 0;
            foreach (PopulationItem groupMember in group)
            {
                // Member i sits at angle 360/count·i on a circle of radius count·0.02 + 0.5. For 5
                // members that gives 72-degree steps at radius 0.6.
                Vector3 position = destinationPoint +
                                   Quaternion.Euler(Vector3.up * (360f / group.Count) * currentIndex) * Vector3.forward *
                                   (group.Count * 0.02f + 0.5f);
                // Points from the ring slot back to the centre, so every member faces inward.
                Vector3 direction = (destinationPoint - position).normalized;
                Scenario groupStepScenario = Connections.ScenarioCreator.RoutineForGroup_1(position, direction);
                groupStepScenario.IsLocked = true;
                groupMember.ExecuteScenario(groupStepScenario);
                currentIndex++;
            }
        }

        /// <summary>
        /// Gives every bunny a log-in scenario facing the idol, with the direction taken from that
        /// bunny's own position. A null idol breaks out on the first bunny, so nobody gets a
        /// scenario.
        /// </summary>
        public void SetSenarioLogIn(Transform idol)
        {
            List<PopulationItem> population = Connections.Population.Bunnies;
            foreach (PopulationItem groupMember in population)
            {
                if (idol != null)
                {
                    Vector3 direction = (idol.position - groupMember.transform.position).normalized;
                    groupMember.ExecuteScenario(Connections.ScenarioCreator.ScenarioLogIn(idol, direction));
                }
                else
                {
                    break;
                }
            }
        }
        
        /// <summary>
        /// Same pattern as SetSenarioLogIn, with the change-idol scenario and the same early exit
        /// on a null idol.
        /// </summary>
        public void SetSenarioChangeIdol(Transform idol)
        {
            List<PopulationItem> population = Connections.Population.Bunnies;
            foreach (PopulationItem groupMember in population)
            {
                if (idol != null)
                {
                    Vector3 direction = (idol.position - groupMember.transform.position).normalized;
                    groupMember.ExecuteScenario(Connections.ScenarioCreator.ScenarioChangeIdol(idol, direction));
                }
                else
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Arranges the whole population in a fan that faces the vending point. The fan centre lies
        /// 1.05 units beyond the nearest navigation-graph point, on the line from point through
        /// that graph point. Bunny i takes the i-th slot of the fan.
        /// </summary>
        public void SetScenarioVendingEnter(Vector3 point)
        {
            var nearestPointOnGraph = Connections.NavigationNew.GetNearestPointOnGraph(point);
            // If point already lies on the graph, the difference is zero and direction stays zero.
            // Every slot then collapses onto the graph point.
            var direction = (nearestPointOnGraph - point).normalized * VENDING_MACHINE_STOPPING_DISTANCE_FACTOR;
            
            var audienceCenter = nearestPointOnGraph + direction;

            var population = Connections.Population.Bunnies;
            // Every bunny gets a slot, so the angle between slots shrinks as the population grows.
            var audienceCount = population.Count;
            for (int i = 0; i < audienceCount; i++)
            {
                var audiencePosition = GetAudiencePositionAroundPoint(audienceCenter, direction, audienceCount, i);
                var bunny = population[i];
                // Each bunny walks to its own slot with zero stop distance, and the vending point
                // itself is passed along as well.
                bunny.ExecuteScenario(Connections.ScenarioCreator.ScenarioVendingEnter(audiencePosition, point, PopulationStopDistance.Zero));
            }
        }

        /// <summary>
        /// Spreads slots over a 120-degree arc that starts 30 degrees from the side axis. With 5
        /// bunnies the step is 120/4 = 30, giving 30, 60, 90, 120 and 150 degrees, each 1.25 units
        /// from targetPoint.
        /// </summary>
        private Vector3 GetAudiencePositionAroundPoint(Vector3 targetPoint, Vector3 direction, int audienceCount, int audienceMemberIndex)
        {
            // Max(1, …) avoids a division by zero when there is one bunny. That bunny gets an
            // offset of 120 but index 0, so its angle is 30.
            var angelOffset = VENDING_MACHINE_AUDIENCE_ANGLE / Mathf.Max(1, audienceCount - 1);
            var angeleBase = RANDOM_GROUP_PERSENTAGE_SMALE;
            var bunnyAngle = angeleBase + audienceMemberIndex * angelOffset;
            var rotation = Quaternion.AngleAxis(bunnyAngle, Vector3.up);
            // The cross product with up gives the horizontal side axis perpendicular to direction,
            // and the arc is rotated from there around the vertical axis.
            var sidesDirection = Vector3.Cross(direction.normalized, Vector3.up);
            return targetPoint + (rotation * sidesDirection).normalized * VENDING_MACHINE_STOPPING_DISTANCE;
        }
        
        public void SetScenarioVendingExit(Vector3 point)
        {
            ExecuteScenarioOnPercentage(100, () => 
                Connections.ScenarioCreator.ScenarioVendingExit(point));
        }

        public void SetScenarioVendingExitAfterPurchase(Vector3 point)
        {
            ExecuteScenarioOnPercentage(100, () =>
                Connections.ScenarioCreator.ScenarioVendingExitAfterPurchase(point));
        }

        public void SetSenarioBuildingUpgrade(Vector3 point)
        {
            ExecuteScenarioOnPercentage(100,() => 
                Connections.ScenarioCreator.ScenarioBuildingUpgrade(point));
        }

        /// <summary>
        /// Sends every bunny, in random order, to the damage scenario and clears its emotions. Each
        /// bunny then has a 30-in-100 chance to show Scare for the middle duration.
        /// </summary>
        public void SetSenarioDamagedDestroyOcucpy(Vector3 point)
        {
            float scarePercentage = RANDOM_GROUP_PERSENTAGE_SMALE;
            List<PopulationItem> group = GetRandomGroup(PersentageToCount(100));
            foreach (PopulationItem groupMember in group)
            {
                groupMember.ExecuteScenario(Connections.ScenarioCreator.ScenarioDamagedDestroyOcucpy(point));
                groupMember.ItemEmotions.HideAll();
                // Random.Range(0, 100) on ints yields 0 to 99, so "< 30" hits 30 of the 100
                // values.
                if (UnityEngine.Random.Range(0, 100) < scarePercentage)
                {
                    groupMember.ItemEmotions.SetEmotion(PopulationEmotionType.Scare, PopulationEmotionDuration.Middle);
                }
            }
        }

        public void SetSenarioDependencyUpgrade(Vector3 point)
        {
            ExecuteScenarioOnPercentage(100,() => 
                Connections.ScenarioCreator.ScenarioDependencyUpgrade(point));
        }

        public void SetSenarioLandmarkPlace(Vector3 point)
        {
            ExecuteScenarioOnPercentage(100,() => 
                Connections.ScenarioCreator.ScenarioLandMarkPlace(point));
        }

        /// <summary>
        /// Only the first bunny in list order within 1.8 units, if there is one, gets the landmark
        /// idle scenario facing the point.
        /// </summary>
        public void SetSenarioIdleLandmark(Vector3 point)
        {
            List<PopulationItem> group = GetBunniesAtRadius(1, point, 1.8f);
            foreach (PopulationItem groupMember in group)
            {
                Vector3 direction = (point - groupMember.transform.position).normalized;
                groupMember.ExecuteScenario(Connections.ScenarioCreator.ScenarioIdleLandmark(point, direction));
            }
        }

        public void SetSenarioReleaseOccupy(Vector3 point)
        {
            // Picks 30 percent of the population at random, with at least one bunny.
            ExecuteScenarioOnPercentage(30, () => 
                Connections.ScenarioCreator.SenarioReleaseOccupy(point));
        }

        public void SetJailedDefault(Vector3 point)
        {
            ExecuteScenarioOnPercentage(100,() => 
                Connections.ScenarioCreator.ScenarioJailedDefault(point));
        }

        public void SetOutOfJailed(Vector3 point)
        {
            ExecuteScenarioOnPercentage(100,() => 
                Connections.ScenarioCreator.ScenarioOutOfJailed(point));
        }

        public void SetJailedAfterAction(Vector3 point)
        {
            ExecuteScenarioOnPercentage(100,() => 
                Connections.ScenarioCreator.ScenarioJailedAfterAction(point));
        }

        public void SetBoardExpanded(Vector3 point)
        {
            ExecuteScenarioOnPercentage(100,() => 
                Connections.ScenarioCreator.ScenarioBoardExpanded(point));
        }

        public void SetSenarioFixedBuilding(Vector3 point)
        {
            ExecuteScenarioOnPercentage(30,() => 
                Connections.ScenarioCreator.SenarioFixedBuilding(point));
        }

        public void SetSenarioMayorSpeech(Vector3 point)
        {
            ExecuteScenarioOnPercentage(100,() => 
                Connections.ScenarioCreator.SenarioMayorSpeech(point));
        }

        public void SetSenarioChangeDice(Vector3 point)
        {
            ExecuteScenarioOnPercentage(100, () => 
                Connections.ScenarioCreator.ScenarioChangeDice(point));
        }

        public void SetSenarioChangeTheme(Vector3 point, Sprite sprite)
        {
            ExecuteScenarioOnPercentage(30, () => 
                Connections.ScenarioCreator.ScenarioChangeTheme(point, sprite));
        }
        
         public void SetSenarioThrowDouble(Vector3 point)
        {
            ExecuteScenarioOnPercentage(50,() => 
                Connections.ScenarioCreator.ScenarioThrowDouble(point));
        }

        public void SetSenarioStealSuccess(Vector3 point)
        {
            ExecuteScenarioOnPercentage(30,() => 
                Connections.ScenarioCreator.SenarioStealSuccess(point));
        }

        public void SetSenarioEnterBoard(Vector3 point)
        {
            ExecuteScenarioOnPercentage(50,() => 
                Connections.ScenarioCreator.SenarioEnterBoard(point));
        }

        public void SetSenarioEnterMingleBoard(Vector3 point)
        {
            ExecuteScenarioOnPercentage(30,() => 
                Connections.ScenarioCreator.SenarioEnterMingleBoard(point));
        }
        
        public void SetSenarioStoleFromMe(Vector3 point)
        {
            ExecuteScenarioOnPercentage(50,() => 
                Connections.ScenarioCreator.SenarioStoleFromMe(point));
        }

        public void SetSenarioLandOnCard(Vector3 point)
        {
            ExecuteScenarioOnPercentage(50,() => 
                Connections.ScenarioCreator.ScenarioLandOnCard(point));
        }

        /// <summary>
        /// Picks up to 30 bunnies closer than 4 units, taken in list order rather than by distance.
        /// </summary>
        public void SetSenarioLandOnGo(Vector3 point)
        {
            ExecuteScenarioOnBunniesAtRadius(30, point, 4, () =>
                Connections.ScenarioCreator.ScenarioGatherAtPoint_Default(point));
        }

        public void SetSenarioLandOnSteal(Vector3 point)
        {
            ExecuteScenarioOnBunniesAtRadius(30, point, 4, () =>
                Connections.ScenarioCreator.ScenarioGatherAtPoint_Default(point));
        }

        public void SetScenarioOutOfRolls(Vector3 point)
        {
            ExecuteScenarioOnPercentage(20, () =>
                Connections.ScenarioCreator.ScenarioOutOfRolls(point));
        }

        /// <summary>
        /// Same selection as the land-on-Go case, but with a radius of 5.
        /// </summary>
        public void SetSenarioLandOnTrain(Vector3 point)
        {
            ExecuteScenarioOnBunniesAtRadius(30, point, 5, () => 
                Connections.ScenarioCreator.ScenarioLandOnTrain(point));
        }

        /// <summary>
        /// Every bunny gets the premium-shop scenario. Its emotions are cleared first, so a
        /// successful 40-in-100 in-love roll is shown alone for 3.
        /// </summary>
        public void SetSenarioBuyFromPremiumShop()
        {
            float inLoveProbability = 40f;
            float inLoveDuration = 3;
            var population = Connections.Population.Bunnies;
            foreach (PopulationItem groupMember in population)
            {
                groupMember.ExecuteScenario(Connections.ScenarioCreator.ScenarioBuyFromPremiumShop());
                groupMember.ItemEmotions.HideAll();
                if (UnityEngine.Random.Range(0, 100) < inLoveProbability)
                {
                    groupMember.ItemEmotions.SetEmotion(PopulationEmotionType.Inlove, inLoveDuration);
                }
            }
        }

        /// <summary>
        /// Reads idol.position at once, so a null idol throws before any bunny is chosen. Up to 30
        /// bunnies within 10 units then follow the idol.
        /// </summary>
        public void SetFollowPlayerForTime(Transform idol)
        {
            ExecuteScenarioOnBunniesAtRadius(30, idol.position, 10,
                () => Connections.ScenarioCreator.TaskFollowTransformForTime(idol));
        }

        public void SetRevenge(Vector3 point)
        {
            ExecuteScenarioOnBunniesAtRadius(30, point, 10, () =>
                Connections.ScenarioCreator.Revenge(point));
        }

        /// <summary>
        /// Calling this again starts a second loop and overwrites the stored handle.
        /// </summary>
        public void StartCheckTargetRadiusesForBunnies()
        {
            coroutineCheckRadiuses = StartCoroutine(CheckTargetRadiusesForBunnies());
        }

        public void StopCheckRadiuses()
        {
            if (coroutineCheckRadiuses != null)
            {
                StopCoroutine(coroutineCheckRadiuses);
            }
        }

        /// <summary>
        /// Stops the polling loop and drops every target. Polling stays off until
        /// StartCheckTargetRadiusesForBunnies runs again.
        /// </summary>
        public void ClearAllAviodTargets()
        {
            StopCheckRadiuses();
            AvoidTargets.Clear();
        }

        /// <summary>
        /// Every 0.1 seconds, for each avoid target, finds up to 30 bunnies within 1.5 units in
        /// list order and gives each a low-priority run-away scenario. Mingle players push bunnies
        /// 2.5 units away and add Scare, while police cars and dice push them 1 unit. Target types
        /// outside the switch are skipped. The whole target list is walked before the coroutine
        /// yields, so the list may change between ticks.
        /// </summary>
        IEnumerator CheckTargetRadiusesForBunnies()
        {
            float searchFriquency = 0.1f;
            float emotionDuration = 1f;
            float runDistanceEnemy = 2.5f;
            float runDistanceDice = 1f;
            float searchRadiusEnemy = 1.5f;
            float searchRadiusDice = 1.5f;
            int maxBunnies = 30;

            while (true)
            {
                foreach (PopulationAvoidTarget avoidTarget in AvoidTargets)
                {
                    List<PopulationItem> group = new List<PopulationItem>();
                    switch (avoidTarget.AvoidType)
                    {
                        case PopulationAvoidType.MinglePlayer: 
                            group = GetBunniesAtRadius(maxBunnies, avoidTarget.AvoidTransform.position, searchRadiusEnemy);
                            foreach (PopulationItem bunny in group)
                            {
                                // The run-away starts from the bunny's own position and leads away
                                // from the target. A random value in 0.1–0.5 is passed to the
                                // creator.
                                Scenario scare = Connections.ScenarioCreator.ScenarioRunAwayFromPoint(avoidTarget.AvoidTransform.position, bunny.transform.position, runDistanceEnemy, UnityEngine.Random.Range(0.1f, 0.5f), PopulationEmotionType.Scare);
                                // Priority is lowered after creation, overriding whatever the
                                // creator set.
                                scare.Priority = PopulationTaskPriorityType.Low;
                                bunny.ExecuteScenario(scare);
                            }
                            break;
                        case PopulationAvoidType.PoliceCar:
                        case PopulationAvoidType.Dice:
                            group = GetBunniesAtRadius(maxBunnies, avoidTarget.AvoidTransform.position, searchRadiusDice);
                            foreach (PopulationItem bunny in group)
                            {
                                Scenario scare = Connections.ScenarioCreator.ScenarioRunAwayFromPoint(avoidTarget.AvoidTransform.position, bunny.transform.position, runDistanceDice);
                                scare.Priority = PopulationTaskPriorityType.Low;
                                bunny.ExecuteScenario(scare);
                            }
                            break;

                    }
                }

                yield return new WaitForSeconds(searchFriquency);
            }
        }
        

        /// <summary>
        /// Group size here is floor(count·0.3) with no minimum of one, so with fewer than 4 bunnies
        /// the group is empty; for example, 3 bunnies gives floor(0.9) = 0. Members get the
        /// building-upgrade scenario and a 30-in-100 chance of Inlove for 3, with no emotion
        /// clearing first.
        /// </summary>
        public void SetSenarioMinglePlayerGotIntoJail(Vector3 point)
        {
            float scarePercentage = RANDOM_GROUP_PERSENTAGE_SMALE;
            float inlovePercentage = RANDOM_GROUP_PERSENTAGE_SMALE;
            float inLoveDuration = 3;
            List<PopulationItem> group = GetRandomGroup(Mathf.FloorToInt((Connections.Population.Bunnies.Count * (scarePercentage * 0.01f))));
            foreach (PopulationItem groupMember in group)
            {
                groupMember.ExecuteScenario(Connections.ScenarioCreator.ScenarioBuildingUpgrade(point));
                if (UnityEngine.Random.Range(0, 100) < inlovePercentage)
                {
                    groupMember.ItemEmotions.SetEmotion(PopulationEmotionType.Inlove, inLoveDuration);
                }
            }
        }

        public void SetParty()
        {
            // Random.Range(5, 10) on ints gives 5 to 9 bunnies, capped by the population size.
            List<PopulationItem> group = GetRandomGroup(UnityEngine.Random.Range(5, 10));
            foreach (PopulationItem groupMember in group)
            {
                groupMember.ExecuteScenario(Connections.ScenarioCreator.PartyAtPlace());
            }
        }

        public void SetSenarioParty(Vector3 point)
        {
            // PersentageToCount(100) covers the whole population, so this reaches every bunny in
            // random order.
            List<PopulationItem> group = GetRandomGroup(PersentageToCount(100));
            foreach (PopulationItem groupMember in group)
            {
                groupMember.ExecuteScenario(Connections.ScenarioCreator.ScenarioParty(point));
            }
        }

        /// <summary>
        /// At 100 percent the live population list is used in its stored order; otherwise a random
        /// subset of size PersentageToCount(percentage) is used. The factory runs once per bunny.
        /// </summary>
        private void ExecuteScenarioOnPercentage(int percentage, Func<Scenario> createScenarioFunc)
        {
            List<PopulationItem> group = percentage == 100 ? Connections.Population.Bunnies : GetRandomGroup(PersentageToCount(percentage));
            foreach (PopulationItem groupMember in group)
            {
                groupMember.ExecuteScenario(createScenarioFunc.Invoke());
            }
        }

        /// <summary>
        /// Samples without replacement from a copy of the population, so the source list is left as
        /// it was and no bunny appears twice. The count is clamped to the population size, and a
        /// zero or negative count returns an empty list.
        /// </summary>
        private List<PopulationItem> GetRandomGroup(int _count)
        {
            List<PopulationItem> group = new List<PopulationItem>();
            List<PopulationItem> availableBunnies = new List<PopulationItem>(Connections.Population.Bunnies);
            _count = Mathf.Min(_count, availableBunnies.Count);

            while (group.Count < _count && availableBunnies.Count > 0)
            {
                int index = UnityEngine.Random.Range(0, availableBunnies.Count);
                PopulationItem bunny = availableBunnies[index];
                group.Add(bunny);
                availableBunnies.Remove(bunny);
            }
            return group;
        }
        
        /// <summary>
        /// Calls the factory once for each bunny found by GetBunniesAtRadius.
        /// </summary>
        private void ExecuteScenarioOnBunniesAtRadius(int count, Vector3 point, float radius, Func<Scenario> createScenarioFunc)
        {
            List<PopulationItem> group = GetBunniesAtRadius(count, point, radius);
            foreach (PopulationItem groupMember in group)
            {
                groupMember.ExecuteScenario(createScenarioFunc.Invoke());
            }
        }

        /// <summary>
        /// Collects bunnies strictly closer than radius, in list order, and stops once count is
        /// reached, so the result is not the nearest bunnies. A count of zero or less never matches
        /// the size check, so every bunny in range is returned.
        /// </summary>
        private List<PopulationItem> GetBunniesAtRadius(int count, Vector3 center, float radius)
        {
            List<PopulationItem> group = new List<PopulationItem>();
            List<PopulationItem> allbunnies = Connections.Population.Bunnies;
            foreach (PopulationItem member in allbunnies)
            {
                float distance = Vector3.Distance(member.transform.position, center);
                if (distance < radius)
                {
                    group.Add(member);
                    if (group.Count == count)
                    {
                        return group;
                    }
                }
            }
            return group;
        }

        /// <summary>
        /// Turns a percentage into a head count, floored and at least 1. For example, 20 bunnies at
        /// 30 gives 6, and 3 bunnies at 30 gives floor(0.9) = 0, raised to 1. With no bunnies it
        /// still returns 1, which GetRandomGroup clamps back to 0.
        /// </summary>
        private int PersentageToCount(float persentage)
        {
            return Mathf.Max(1, Mathf.FloorToInt((Connections.Population.Bunnies.Count * (persentage * 0.01f))));
        }
    }
}
