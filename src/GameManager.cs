/// <summary>
/// The state the gameplay scripts share: one object for the whole run, so it outlives scene loads.
/// </summary>
public class GameManager
{
    public static readonly GameManager Instance = new GameManager();

    public int Counter;
    public bool gameover;
    public bool win;
    public bool arrowFollow;
}
