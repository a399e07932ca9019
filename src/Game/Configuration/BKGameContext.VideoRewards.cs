using BoardKings.Cards.Signals;
using BoardKings.GUI.Popup;
using BoardKings.GUI.RewardVideo;
using BoardKings.VideoReward;
using BoardKings.VideoReward.Commands;

namespace BoardKings.Game.Configuration
{
	// The extra card for a rewarded video.
	public partial class BKGameContext
	{
		partial void BindVideoRewards()
		{
			injectionBinder.Bind<ShowCardGodRaysEffectSignal>().ToSingleton();
			injectionBinder.Bind<HideCardGodRaysEffectSignal>().ToSingleton();
			commandBinder.Bind<StartRewardVideoCardSequenceSignal>()
				.To<RewardVideoSequenceTakeCardCommand>()
				.To<RewardVideoSequenceDisplayVideoCommand>()
				.To<RewardVideoSequenceGetRewardCommand>()
				.To<RewardVideoSequenceRevealRewardCardCommand>()
				.To<RewardVideoSequenceHideCardCommand>()
				.InSequence();
			mediationBinder.Bind<ExtraCardMenuButtonView>().To<ExtraCardMenuButtonMediator>();
			// no video to watch: the popup that tells the menu's extra card is not there
			mediationBinder.Bind<PopupVideoCapReachedView>().To<PopupVideoCapReachedMediator>();
		}
	}
}
