public enum GameState
{
    MainMenu,
    InGame,
    GameOver,
    Won,
    /// <summary>
    /// The Revive screen is offering to go on; nothing else ends the run meanwhile.
    /// </summary>
    Revive
}

public enum GameOverType
{
    Win,
    Lose
}

public enum PowerUp
{
    None
}
