/// <summary>
/// Shortcuts to the scene's single instances. Each one sets its own in Awake.
/// </summary>
public static class The
{
    public static GameLogic gameLogic;
    public static GameUI gameUI;
    public static World world;
    public static Player player;
    public static GameCamera camera;
    public static GameResources resources;
    public static GameOver gameOver;
    public static Garage garage;
    public static LuckyWheel luckyWheel;
    public static OptionsMenu optionsMenu;
    public static Revive revive;
}
