
/*
 * An engage button state: entered with the button, its view and the previous state, updated, then
 * exited toward the next.
 */
namespace BoardKings.EngageButton
{
    public interface IEngageButtonState
    {
        void OnEnter(IEngageButton engageButton, EngageButtonView engageButtonView, IEngageButtonState previousState);
        void OnExit(IEngageButtonState nextState);
        void OnUpdate();
    }
}
