namespace BoardKings.Promotion
{
    using BoardKings.Analytics;
    using BoardKings.Services;
    using RSG;

    /// <summary>
    /// Request that has all the fields for promotion display
    /// </summary>
    public class PromotionWrapper
    {
        /// <summary>
        /// Gets or sets the promotion data object
        /// </summary>
        public PromotionPopupData Data { get; set; }

        /// <summary>
        /// Gets or sets the background image
        /// </summary>
        public FetchingImageData BackgroundImage { get; set; }

        /// <summary>
        /// Gets or sets the image of the buttons
        /// </summary>
        public PromotionButtonImageData[] ButtonImages { get; set; }

        /// <summary>
        ///  Gets or sets the readiness of the promotion.
        /// </summary>
        public PromotionAssetsStateType ReadyState { get; set; }

        /// <summary>
        ///  Gets or sets a promise for the readiness of the promotion.
        /// </summary>
        public IPromise PromotionReadyPromise { get; set; }

        /// <summary>
        ///  Gets or sets what caused for the promotion this promotion to be triggered
        /// </summary>
        public PromotionTriggerByType TriggerBy { get; set; }

        /// <summary>
        /// Gets or sets an id given to the promotion
        /// </summary>
        public int SerialNumber { get; set; }

        /// <summary>
        /// Gets or sets whether the object can be reused after popup is closed or not
        /// </summary>
        public bool IsReusable { get; set; }
    }
}
