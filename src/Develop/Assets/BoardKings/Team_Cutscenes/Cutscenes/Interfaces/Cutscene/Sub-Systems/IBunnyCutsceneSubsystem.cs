/*
 * Marks the bunny cutscene subsystem and adds no members to ICutsceneSubsystem.
 */
namespace BoardKings.Cutscenes.Subsystems
{
    public interface IBunnyCutsceneSubsystem : ICutsceneSubsystem
    {
    }
}
