// Stand-in for the IronSource ads SDK (global IronSource, IronSourceEvents): there are no ads, so no rewarded video is
// ever available, and showing one fails at once with "no ads to show".
using System;

public class IronSource
{
	public static IronSource Agent { get; } = new IronSource();

	public void init(string appKey, params string[] adUnits) { }

	public void setUserId(string userId) { }

	public void validateIntegration() { }

	public bool isRewardedVideoAvailable() { return false; }

	public void showRewardedVideo()
	{
		if (IronSourceEvents.onRewardedVideoAdShowFailedEvent != null)
			IronSourceEvents.onRewardedVideoAdShowFailedEvent(new IronSourceError(509, "No ads to show"));
	}
}

public static class IronSourceAdUnits
{
	public const string REWARDED_VIDEO = "rewardedvideo";
}

public static class IronSourceEvents
{
	public static Action<bool> onRewardedVideoAvailabilityChangedEvent;
	public static Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
	public static Action onRewardedVideoAdClosedEvent;
	public static Action<IronSourceError> onRewardedVideoAdShowFailedEvent;
}

public class IronSourcePlacement
{
}

public class IronSourceError
{
	readonly int m_Code;
	readonly string m_Description;

	public IronSourceError(int code, string description) { m_Code = code; m_Description = description; }

	public int getCode() { return m_Code; }

	public string getDescription() { return m_Description; }
}
