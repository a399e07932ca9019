/*
 * Image load stages; NotInitialized aliases DataNotInitialized at zero, and four further stages
 * follow it.
 */
namespace BoardKings.Promotion
{
	public enum PromotionImagesLoadedStatusType
	{
		DataNotInitialized = 0,
		NotInitialized = DataNotInitialized,
		DataInitialized,
		ImagesIsLoading,
		ImagesFailedToLoad,
		ImagesLoadedSuccessfully
	}
}
