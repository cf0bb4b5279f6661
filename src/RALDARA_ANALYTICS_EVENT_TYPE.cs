// each value is the index of its name in RaldaraAnalyticsEngine.eventNames
public enum RALDARA_ANALYTICS_EVENT_TYPE {
	APP_START = 0,
	BUY_HERO = 1,
	PURCHASE = 6,
	SESSION_START = 7,
	SESSION_END = 8
}
