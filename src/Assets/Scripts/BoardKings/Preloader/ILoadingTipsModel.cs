/*
 * Holds loading tips as LoadingTipItem entries, can load more, and returns a random tip as a
 * string.
 */
using System.Collections.Generic;

namespace BoardKings.Preloader
{
	public interface ILoadingTipsModel
	{
		List<LoadingTipItem> Tips { get; }

		bool IsTipsListEmpty { get; }

		void LoadTips(List<LoadingTipItem> tipsToAdd);

		string GetRandomTip();
	}
}
