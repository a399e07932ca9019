/*
 * Serializable bundle of a task list and a priority. The constructor does not set IsLocked, so it
 * stays false until a caller sets it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BoardKings.Population.MaxScripts
{
    [Serializable]
    public class Scenario
    {
        public List<PopulationScenarioTask> Tasks;
        public PopulationTaskPriorityType Priority;
        public bool IsLocked;

        public Scenario(List<PopulationScenarioTask> tasks, PopulationTaskPriorityType priority)
        {
            Tasks = tasks;
            Priority = priority;
        }
    }
}
