/// <summary>
/// Game states; the first member, MainMenu, is also the enum's default value.
/// </summary>
public enum RALDARA_GAME_STATE {
	MainMenu,
	Gameplay,
	PlayerJump,
	Tutorial,
	PlayerDie,
	ContinueMenu,
	GameOver
}
