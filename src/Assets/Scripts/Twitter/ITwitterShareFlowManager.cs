/*
 * Contract for the Twitter share popup flow: it is initialized with a gem reward and a mode,
 * decides per event whether to show, and resolves how the popup closed.
 */
using RSG;

namespace BoardKings.Twitter.Popup
{
    public interface ITwitterShareFlowManager
    {
        int GemsReward { get; }
        TwitterPopupModeType TwitterPopupMode { get; }
        string TweetText { get; }
        string TweetURL { get; }

        void Initialize(int gemsRward, TwitterPopupModeType popupMode);
        bool ShouldShowPopupOnEvent(TwitterPopupModeType popupMode);
        IPromise<TwitterPopupCloseType> DisplayPopup();
    }
}
