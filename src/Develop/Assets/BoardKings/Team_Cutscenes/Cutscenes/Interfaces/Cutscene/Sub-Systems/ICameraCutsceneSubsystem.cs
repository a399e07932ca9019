/*
 * Marks the camera cutscene subsystem and adds no members to ICutsceneSubsystem.
 */
namespace BoardKings.Cutscenes.Subsystems
{
    public interface ICameraCutsceneSubsystem : ICutsceneSubsystem
    {
    }
}
