namespace BoardKings.Promotion
{
	public enum PromotionImagesLoadedStatusType
	{
		DataNotInitialized = 0,
		DataInitialized,
		ImagesIsLoading,
		ImagesFailedToLoad,
		ImagesLoadedSuccessfully
	}
}
