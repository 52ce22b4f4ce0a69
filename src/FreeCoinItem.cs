/*
 * Grants 50 coins for a fully watched rewarded video, at most once every five minutes. The time of
 * the last watch lives in PlayerPrefs as a DateTime binary value in string form. When the key is
 * missing it is read as 30 minutes ago, so the first click is allowed. The time is written as the
 * ad starts, before its result is known, so a skipped or failed ad also starts the wait.
 */
using System;
using MoreMountains.Tools;
using UniRx;
using UnityEngine;
using UnityEngine.Advertisements;

public class FreeCoinItem : MonoBehaviour
{
    public void OnClickFreeCoin()
    {
        DateTime lastWatch = GetLastWatchAdsTime();
        float timeRequire = 5 * 60;
        // Example: a last watch at 10:00:00 allows the next one from 10:05:00; at 10:04:59 the
        // tick difference is still positive and the wait message is shown.
        bool canWatch = lastWatch.AddSeconds(timeRequire).Ticks - DateTime.Now.Ticks <= 0;

        if (canWatch)
        {
            ShowRewardedAd();
        }
        else
        {
            Context.Confirm.AddMessageYes("You can watch ads next 5 minutes!");
        }
    }

    public DateTime GetLastWatchAdsTime()
    {
        if (PlayerPrefs.HasKey("LAST_WATCH_ADS"))
        {
            long lastWatchTime = Convert.ToInt64(PlayerPrefs.GetString("LAST_WATCH_ADS"));
            return DateTime.FromBinary(lastWatchTime);
        }
        else
        {
            // 30 minutes back is past the 5 minute wait, so a player with no record can watch at
            // once.
            return DateTime.Now.AddSeconds(-30 * 60);
        }
    }

    public void SetLastWatchAdsTime()
    {
        PlayerPrefs.SetString("LAST_WATCH_ADS", DateTime.Now.ToBinary().ToString());
    }

    private void ShowRewardedAd()
    {
        if (Advertisement.IsReady("rewardedVideo"))
        {
            var options = new ShowOptions {resultCallback = HandleShowResult};
            // Stored before Show, so the wait applies whatever result the callback later gets.
            SetLastWatchAdsTime();
            Advertisement.Show("rewardedVideo", options);
        }
        else
        {
            Context.Confirm.AddMessageYes("No ads available at the moment!");
        }
    }

    private void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                LWDataManager.AddGolds(50);
                Context.Confirm.AddMessageYes("You get 50 coins rewards!");
                // Tells listeners on the UniRx broker that the coin total changed.
                MessageBroker.Default.Publish(new ShopMessages.CoinMessage());
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }
}
