/*
 * Lined indicator variant that adds nothing and behaves exactly like BaseUIGameIndicator.
 */
namespace BoardKings.LayoutGame
{
    public class BaseUiGameIndicatorLined :
        BaseUIGameIndicator
    {
      
    }
}
