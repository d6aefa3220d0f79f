/// <summary>
/// States of the game; scripts compare get_game_state() with RUNNING (1) and ANIMATION.
/// </summary>
public enum game_state
{
	MENU = 0,
	RUNNING = 1,
	ANIMATION,
	DYING
}
