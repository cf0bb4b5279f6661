/*
 * Reports game milestones to Unity Analytics as custom events and mirrors each one to the Facebook
 * SDK as an app event. Each public report method packs its arguments into a string-keyed
 * dictionary and resolves the event name through getEventName. It always sends the event to Unity
 * Analytics, and sends the same name and data to Facebook only once the Facebook SDK has finished
 * initializing. The event-name table is the only shared state, and it is indexed by the analytics
 * event enum.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using Facebook.Unity;

public class RaldaraAnalyticsEngine : MonoBehaviour {

	/// <summary>
	/// Order matters here: getEventName indexes this array by the enum's integer value, so each
	/// entry must sit at the position of the enum member meant to produce it. Inserting or
	/// reordering names would relabel events without any error.
	/// </summary>
	protected static string[] eventNames = new string[] {
		"appStart",
		"buyHero",
		"continueForAd",
		"continueForMoney",
		"continuePaidCancel",
		"freeGiftDoubleForVideo",
		"purchase",
		"sessionStart",
		"sessionEnd",
		"ad_inter",
		"openAddCoinsMenu",
		"buyCoins",
		"buySubscr"
	};

	public static void reportStart(int runs, int coins, int best, int totalPlays) {
		
		Dictionary<string, object> eventData = new Dictionary<string, object>();
		eventData["runs"] = runs;
		eventData["coins"] = coins;
		eventData["best"] = best;
		eventData["totalPlays"] = totalPlays;
		
		Analytics.CustomEvent(getEventName(RALDARA_ANALYTICS_EVENT_TYPE.APP_START),eventData);

		// Facebook calls are skipped, not queued, while the SDK is uninitialized, so a start
		// reported before FB.Init completes reaches Unity Analytics only. Each Facebook event is
		// logged with a value to sum of 1.
		if(FB.IsInitialized)
			FB.LogAppEvent(getEventName(RALDARA_ANALYTICS_EVENT_TYPE.APP_START), 1, eventData);
	}

	public static void reportSessionStart(int runs, int session, int coins, int best, int score, int totalPlays, int bestLevel, int totalTimberMode) {
		
		Debug.Log("Reporting session start: "+session);
		
		Dictionary<string, object> eventData = new Dictionary<string, object>();
		eventData["runs"] = runs;
		eventData["session"] = session;
		eventData["coins"] = coins;
		eventData["best"] = best;
		eventData["score"] = score;
		eventData["totalPlays"] = totalPlays;
		eventData["bestLevel"] = bestLevel;
		eventData["totalTimberMode"] = totalTimberMode;
		
		Analytics.CustomEvent(getEventName(RALDARA_ANALYTICS_EVENT_TYPE.SESSION_START),eventData);

		if(FB.IsInitialized)
			FB.LogAppEvent(getEventName(RALDARA_ANALYTICS_EVENT_TYPE.SESSION_START), 1, eventData);
	}

	public static void reportSessionEnd(int runs, int session, int coins, int best, int score,int totalPlays, int bestLevel, int totalTimberMode) {
		
		Debug.Log("Reporting session end: "+session);
		
		Dictionary<string, object> eventData = new Dictionary<string, object>();
		eventData["runs"] = runs;
		eventData["session"] = session;
		eventData["coins"] = coins;
		eventData["best"] = best;
		eventData["score"] = score;
		eventData["totalPlays"] = totalPlays;
		eventData["bestLevel"] = bestLevel;
		eventData["totalTimberMode"] = totalTimberMode;
		
		Analytics.CustomEvent(getEventName(RALDARA_ANALYTICS_EVENT_TYPE.SESSION_END),eventData);
		if(FB.IsInitialized)
			FB.LogAppEvent(getEventName(RALDARA_ANALYTICS_EVENT_TYPE.SESSION_END), 1, eventData);
	}

	/// <summary>
	/// Sent under the hero-purchase event name. It carries the same counters as the session events
	/// minus score, plus the hero's id and price.
	/// </summary>
	public static void reportCharacterUnlock(int runs, int session, int coins, int best, int totalPlays, int bestLevel, int totalTimberMode, int heroID, int heroPrice) {
		
		Debug.Log("Reporting session end: "+session);
		
		Dictionary<string, object> eventData = new Dictionary<string, object>();
		eventData["runs"] = runs;
		eventData["session"] = session;
		eventData["coins"] = coins;
		eventData["best"] = best;
		eventData["totalPlays"] = totalPlays;
		eventData["bestLevel"] = bestLevel;
		eventData["totalTimberMode"] = totalTimberMode;
		eventData["heroID"] = heroID;
		eventData["heroPrice"] = heroPrice;
		
		Analytics.CustomEvent(getEventName(RALDARA_ANALYTICS_EVENT_TYPE.BUY_HERO),eventData);
		if(FB.IsInitialized)
			FB.LogAppEvent(getEventName(RALDARA_ANALYTICS_EVENT_TYPE.BUY_HERO), 1, eventData);
	}

	/// <summary>
	/// The product identifier is sent under the key "iap" in two separately built dictionaries with
	/// identical content, one for each service.
	/// </summary>
	public static void reportPurchase(string identifier) {
		
		string eventName = getEventName(RALDARA_ANALYTICS_EVENT_TYPE.PURCHASE);
		Dictionary<string, object> eventDataSimple = new Dictionary<string, object>();
		eventDataSimple.Add("iap",identifier);
		Analytics.CustomEvent(eventName, eventDataSimple);

		Dictionary<string, object> eventData = new Dictionary<string, object>();
		eventData["iap"] = identifier;
		
		if(FB.IsInitialized)
			FB.LogAppEvent(getEventName(RALDARA_ANALYTICS_EVENT_TYPE.PURCHASE), 1, eventData);
	}

	/// <summary>
	/// There is no bounds check, so an enum value at or beyond the array's length throws
	/// IndexOutOfRangeException.
	/// </summary>
	protected static string getEventName(RALDARA_ANALYTICS_EVENT_TYPE type) 
	{
		return eventNames[(int)type];
	}
}
