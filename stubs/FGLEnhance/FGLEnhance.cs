// Plain stand-in for the FGL Enhance ads SDK: no ads are shown; readiness and the outcome of a rewarded ad
// are fields the player or a test sets, and the matching callback runs at once.
using System;

public static class FGLEnhance
{
	public enum RewardType { Coins, Gems }
	public enum RewardOutcome { Granted, Declined, Unavailable }

	public static bool InterstitialReady = true;
	public static bool RewardedAdReady = true;
	public static RewardOutcome RewardedAdOutcome = RewardOutcome.Granted;
	public static RewardType GrantedRewardType = RewardType.Gems;
	public static int GrantedRewardCount = 1;
	public static int InterstitialsShown, RewardedAdsShown;

	public static bool IsInterstitialReady(string placement) { return InterstitialReady; }
	public static bool IsRewardedAdReady(string placement) { return RewardedAdReady; }

	public static void ShowInterstitialAd(string placement) { if (InterstitialReady) InterstitialsShown++; }

	public static void ShowRewardedAd(string placement, Action<RewardType, int> onGranted, Action onDeclined, Action onUnavailable)
	{
		if (!RewardedAdReady || RewardedAdOutcome == RewardOutcome.Unavailable) { if (onUnavailable != null) onUnavailable(); return; }
		RewardedAdsShown++;
		if (RewardedAdOutcome == RewardOutcome.Declined) { if (onDeclined != null) onDeclined(); }
		else if (onGranted != null) onGranted(GrantedRewardType, GrantedRewardCount);
	}
}
