/// <summary>
/// Reward kinds; None comes first, so the enum's default value means no reward.
/// </summary>
public enum RALDARA_REWARD_TYPE {
	None,
	Continue,
	FreeGiftCoins,
	GiveMoreMoneyMoneyBuyMenu
}
