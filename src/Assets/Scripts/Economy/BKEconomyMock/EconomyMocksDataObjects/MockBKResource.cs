/*
 * Serializable mock bundle of coin, gem and roll counts; ToResource copies each positive count
 * into a BKResource.Zero-based value as Keys, PremiumCurrency or Energy.
 */
using System;

namespace BoardKings.Economy.Mock
{
	[Serializable]
	public class MockBKResource
	{
		public int Coins { get; set; }
		public int Gems { get; set; }
		public int Rolls { get; set; }

		public BKResource ToResource()
		{
			var m = BKResource.Zero;
			if (Coins > 0)
			{
				m.Keys = Coins;
			}

			if (Rolls > 0)
			{
				m.Energy = Rolls;
			}

			if (Gems > 0)
			{
				m.PremiumCurrency = Gems;
			}

			return m;
		}
	}
}
