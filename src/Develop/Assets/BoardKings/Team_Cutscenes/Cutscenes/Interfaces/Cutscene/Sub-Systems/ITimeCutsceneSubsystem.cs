/*
 * Marks the time cutscene subsystem and adds no members to ICutsceneSubsystem.
 */
namespace BoardKings.Cutscenes.Subsystems
{
    public interface ITimeCutsceneSubsystem : ICutsceneSubsystem
    {
    }
}
