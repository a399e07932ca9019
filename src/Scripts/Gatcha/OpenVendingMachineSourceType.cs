/*
 * Where opening the vending machine started: Land, Relog or Menu.
 */
namespace BoardKings.Gatcha
{
    public enum OpenVendingMachineSourceType
    {
        Land,
        Relog,
        Menu
    }
}
