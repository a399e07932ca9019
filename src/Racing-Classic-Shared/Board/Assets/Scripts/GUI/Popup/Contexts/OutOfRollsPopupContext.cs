/*
 * Popup context holding the rolls bundle that the one-click purchase popup offers and buys.
 */
using BoardKings.Shop;

namespace BoardKings.GUI.Popup
{
    public class OutOfRollsPopupContext : ClosePopupContext
    {
        public OutOfRollsPopupContext(ItemsBundle rollsBundle)
        {
            RollsBundle = rollsBundle;
        }

        public ItemsBundle RollsBundle { get; private set; }
    }
}
