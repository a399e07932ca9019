/*
 * Root of every cutscene step. CutsceneSystem reads CutsceneActionType to pick the subsystem that
 * handles the step.
 */
namespace BoardKings.Cutscenes.Action
{
    public abstract class CutsceneActionBase
    {
        public abstract GeneralCutsceneActionType CutsceneActionType { get; }
    }
}
