/// <summary>
/// The screen the game is on, kept by GameManager across scene reloads.
/// </summary>
public enum GameState
{
    MAINMENU,
    SETTINGS,
    BALLSELECTION,
    GAMEPLAY,
    GAMEOVER,
    REVIVE
}
