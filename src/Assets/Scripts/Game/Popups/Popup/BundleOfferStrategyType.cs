namespace BoardKings.GUI.Popup
{
    /// <summary>
    /// Choose a strategy to display the specified bundle offer.
    /// </summary>
    public enum BundleOfferStrategyType
    {
        /// <summary>
        /// Displays the lowest price bundle.
        /// </summary>
        LowestPrice,

        /// <summary>
        /// Displays the highest price player can afford.
        /// </summary>
        HighestAffordablePrice
    }
}
