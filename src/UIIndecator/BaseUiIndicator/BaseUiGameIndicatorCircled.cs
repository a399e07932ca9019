/*
 * Circled indicator variant with no code of its own; it behaves exactly like BaseUIGameIndicator.
 */
using BoardKings.LayoutGame;

namespace MiniGames
{
    public class BaseUiGameIndicatorCircled :
        BaseUIGameIndicator
    {

    }
}
