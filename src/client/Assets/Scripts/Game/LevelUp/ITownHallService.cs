/*
 * Extends ITownHallController with registering and unregistering a controller.
 */
namespace BoardKings.LevelUp
{
    public interface ITownHallService : ITownHallController
    {
        void RegisterController(ITownHallController controller);
        void UnregisterController();
    }
}
