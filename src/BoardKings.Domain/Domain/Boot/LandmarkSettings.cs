namespace BoardKings.LoginSettings
{
    using System;
    using BoardKings.Landmarks.Data;
    using BoardKings.Economy;

    /// <summary>
    /// Landmarks settings received from server when logging in
    /// </summary>
    [Serializable]
    public class LandmarkSettings
    {
        /// <summary>
        /// Gets or sets the landmarks by tier.
        /// </summary>
        public LandmarkData[] Landmarks { get; set; }

        /// <summary>
        /// Gets or sets the revert price. 
        /// This prices is shared between all landmarks and is charged 
        /// when a user modifies an existing landmark.
        /// </summary>
        public BKResource RevertPrice { get; set; }
    }
}
