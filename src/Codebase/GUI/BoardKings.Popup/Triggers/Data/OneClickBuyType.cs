/*
 * One-click buy kinds; Energy shares 0 with Rolls, Gems is 1 and Juice is 2.
 */
namespace BoardKings.GUI.Popup
{
	public enum OneClickBuyType
    {
        Rolls,
        Energy = Rolls,
        Gems,
        Juice
    }
}
