using BallGame;
using UnityEngine;

/// <summary>
/// Shows the ad network's interstitial and rewarded videos; a finished rewarded video revives the run.
/// </summary>
public class AdsManager : SingeltonClass<AdsManager>
{
    public bool isRewardedAdReady()
    {
        return AdNetwork.IsReady("rewardedVideo");
    }

    public void showAd(string placement)
    {
        // Removing ads stops the interstitial; the rewarded video is the player's own choice.
        if (placement == "video" && UserPrefs.isIgnoreAds)
        {
            return;
        }
        AdNetwork.Show(placement, finished =>
        {
            if (finished && placement == "rewardedVideo")
            {
                ProgressionManager.instance.OnClickRetry();
            }
        });
    }
}
