/*
 * Holds subsystems registered per general action type and plays a list of cutscene actions as one
 * promise, and reports whether a cutscene is playing.
 */
using BoardKings.Cutscenes.Action;
using BoardKings.Cutscenes.Subsystems;
using RSG;
using System.Collections.Generic;

namespace BoardKings.Cutscenes.Action
{
    public interface ICutsceneSystem
    {
        bool IsCutscenePlaying { get; }
        void RegisterSubsystem(GeneralCutsceneActionType cutsceneActionType, ICutsceneSubsystem subSystem);
        IPromise PlayCutscene(IList<CutsceneActionBase> cutsceneActionSequence);
    }
}
