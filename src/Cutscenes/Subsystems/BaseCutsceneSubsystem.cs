/*
 * Common base for cutscene subsystems. Initialize registers the subsystem with the cutscene system
 * under the type it declares, then runs the subclass hook.
 */
using BoardKings.Cutscenes.Action;
using System.Collections;

namespace BoardKings.Cutscenes.Subsystems
{
    public abstract class BaseCutsceneSubsystem : ICutsceneSubsystem
    {
        #region Dependencies
        [Inject]
        public ICutsceneSystem CutsceneSystem { get; private set; }
        #endregion

        public bool IsWorking { get; protected set; }

        public abstract GeneralCutsceneActionType CutsceneSubsystemType { get; }

        /// <summary>
        /// This must be called after injection because it uses the injected CutsceneSystem.
        /// Registration completes before OnSubsystemInitialized runs.
        /// </summary>
        public void Initialize()
        {
            CutsceneSystem.RegisterSubsystem(CutsceneSubsystemType, this);
            OnSubsystemInitialized();
        }

        protected virtual void OnSubsystemInitialized()
        { }

        public abstract IEnumerator HandleCutsceneAction(CutsceneActionBase action);
    }
}
