/*
 * Train cutscene steps: local arrival and local departure.
 */
namespace BoardKings.Cutscenes.Action
{
    public enum TrainCutsceneActionType
    {
        ArriveLocal,
        DepartLocal
    }
}
