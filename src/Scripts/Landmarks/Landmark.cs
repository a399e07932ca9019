/*
 * Wraps landmark data with placed and owned flags and orders landmarks for sorting. Placed
 * landmarks come first, then owned ones, then those on sale by ascending sale price, then the rest
 * by ascending regular price.
 */
using BoardKings.Landmarks.Data;
using System;

namespace BoardKings.Landmarks
{
    public class Landmark : IComparable
    {
        public Landmark(LandmarkData data)
        {
            Data = data;
        }

        #region Public properties

        public LandmarkData Data { get; private set; }

        public bool IsPlaced { get; set; }

        public bool IsOwned { get; set; }

        #endregion

        public int CompareTo(object obj)
        {
            var landMark = obj as Landmark;

            if (landMark == null)
            {
                // Null or non-Landmark arguments are placed after this landmark.
                return -1;
            }

            if (IsPlaced)
            {
                return landMark.IsPlaced ? 0 : -1;
            }

            if (landMark.IsPlaced)
            {
                return 1;
            }

            if (IsOwned)
            {
                return landMark.IsOwned ? 0 : -1;
            }

            if (landMark.IsOwned)
            {
                return 1;
            }

            if (Data.IsOnSale)
            {
                if (!landMark.Data.IsOnSale)
                {
                    return -1;
                }

                // Only PremiumCurrency is compared; a sale price of 40 sorts before a sale price
                // of 60.
                if (Data.SalePrice.PremiumCurrency < landMark.Data.SalePrice.PremiumCurrency)
                {
                    return -1;
                }

                return 1;
            }

            if (landMark.Data.IsOnSale)
            {
                return 1;
            }

            if (Data.Price.PremiumCurrency < landMark.Data.Price.PremiumCurrency)
            {
                return -1;
            }

            return 1;
        }
    }
}
