namespace BoardKings.GUI.Shop
{
	public enum ShopSectionType
	{
		Beggining,
		Premium,
		Keys,
		Energy,
		Bundle
	}
}
