/// <summary>
/// The states that GameManager stores and broadcasts.
/// </summary>
public enum GameState
{
    GameStart,
    RoundStart,
    PlayerOneWin,
    PlayerTwoWin
}
