/*
 * Shop sections; Gems shares 1 with Premium and Coins shares 2 with Keys.
 */
namespace BoardKings.GUI.Shop
{
	public enum ShopSectionType
	{
		Beggining,
		Premium,
		Gems = Premium,
		Keys,
		Coins = Keys,
		Energy,
		Bundle
	}
}
