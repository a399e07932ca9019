/*
 * Contract for feeding a layout mini-game a high or low result without real input.
 */
namespace BoardKings.LayoutGame
{
    public interface ILayoutGameInputHandler
    {
        void FakeInputWithResult(bool isHigh);
    }
}
