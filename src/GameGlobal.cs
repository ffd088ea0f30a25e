/// <summary>
/// 游戏状态
/// </summary>
public enum GameState
{
    Playing,
    Pause,
    GameOver
}

public class GameGlobal
{
    //当前的游戏状态
    public static GameState gameState;
}
