/*
 * Wraps the Tweety ad SDK for interstitials and rewarded videos. ShowVideo records which reward is
 * pending before the video starts. The SDK then calls OnVideoCompleted or OnVideoFailed, which act
 * on that recorded reward through the game manager and reset it to None. Interstitials use the
 * "gameover" placement.
 */
using UnityEngine;
using tweety;
using tweety.Ads.Networks;
using tweety.Ads.Networks.ApplovinMaxSdk;

public class RaldaraSampleAdsManager : MonoBehaviour {

	protected string tweetyId = "YOUR_TWEETY_ID";

	/// <summary>
	/// The reward for the rewarded video in flight; when it is None, both callbacks do nothing.
	/// </summary>
	RALDARA_REWARD_TYPE currentRewardType = RALDARA_REWARD_TYPE.None;

	public void ShowInterstitialIfNeeded() 
	{
		if(Tweety.Initialized) 
		{
			TweetyAdsManager.ShowInterstitial(null, null, "gameover");
		}
	}

	public void SetAdsTracking(bool flag) 
	{
		
	}

	/*
	 * Example of using Tweety SDK
	 */
	public void Initialize() {

		Debug.Log("Using TWEETY "+Time.time);

		// initialize Tweety
		Tweety.Initialize(tweetyId, false);

		// assign class representing every network
		TweetyAdsManager.SetIdForAd("unity_ads", typeof(AdsNetworkUnity));
		// Each network id string is mapped to the class that handles that network.
		TweetyAdsManager.SetIdForAd("applovin_maxsdk", typeof(AdsNetworkApplovinMaxSdk));


		Debug.Log("Initialized TWEETY "+Time.time);
	}
	

	/*
	 * Used in other scripts to check if Ads are ready
	 */
	public bool IsTweetyReady() 
	{
		return Tweety.Initialized;
	}

	/*
	 * Called when the rewarded video completes
	 */
	public void OnVideoCompleted() 
	{
		if(currentRewardType == RALDARA_REWARD_TYPE.Continue) 
		{
			RaldaraGameManager.refToThis.ContinueGameAfterVideo();
		}

		if(currentRewardType == RALDARA_REWARD_TYPE.FreeGiftCoins) 
		{
			RaldaraGameManager.refToThis.guiController.guiFreeGiftMenu.Show2xMenu();
		}

		if(currentRewardType == RALDARA_REWARD_TYPE.GiveMoreMoneyMoneyBuyMenu) 
		{
			RaldaraGameManager.refToThis.guiController.guiBuyMoreMoneyMenu.GiveMoneyForAdd();
		}

		currentRewardType = RALDARA_REWARD_TYPE.None;
	}

	/*
	 * Called when the rewarded video fails
	 */
	public void OnVideoFailed() 
	{
		// Only a continue reacts to failure; a pending gift or coin reward is just cleared.
		if(currentRewardType == RALDARA_REWARD_TYPE.Continue) 
		{
			RaldaraGameManager.refToThis.ContinueVideoFailed();
		}

		currentRewardType = RALDARA_REWARD_TYPE.None;
	}

	public bool HasInterstitial() 
	{
		return TweetyAdsManager.HasInterstitial("gameover");
	}

	public void ShowInterstitial() 
	{
		TweetyAdsManager.ShowInterstitial(null, null, "gameover");
	}

    public bool HasVideo() 
	{
		bool fl = TweetyAdsManager.HasRewardedVideo();
		Debug.Log("HAS REWARDED VIDEO: "+fl.ToString());
		return fl;
	}

    public int ShowVideo(RALDARA_REWARD_TYPE rewardType) 
	{
		Debug.Log("Showing video!");
		// Set before the show call so the callbacks see it. The method returns 1 when the SDK is
		// initialized and accepts the video, else 0. On a 0 return the recorded reward stays until
		// the next ShowVideo or callback.
		currentRewardType = rewardType;
		if(Tweety.Initialized) 
		{
			if(!TweetyAdsManager.ShowRewardedVideo(OnVideoCompleted,OnVideoFailed)) 
			{
				return 0;
			} else {
				return 1;
			}
		} 
		return 0;
	}
}
