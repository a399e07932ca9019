namespace BoardKings.GUI.Popup
{
	public enum OneClickBuyType
    {
        Rolls,
        Gems,
        Juice
    }
}
