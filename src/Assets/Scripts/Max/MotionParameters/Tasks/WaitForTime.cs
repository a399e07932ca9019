/*
 * Pauses the scenario for Params.WaitForTime.WaitDuration seconds; WaitForSeconds counts scaled
 * time, so Time.timeScale stretches the wait.
 */
using System.Collections;
using UnityEngine;

namespace BoardKings.Population.MaxScripts
{
    public class WaitForTime : PopulationScenarioTask
    {
        public override IEnumerator Execute(PopulationItem _bunny)
        {
            yield return new WaitForSeconds(Params.WaitForTime.WaitDuration);
        }
    }
}
