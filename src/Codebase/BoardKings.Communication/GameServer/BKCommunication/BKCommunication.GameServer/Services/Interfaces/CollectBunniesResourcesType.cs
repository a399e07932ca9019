/*
 * Separates a regular resource collection from a party-resources collection.
 */
namespace BoardKings.Game.Communication
{
	public enum CollectBunniesResourcesType
    {
		Regular,
		PartyResources
    }
}
