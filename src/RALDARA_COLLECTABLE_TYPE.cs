/// <summary>
/// Pickup kinds; Scene gives Money coins a value of 5 and TimberLetter zero.
/// </summary>
public enum RALDARA_COLLECTABLE_TYPE {
	Money,
	TimberLetter
}
