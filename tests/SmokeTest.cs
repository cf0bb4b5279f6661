using Xunit;
public class SmokeTest {
	[Fact] public void Starts() { var game = World.StartGame(); Assert.Equal(RALDARA_GAME_STATE.MainMenu, game.currentGameState); Assert.Contains("successfully initialized", World.Log); }
}
