/*
 * Produces random gacha boxes for the mock server from one shared System.Random. Each box gets a
 * uniformly chosen box type and a fresh GUID buy token. A theme id from 1 to 4 is stored as
 * SkinVariation, but only for Theme boxes. The price is a fixed 10 premium currency unless the box
 * is free. Helpers reprice or zero existing nested lists and map a theme to an avatar id.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Economy;
using BoardKings.Gatcha;

namespace BoardKings.Game.ServerMock.Server
{
    public static class MockGatchaGenerator
    {
        const int THEME_COUNT = 4;
        const byte AVATARS_PER_THEME = 10;
        const byte DICE_PER_THEME = 2;
        const int SLOTS_PER_COLUMN = 3;
        static byte[] _themeOptions = new byte[] { 1, 2, 3, 4 };
        /// <summary>
        /// Every GatchaBoxType value is equally likely to be picked.
        /// </summary>
        static GatchaBoxType[] _gatchaOptions = Enum.GetValues(typeof(GatchaBoxType)).Cast<GatchaBoxType>().ToArray();

        static System.Random _randomizer = new System.Random();

        public static GatchaData GenerateGatcha(bool isFree, int themeId)
        {
            var newGatcha = new GatchaData();
            var randomGatchaType = _randomizer.Next(0, _gatchaOptions.Length);

            newGatcha.BoxType = _gatchaOptions[randomGatchaType];
            newGatcha.BuyToken = Guid.NewGuid().ToString();

            if (newGatcha.BoxType == GatchaBoxType.Theme)
            {
                newGatcha.SkinVariation = themeId;
            }
            else
            {
                newGatcha.SkinVariation = 0;
            }

            newGatcha.Price = isFree ? default(BKResource) : GetRandomGatchaPrice();

            return newGatcha;
        }

        public static byte GetRandomAvatarId(int skinVariation)
        {
            var randomAvatarWithinTheme = _randomizer.Next(0, AVATARS_PER_THEME);
            // Themes are spaced 12 ids apart with 10 ids used per theme, so theme 2 gives 24 to
            // 33.
            var randomAvatarId = (byte)((skinVariation * 12) + randomAvatarWithinTheme);
            return randomAvatarId;
        }

        /// <summary>
        /// Replaces every price in place; the new price is always 10 premium currency.
        /// </summary>
        public static void RandomizePrices(List<List<GatchaData>> gatchas)
        {
            foreach (var gatcha in gatchas)
            {
                foreach (var item in gatcha)
                {
                    item.Price = GetRandomGatchaPrice();
                }
            }
        }

        public static void MakePricesZero(List<List<GatchaData>> gatchas)
        {
            foreach (var gatcha in gatchas)
            {
                foreach (var item in gatcha)
                {
                    item.Price = BKResource.Zero;
                }
            }
        }

        static BKResource GetRandomGatchaPrice()
        {
            return new BKResource()
            {
                PremiumCurrency = 10
            };
        }

        /// <summary>
        /// Returns a flat list of width × height × depth boxes, 27 by default; the dimensions set
        /// only the count.
        /// </summary>
        public static List<GatchaData> GenerateGatchas(int width = 3, int height = 3, int depth = 3, bool isFree = false)
        {
            return Enumerable
                .Range(0, width * height * depth)
                .Select(index => GenerateGatcha(isFree, GetRandomThemeId()))
                .ToList();
        }

        private static byte GetRandomThemeId()
        {
            var randomThemeIndex = _randomizer.Next(0, _themeOptions.Length);
            var randomThemeId = _themeOptions[randomThemeIndex];

            return randomThemeId;
        }
    }
}
