/*
 * Marks the train cutscene subsystem and adds no members to ICutsceneSubsystem.
 */
namespace BoardKings.Cutscenes.Subsystems
{
    public interface ITrainCutsceneSubsystem : ICutsceneSubsystem
    {
    }
}
