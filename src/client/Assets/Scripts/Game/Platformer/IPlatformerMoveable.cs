/*
 * Receives a horizontal camera movement and the PlatformerCamera that moved.
 */
namespace BoardKings.Platformer
{
    public interface IPlatformerMoveable
    {
        void OnCameraMoved(float xMovement, PlatformerCamera camera);
    }
}
