/*
 * Handles delay actions in a cutscene with a coroutine that waits the action's Delay in seconds
 * and keeps IsWorking set during the wait.
 */
using System.Collections;
using BoardKings.Cutscenes.Action;
using UnityEngine;

namespace BoardKings.Cutscenes.Subsystems
{
    public class TimeCutsceneSubsystem : BaseCutsceneSubsystem, ITimeCutsceneSubsystem
    {
        public override GeneralCutsceneActionType CutsceneSubsystemType => GeneralCutsceneActionType.TimeAction;


        public override IEnumerator HandleCutsceneAction(CutsceneActionBase action)
        {
            // Any other action type, or a call made while a delay is running, ends at once, so
            // overlapping delays are dropped rather than queued.
            if (!(action is DelayCutsceneAction delayAction) || IsWorking)
            {
                yield break;
            }

            IsWorking = true;

            yield return new WaitForSeconds(delayAction.Delay);

            IsWorking = false;
        }
    }
}
