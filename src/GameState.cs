/// <summary>
/// The state of the level, kept in PlayerManager.State.
/// </summary>
public enum GameState
{
    Play,
    Pause,
    GameOver
}
