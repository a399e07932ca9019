/*
 * A cutscene subsystem reports its action type, initializes, and handles an action as an
 * IEnumerator, so the work can run as a coroutine.
 */
using BoardKings.Cutscenes.Action;
using System.Collections;

namespace BoardKings.Cutscenes.Subsystems
{
    public interface ICutsceneSubsystem 
    {
        GeneralCutsceneActionType CutsceneSubsystemType { get; }

        void Initialize();

        IEnumerator HandleCutsceneAction(CutsceneActionBase action);
    }
}
