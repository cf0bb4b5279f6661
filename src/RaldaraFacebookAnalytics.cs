/*
 * Activates the app with the Facebook SDK at launch and on each resume, initializing the SDK first
 * when needed. When initialization happens at launch, its callback also reports the app-start
 * event with the game manager's counters. From that point, Facebook logging in
 * RaldaraAnalyticsEngine is live.
 */
using UnityEngine;
using Facebook.Unity;


public class RaldaraFacebookAnalytics : MonoBehaviour {
	
	
	void Awake() 
	{
		if(FB.IsInitialized)
			FB.ActivateApp();
		else
		{
			Debug.Log("init Facebook");
			//Handle FB.Init
			FB.Init( 
				delegate { 
				
					FB.ActivateApp();
					RaldaraAnalyticsEngine.reportStart(RaldaraGameManager.refToThis.runs, 
		                              RaldaraGameManager.refToThis.currentMoney, 
		                              RaldaraGameManager.refToThis.currentBestScore, 
		                              RaldaraGameManager.refToThis.totalPlays);
				 });
		}
	}
	
	void OnApplicationPause (bool pauseStatus) {

		// A pauseStatus of false means the app is resuming; pausing does nothing here.
		if(!pauseStatus)
		{
			if(FB.IsInitialized)
				FB.ActivateApp();
			else
			{
				//Handle FB.Init
				FB.Init( delegate { FB.ActivateApp(); } );
			}
		}
	}
}
