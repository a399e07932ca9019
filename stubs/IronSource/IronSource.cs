// Stand-in for the IronSource ads SDK (global IronSource class): there are no ads, so no rewarded video is ever available.
public class IronSource
{
	public static IronSource Agent { get; } = new IronSource();

	public bool isRewardedVideoAvailable() { return false; }

	public void showRewardedVideo() { }
}
