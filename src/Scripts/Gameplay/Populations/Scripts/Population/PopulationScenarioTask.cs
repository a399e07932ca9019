/*
 * Scenario steps for a population item, each run as a Unity coroutine that acts on the item using
 * settings from Params. The time each step yields decides how long a caller driving the coroutine
 * waits before the next step.
 */
using System.Collections;
using System.Linq;
using BoardKings.Population.MaxScripts.Scripts.Classes;
using UnityEngine;

namespace BoardKings.Population.MaxScripts
{
    [System.Serializable]
    public abstract class PopulationScenarioTask
    {
        public TaskData Params;
        public abstract IEnumerator Execute(PopulationItem _bunny);
        
    }

    public class TaskEmpty : PopulationScenarioTask
    {
        public override IEnumerator Execute(PopulationItem bunny)
        {
            yield return new WaitForSeconds(1f);
        }
    }

    public class TaskSetEmotion : PopulationScenarioTask
    {
        public override IEnumerator Execute(PopulationItem bunny)
        {
            bunny.ItemEmotions.SetEmotion(Params.SetEmotion.EmotionType, Params.SetEmotion.EmotionDuration);
            yield return null;
        }
    }

    public class TaskPlayAnimation : PopulationScenarioTask
    {
        public override IEnumerator Execute(PopulationItem bunny)
        {
            var bodyAnim = bunny.ItemAnimations.AnimatorBody;
            var clipAndTriggerName = Params.PlayAnimation.AnimationType.ToString();
            bodyAnim.SetTrigger(clipAndTriggerName);

            // The enum name serves as both the trigger name and the clip name, so the wait only
            // matches the animation when a clip bears exactly that name.
            var Clip = bodyAnim.runtimeAnimatorController.animationClips.FirstOrDefault(clip => clip.name == clipAndTriggerName);

            // Wait equals the clip length plus 0.05 seconds per unit of MotionVariationsOffset; a
            // 1.2 s clip with an offset of 2 waits 1.3 s.
            float clip_Length = Clip.length + bunny.MotionVariationsOffset * 0.05f;
            
            yield return new WaitForSeconds(clip_Length);
        }
    }

    public class TaskActivateFX : PopulationScenarioTask
    {
        public override IEnumerator Execute(PopulationItem _bunny)
        {
            _bunny.ItemFxs.ActivateFx(Params.ActivateFx.FxType);
            yield return new WaitForSeconds(Params.ActivateFx.FxDuration);
        }
    }

    public class TaskPlayBuble : PopulationScenarioTask
    {
        public override IEnumerator Execute(PopulationItem _bunny)
        {
            // The wait time is whatever Play returns for this bubble.
            yield return new WaitForSeconds(_bunny.ItemTolkBuble.Play(Params.PlayBuble.BubleType, Params.PlayBuble.BubleAnimationType, Params.PlayBuble.Sprite));
        }
    }
}
