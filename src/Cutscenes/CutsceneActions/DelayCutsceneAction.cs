/*
 * Describes a pause of length Delay in a cutscene. It is routed to whichever subsystem handles the
 * TimeAction type.
 */
namespace BoardKings.Cutscenes.Action
{
    public class DelayCutsceneAction : CutsceneActionBase
    {
        public DelayCutsceneAction(float delay)
        {
            Delay = delay;
        }

        public override GeneralCutsceneActionType CutsceneActionType
            => GeneralCutsceneActionType.TimeAction;

        public float Delay { get; private set; }
    }
}
