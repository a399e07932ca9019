/*
 * Three states a vending machine view can show, Box being 0 and the default.
 */
namespace BoardKings.Gatcha
{
    public enum VendingMachineViewState
    {
        Box,
        HighPoly,
        LowPoly
    }
}
